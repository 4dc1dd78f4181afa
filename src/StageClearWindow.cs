/*
 * Runs the between-stage window: showing it pauses the game and hiding it resumes the game. While
 * it is open, the player spends essence on six restore buttons, changes three element slots, sees
 * four randomly offered upgrades, and then either continues (by broadcasting GameNext) or exits
 * through a confirmation window. Views are bound in LoadViews, and PostLoad then builds the
 * selector data and subscriptions. Every NotifyUpdate refreshes the values, but upgrades are
 * rolled again only when pickNewUpgrades is set, which happens on each show. Gamepad navigation
 * moves across four parts (0 status buttons, 1 element selectors, 2 upgrade boxes, 3 exit and
 * next), with cross-part transitions handled by OnSelectPartChange and throttled by a shared
 * timer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using System.Collections.Generic;
using SeldaDex.Utils;
using SeldaDex.Basics;
using SeldaDex.Services.Broadcast;
using SeldaDex.Services.Events;
using SeldaDex.Services.Sound;
using SeldaDex.Views;

public class StageClearWindow : ViewWindow
{
    #region 成员变量
    // 窗口名称
    public const string WINDOW_IDENTIFIER = "StageClearWindow";

    // 视图对象
    private Selectable windowContentSelect;
    /// <summary>
    /// Each of the three selectors gets its own list of six separate item objects, all filled in
    /// PostLoad.
    /// </summary>
    private List<BaseItemData> leftElementData = new List<BaseItemData>();
    private List<BaseItemData> rightElementData = new List<BaseItemData>();
    private List<BaseItemData> shieldElementData = new List<BaseItemData>();

    // 角色状态区域
    private UIValueBar healthBar;
    private UIValueBar phyShieldBar;
    private UIValueBar magShieldBar;
    private Button healButton;
    private Button fullHealButton;
    private Button repairButton;
    private Button fullRepairButton;
    private Button chargeButton;
    private Button fullChargeButton;
    /// <summary>
    /// Filled in order as heal, repair, charge, full heal, full repair and full charge.
    /// statusSelectIndex indexes this list, so gamepad up and down follow this order.
    /// </summary>
    private List<Button> statusButtonList;
    private TextBox essenceBox;
    private Image statusFrame;
    /// <summary>
    /// This index is kept when leaving part 0, and is set to the last button when part 0 is entered
    /// from part 1.
    /// </summary>
    private int statusSelectIndex;

    // 元素栏
    private HorizontalScrollerSelector leftElementSelector;
    private HorizontalScrollerSelector rightElementSelector;
    private HorizontalScrollerSelector shieldElementSelector;
    /// <summary>
    /// Parallel to elementSelectorFrameList: the same index names the same box, and
    /// elementSelectIndex indexes both lists.
    /// </summary>
    private List<HorizontalScrollerSelector> elementSelectorList;
    private List<Image> elementSelectorFrameList;
    private int elementSelectIndex;

    // 升级栏
    private List<UpgradeBox> upgradeBoxList;
    private int upgradeSelectIndex;
    /// <summary>
    /// Starts true and is set again on every show; UpdateViews clears it after rolling, so
    /// refreshes triggered by purchases keep the same four offers.
    /// </summary>
    private bool pickNewUpgrades = true;
    /// <summary>
    /// A scratch pool of upgrade type ids, rebuilt on every roll.
    /// </summary>
    private List<int> upgradeList;

    // 底部区域
    private TextBox materialBox;
    private Button exitButton;
    private Button nextButton;
    /// <summary>
    /// True means the next button is the tracked choice in part 3, and false means the exit button;
    /// leaving part 3 sets it back to true.
    /// </summary>
    private bool selectConfirmButton;

    // 服务
    private DynamicDataService dynamicData;

    // 窗口回应器
    private WindowCallbackProcessor callbackProcessor;

    // 定时器
    private CommonTimer buttonTimer;
    /// <summary>
    /// Gates gamepad moves inside and between parts. It is created with 0.25 seconds, while
    /// buttonTimer, with 3 seconds, is the cooldown shared by exit and next.
    /// </summary>
    private CommonTimer verticalSwitchTimer;

    // 焦点
    private int selectPartIndex;
    /// <summary>
    /// Set when the window has finished showing, and cleared while the exit confirmation is open,
    /// so arrow input is ignored during that time.
    /// </summary>
    private bool isFocused;
    #endregion

    #region 加载
    protected override void LoadMembers()
    {
        base.LoadMembers();
        callbackProcessor = new WindowCallbackProcessor();
        verticalSwitchTimer = new CommonTimer(0.25f, true);
        buttonTimer = new CommonTimer(3.0f, true);
        statusButtonList = new List<Button>();
        elementSelectorFrameList = new List<Image>();
        elementSelectorList = new List<HorizontalScrollerSelector>();
        upgradeList = new List<int>();
        upgradeBoxList = new List<UpgradeBox>();

        statusSelectIndex = 0;
        elementSelectIndex = 0;
        upgradeSelectIndex = 0;

        selectPartIndex = 0;
        selectConfirmButton = true;
    }

    protected override void LoadViews()
    {
        base.LoadViews();

        windowContentSelect = FindComponent<Selectable>("WindowContent");

        this.healthBar = FindComponent<UIValueBar>("WindowContent/LeftArea/PlayerStatusBox/StateValueBars/HealthBox/ValueBar");
        this.phyShieldBar = FindComponent<UIValueBar>("WindowContent/LeftArea/PlayerStatusBox/StateValueBars/PhysicBox/ValueBar");
        this.magShieldBar = FindComponent<UIValueBar>("WindowContent/LeftArea/PlayerStatusBox/StateValueBars/MagicBox/ValueBar");
        this.healButton = FindComponent<Button>("WindowContent/LeftArea/PlayerStatusBox/ButtonArea/SingleHealButton");
        this.repairButton = FindComponent<Button>("WindowContent/LeftArea/PlayerStatusBox/ButtonArea/SingleRepairButton");
        this.chargeButton = FindComponent<Button>("WindowContent/LeftArea/PlayerStatusBox/ButtonArea/SingleChargeButton");
        this.fullHealButton = FindComponent<Button>("WindowContent/LeftArea/PlayerStatusBox/ButtonArea/FullHealButton");
        this.fullRepairButton = FindComponent<Button>("WindowContent/LeftArea/PlayerStatusBox/ButtonArea/FullRepairButton");
        this.fullChargeButton = FindComponent<Button>("WindowContent/LeftArea/PlayerStatusBox/ButtonArea/FullChargeButton");
        // The order of these adds is the order of gamepad navigation within the status part.
        statusButtonList.Add(healButton);
        statusButtonList.Add(repairButton);
        statusButtonList.Add(chargeButton);
        statusButtonList.Add(fullHealButton);
        statusButtonList.Add(fullRepairButton);
        statusButtonList.Add(fullChargeButton);
        this.essenceBox = FindComponent<TextBox>("WindowContent/LeftArea/EssenceBox/TextBox");
        this.statusFrame = FindComponent<Image>("WindowContent/LeftArea/Frame");

        this.leftElementSelector = FindComponent<HorizontalScrollerSelector>("WindowContent/MiddleArea/PlayerElementBox/LeftBox/Selector");
        this.rightElementSelector = FindComponent<HorizontalScrollerSelector>("WindowContent/MiddleArea/PlayerElementBox/RightBox/Selector");
        this.shieldElementSelector = FindComponent<HorizontalScrollerSelector>("WindowContent/MiddleArea/PlayerElementBox/ShieldBox/Selector");
        elementSelectorList.Add(leftElementSelector);
        elementSelectorList.Add(rightElementSelector);
        elementSelectorList.Add(shieldElementSelector);
        elementSelectorFrameList.Add(FindComponent<Image>("WindowContent/MiddleArea/PlayerElementBox/LeftBox/Frame"));
        elementSelectorFrameList.Add(FindComponent<Image>("WindowContent/MiddleArea/PlayerElementBox/RightBox/Frame"));
        elementSelectorFrameList.Add(FindComponent<Image>("WindowContent/MiddleArea/PlayerElementBox/ShieldBox/Frame"));

        // Expects exactly the children "Upgrade (0)" to "Upgrade (3)". PickRandomUpgradeItems
        // writes to four boxes, so it needs at least this many.
        for (int i = 0; i < 4; i++)
        {
            upgradeBoxList.Add(FindComponent<UpgradeBox>(string.Format("WindowContent/RightArea/UpgradeBox/Upgrade ({0})", i)));
        }
        this.materialBox = FindComponent<TextBox>("WindowContent/RightArea/MaterialBox/TextBox");

        this.exitButton = FindComponent<Button>("WindowContent/ButtonArea/ExitButton");
        this.nextButton = FindComponent<Button>("WindowContent/ButtonArea/NextButton");

        exitButton.SetupButtonListener(OnExitButtonClick);
        nextButton.SetupButtonListener(OnNextButtonClick);
        healButton.SetupButtonListener(OnHealButtonClick);
        repairButton.SetupButtonListener(OnAddPhyShieldButtonClick);
        chargeButton.SetupButtonListener(OnAddMagShieldButtonClick);
        fullHealButton.SetupButtonListener(OnFullHealButtonClick);
        fullRepairButton.SetupButtonListener(OnFullRepairButtonClick);
        fullChargeButton.SetupButtonListener(OnFullChargeButtonClick);
    }

    protected override void PostLoad()
    {
        base.PostLoad();

        dynamicData = GameSystem.Instance.dynamicData;

        var filter = new BroadcastFilter("UpgradeApply");
        RegisterUpdateFunction(UpdateProcessType.GamePadUI, GamepadInputUpdate);
        RegisterBroadcastReceiver(filter, ReceiveBroadcast);

        // The callback only fires because HandleEvent passes every event on to callbackProcessor.
        callbackProcessor.RegisterWindowCallback("ConfirmWindow", OnConfirmWindowCallback);

        // The status frame is shown only for gamepad, since part 0 is the starting gamepad focus;
        // the other parts start unhighlighted below.
        statusFrame.gameObject.SetActive(GameSystem.IsCurrentGamePad());

        // Runs for i from 0 to 5, which gives six entries per selector, so
        // ElementConfig.elementLongNameList needs at least six names. The entry number is the
        // element index that is later passed back to the change callbacks.
        for (int i = 0; i <= 5; i++)
        {
            BaseItemData leftData = new BaseItemData();
            leftData.number = i;
            leftData.identifier = "ElementIcon_";
            leftData.title = ElementConfig.elementLongNameList[i];
            leftElementData.Add(leftData);

            BaseItemData rightData = new BaseItemData();
            rightData.number = i;
            rightData.identifier = "ElementIcon_";
            rightData.title = ElementConfig.elementLongNameList[i];
            rightElementData.Add(rightData);

            BaseItemData shieldData = new BaseItemData();
            shieldData.number = i;
            shieldData.identifier = "ElementIcon_";
            shieldData.title = ElementConfig.elementLongNameList[i];
            shieldElementData.Add(shieldData);
        }
        leftElementSelector.SetupData(leftElementData);
        // The selection listeners write straight to dynamicData without a refresh; the selectors
        // display the change on their own.
        leftElementSelector.itemSelectListener += OnLeftElementChange;

        rightElementSelector.SetupData(rightElementData);
        rightElementSelector.itemSelectListener += OnRightElementChange;

        shieldElementSelector.SetupData(shieldElementData);
        shieldElementSelector.itemSelectListener += OnShieldElementChange;

        // Every element frame is hidden and every upgrade box unselected, so only part 0 is
        // highlighted at start.
        for(int i = 0; i < elementSelectorFrameList.Count; i++)
        {
            elementSelectorFrameList[i].gameObject.SetActive(false);
        }
        for(int i = 0; i < upgradeBoxList.Count; i++)
        {
            upgradeBoxList[i].Unselect();
        }
    }

    protected override void HandleEvent(EventMessage e)
    {
        base.HandleEvent(e);

        callbackProcessor.ProcessEvent(e);
    }

    protected override void OnAfterHide()
    {
        base.OnAfterHide();
        // Pairs with PauseGame in OnAfterShow.
        GameSystem.ResumeGame();
    }
    #endregion

    #region Update函数
    private void GamepadInputUpdate()
    {
        // The button cooldown is advanced ahead of the device and focus check, so it keeps
        // counting even when arrow handling is skipped.
        buttonTimer.UpdateTimer(activeDeltaTime);
        if (GameSystem.IsCurrentGamePad() && isFocused)
        {
            verticalSwitchTimer.UpdateTimer(activeDeltaTime);
            // Arrow values are taken as whole steps. With both axes at zero nothing runs, so the
            // switch timer keeps counting but no move happens.
            if(InputManager.Instance.uiData.uiArrow.x != 0 || InputManager.Instance.uiData.uiArrow.y != 0)
            {
                int x = InputManager.Instance.uiData.uiArrow.x;
                int y = InputManager.Instance.uiData.uiArrow.y;

                if (selectPartIndex == 0)
                {
                    OperateStatusBox(x, y);
                    return;
                }

                if(selectPartIndex == 1)
                {
                    OperateElementBox(x, y);
                    return;
                }

                if(selectPartIndex == 2)
                {
                    OperateUpgradeBox(x, y);
                    return;
                }

                // Any part index other than 0, 1 or 2 falls through to the exit and next area.
                OperateButtonArea(x, y);
            }
        }
    }

    private void OperateStatusBox(int x, int y)
    {
        // The target is the current index minus y, so up (y = 1) moves toward index 0. From index
        // 2, up gives 1; with y = 0 the target equals the current index, so horizontal input does
        // nothing here.
        int targetIndex = statusSelectIndex - y;
        if (verticalSwitchTimer.Done)
        {
            LogUtils.LogNotice("Operate Status");
            if (statusSelectIndex != targetIndex)
            {
                // Moving down past the last button (index 5 with y = -1 gives 6) enters part 1.
                // Moving up past index 0 gives -1 and matches neither branch, so the selection
                // stays where it is, though the timer still restarts.
                if(targetIndex >= 0 && targetIndex < statusButtonList.Count)
                {
                    statusButtonList[targetIndex].Select();
                    statusSelectIndex = targetIndex;
                }
                else if(y < 0)
                {
                    OnSelectPartChange(1);
                }
                verticalSwitchTimer.ResetTimer();
            }
        }
    }

    private void OperateElementBox(int x, int y)
    {
        // Same stepping as the status part: up from the left box (index 0) returns to part 0, and
        // down from the shield box (index 2) goes to part 2.
        int targetIndex = elementSelectIndex - y;
        if (verticalSwitchTimer.Done)
        {
            LogUtils.LogNotice("Operate Element");
            if (elementSelectIndex != targetIndex)
            {
                if (targetIndex >= 0 && targetIndex < elementSelectorList.Count)
                {
                    elementSelectorFrameList[elementSelectIndex].gameObject.SetActive(false);
                    elementSelectorFrameList[targetIndex].gameObject.SetActive(true);
                    elementSelectIndex = targetIndex;
                }
                else if(y > 0)
                {
                    OnSelectPartChange(0);
                }
                else
                {
                    OnSelectPartChange(2);
                }
                verticalSwitchTimer.ResetTimer();
            }
        }

        // Horizontal input scrolls the current selector on every tick, with no timer gate. x = 1
        // moves the content by -4.0.
        if(x != 0)
        {
            elementSelectorList[elementSelectIndex].MoveContent(-x * 4.0f);
        }
    }

    private void OperateUpgradeBox(int x, int y)
    {
        // Up from the first upgrade goes to part 1, and down from the fourth goes to part 3.
        int targetIndex = upgradeSelectIndex - y;
        if (verticalSwitchTimer.Done)
        {
            LogUtils.LogNotice("Operate Upgrade");
            if (upgradeSelectIndex != targetIndex)
            {
                if(targetIndex >= 0 && targetIndex < upgradeBoxList.Count)
                {
                    upgradeBoxList[upgradeSelectIndex].Unselect();
                    upgradeBoxList[targetIndex].Select();
                    upgradeSelectIndex = targetIndex;
                }
                else if(y > 0)
                {
                    OnSelectPartChange(1);
                }
                else
                {
                    OnSelectPartChange(3);
                }
            }

            // Unlike the other parts, the timer restarts whenever it has elapsed, even when the
            // input was horizontal only and nothing moved.
            verticalSwitchTimer.ResetTimer();
        }
    }

    private void OperateButtonArea(int x, int y)
    {
        if (verticalSwitchTimer.Done)
        {
            // Horizontal input takes precedence: it swaps between next and exit. Otherwise up
            // returns to part 2, and down does nothing.
            if(x != 0)
            {
                selectConfirmButton = !selectConfirmButton;

                if (selectConfirmButton)
                {
                    nextButton.Select();
                }
                else
                {
                    exitButton.Select();
                }
            }else if(y > 0)
            {
                OnSelectPartChange(2);
            }
            verticalSwitchTimer.ResetTimer();
        }
    }

    /// <summary>
    /// Leaving a part clears its highlight. The element and upgrade indexes reset to 0 at that
    /// point, and leaving part 3 reselects the content root. Entering a part from a higher-numbered
    /// part starts at that part's last item, so going from part 2 up to part 1 lands on the shield
    /// box (index 2). Entering part 3 always selects next, which matches selectConfirmButton being
    /// reset when part 3 was left.
    /// </summary>
    private void OnSelectPartChange(int index)
    {
        if(selectPartIndex != index)
        {
            if(selectPartIndex == 0)
            {
                // statusSelectIndex is deliberately kept here; the matching reset happens only on
                // entry.
                statusFrame.gameObject.SetActive(false);
            }else if(selectPartIndex == 1)
            {
                elementSelectorFrameList[elementSelectIndex].gameObject.SetActive(false);
                elementSelectIndex = 0;
            }else if(selectPartIndex == 2)
            {
                upgradeBoxList[upgradeSelectIndex].Unselect();
                upgradeSelectIndex = 0;
            }
            else
            {
                windowContentSelect.Select();
                selectConfirmButton = true;
            }

            if(index == 0)
            {
                statusFrame.gameObject.SetActive(true);
                if(selectPartIndex > index)
                {
                    statusSelectIndex = statusButtonList.Count - 1;
                    statusButtonList.GetLast().Select();
                }
            }else if(index == 1)
            {
                if (selectPartIndex > index)
                {
                    elementSelectIndex = elementSelectorList.Count - 1;
                }
                elementSelectorFrameList[elementSelectIndex].gameObject.SetActive(true);
            }else if(index == 2)
            {
                if(selectPartIndex > index)
                {
                    upgradeSelectIndex = upgradeBoxList.Count - 1;
                }
                upgradeBoxList[upgradeSelectIndex].Select();
            }
            else
            {
                nextButton.Select();
            }
            selectPartIndex = index;
        }
    }

    /// <summary>
    /// Gamepad focus returns to the exit button, because this is called with true after the exit
    /// confirmation closes. Unfocusing parks selection on the content root.
    /// </summary>
    private void SetupFocus(bool focus)
    {
        isFocused = focus;
        if (GameSystem.IsCurrentGamePad())
        {
            if (focus)
            {
                exitButton.Select();
            }
            else
            {
                windowContentSelect.Select();
            }
        }
    }
    #endregion

    #region 更新函数
    protected override void OnAfterShow()
    {
        base.OnAfterShow();
        // isFocused is set only once the show has finished, so arrow input cannot act while the
        // window is still animating in.
        GameSystem.PauseGame();
        isFocused = true;
    }

    protected override void BeforeWindowShow()
    {
        base.BeforeWindowShow();

        // Setting the flag before NotifyUpdate makes this refresh roll a new set of four upgrades.
        this.pickNewUpgrades = true;
        NotifyUpdate();
    }

    protected override void BeforeUpdate()
    {
        base.BeforeUpdate();
        // The three selectors redraw their item lists on every refresh.
        leftElementSelector.UpdateViews();
        rightElementSelector.UpdateViews();
        shieldElementSelector.UpdateViews();

        // Every refresh, including one after each purchase, reselects the tracked status button for
        // gamepad users in part 0 (the other parts keep their own selection), or the content root
        // for other devices.
        if (GameSystem.IsCurrentGamePad())
        {
            if (selectPartIndex == 0)
            {
                statusButtonList[statusSelectIndex].Select();
            }
        }
        else
        {
            windowContentSelect.Select();
        }
    }

    /// <summary>
    /// Status bars, element selections and essence and material counts are read fresh from
    /// dynamicData on every call; the upgrade offers change only while pickNewUpgrades is set.
    /// </summary>
    public override void UpdateViews()
    {
        base.UpdateViews();
        
        UpdatePlayerStatus();
        UpdatePlayerElementInfo();
        UpdatePlayerResourceInfo();

        if (pickNewUpgrades)
        {
            PickRandomUpgradeItems();

            pickNewUpgrades = false;
        }
    }

    private void UpdatePlayerStatus()
    {
        float healthPercentage = dynamicData.GetPlayerHealthPercentage();
        healthBar.ChangeValue(healthPercentage);

        string sprite_identifier = "DynamicUISprite";
        string icon_identifier;

        // Same bands as the HUD: 0.8 or more uses bar_HP_1, 0.35 up to 0.8 uses bar_HP_2, and
        // lower values use bar_HP_3.
        if (healthPercentage >= 0.8f)
        {
            icon_identifier = "bar_HP_1";
            healthBar.ChangeSprite(GameSystem.Instance.atlasService.GetSprite(sprite_identifier, icon_identifier));
        }
        else if (healthPercentage >= 0.35f)
        {
            icon_identifier = "bar_HP_2";
            healthBar.ChangeSprite(GameSystem.Instance.atlasService.GetSprite(sprite_identifier, icon_identifier));
        }
        else
        {
            icon_identifier = "bar_HP_3";
            healthBar.ChangeSprite(GameSystem.Instance.atlasService.GetSprite(sprite_identifier, icon_identifier));
        }

        phyShieldBar.ChangeValue(dynamicData.GetPhysicShieldPercentage());

        magShieldBar.ChangeValue(dynamicData.GetMagicShieldPercentage());
    }

    private void UpdatePlayerElementInfo()
    {
        // The element indexes from dynamicData are positions in the six-entry lists built in
        // PostLoad.
        leftElementSelector.SetupCurrentSelect(dynamicData.GetPlayerLeftElement());
        rightElementSelector.SetupCurrentSelect(dynamicData.GetPlayerRightElement());
        shieldElementSelector.SetupCurrentSelect(dynamicData.GetMagicShieldElement());
    }

    private void UpdatePlayerResourceInfo()
    {
        this.essenceBox.text = dynamicData.GetPlayerMagicEssenceCount().ToString();
        this.materialBox.text = dynamicData.GetPlayerCommonMaterialCount().ToString();
    }

    /// <summary>
    /// Draws four distinct upgrade types from ids 0 to 10 without replacement. The pool starts with
    /// 11 entries, so the first draw passes 10 and 0 as its bounds. If index 3 is drawn, type 3 is
    /// removed and the pool shrinks to 10, so later draws cannot repeat it.
    /// </summary>
    private void PickRandomUpgradeItems()
    {
        upgradeList.Clear();
        for(int i = 0; i <= 10; i++)
        {
            upgradeList.Add(i);
        }

        for(int i = 0; i < 4; i++)
        {
            int randomIndex = NumberUtils.RandomInteger(upgradeList.Count - 1, 0);
            int upgradeType = upgradeList[randomIndex];

            upgradeBoxList[i].SetupUpgradeType(upgradeType);
            upgradeBoxList[i].NotifyUpdate();

            upgradeList.RemoveAt(randomIndex);
        }
    }
    #endregion

    #region 事件函数
    /// <summary>
    /// Focus is restored whatever the answer was. The game exits only when the result is true and
    /// the content tag is "ConfirmGameExit", the same tag OnExitButtonClick sends. Execution and a
    /// time scale of 1 are restored before ExitGame.
    /// </summary>
    private void OnConfirmWindowCallback(EventMessage e)
    {
        SetupFocus(true);
        if(e.GetExtra<bool>("ConfirmResult") && e.GetExtra<string>("ConfirmContent") == "ConfirmGameExit")
        {
            GameSystem.Instance.isGameExecute = true;
            Time.timeScale = 1.0f;
            GameSystem.ExitGame();
        }
    }

    #region 切换元素回调
    private void OnLeftElementChange(int index)
    {
        dynamicData.ChangeLeftElement(index);
    }

    private void OnRightElementChange(int index)
    {
        dynamicData.ChangeRightElement(index);
    }

    private void OnShieldElementChange(int index)
    {
        dynamicData.SetupMagicShieldElement(index);
    }
    #endregion

    #region 按钮回调
    /// <summary>
    /// One click on exit or next blocks both buttons for the 3 second buttonTimer. Gamepad input is
    /// suspended until OnConfirmWindowCallback runs.
    /// </summary>
    private void OnExitButtonClick()
    {
        if (buttonTimer.Done)
        {
            SetupFocus(false);
            WindowUtils.RequestConfirmWindow(identifier.TagName, "是否确认退出游戏", "ConfirmGameExit");
            buttonTimer.ResetTimer();
        }
    }

    private void OnNextButtonClick()
    {
        if (buttonTimer.Done)
        {
            // The window does not close itself here; it only broadcasts the GameNext request.
            GameSystem.Instance.broadcastService.BroadcastInformation(BroadcastInformation.CreateInformation("GameSystemOperate", "GameNext"));
            buttonTimer.ResetTimer();
        }
    }

    /// <summary>
    /// A single heal costs 1 essence and restores 10.0 health. It is refused with a notice when
    /// health is already full or when essence is below 1. NotifyUpdate refreshes the values but
    /// keeps the current upgrade offers.
    /// </summary>
    private void OnHealButtonClick()
    {
        if(dynamicData.GetPlayerHealthPercentage() < 1.0f)
        {
            if(dynamicData.GetPlayerMagicEssenceCount() >= 1)
            {
                dynamicData.ChangePlayerMagicEssence(-1);
                dynamicData.PlayerRestoreHealth(10.0f);
                NotifyUpdate();
            }
            else
            {
                GameSystem.ShowGameNotice("当前魔素数量不足", 2.0f);
            }
        }
        else
        {
            GameSystem.ShowGameNotice("生命值已满", 2.0f);
        }
    }

    /// <summary>
    /// Same pattern as the single heal, applied to the physical shield.
    /// </summary>
    private void OnAddPhyShieldButtonClick()
    {
        if (dynamicData.GetPhysicShieldPercentage() < 1.0f)
        {
            if (dynamicData.GetPlayerMagicEssenceCount() >= 1)
            {
                dynamicData.ChangePlayerMagicEssence(-1);
                dynamicData.PlayerRestorePhysicShield(10.0f);
                NotifyUpdate();
            }
            else
            {
                GameSystem.ShowGameNotice("当前魔素数量不足", 2.0f);
            }
        }
        else
        {
            GameSystem.ShowGameNotice("物理护盾完好", 2.0f);
        }
    }

    /// <summary>
    /// Same pattern as the single heal, applied to the magic shield.
    /// </summary>
    private void OnAddMagShieldButtonClick()
    {
        if (dynamicData.GetMagicShieldPercentage() < 1.0f)
        {
            if (dynamicData.GetPlayerMagicEssenceCount() >= 1)
            {
                dynamicData.ChangePlayerMagicEssence(-1);
                dynamicData.PlayerRestoreMagicShield(10.0f);
                NotifyUpdate();
            }
            else
            {
                GameSystem.ShowGameNotice("当前魔素数量不足", 2.0f);
            }
        }
        else
        {
            GameSystem.ShowGameNotice("魔法护盾完好", 2.0f);
        }
    }

    private void OnFullHealButtonClick()
    {
        // The returned cost drives the branch: a positive cost is paid and health is fully reset,
        // zero is treated as already full, and a negative value is reported as not enough essence.
        int healthCost = dynamicData.CheckHealthRecoverEssence();
        if(healthCost > 0)
        {
            dynamicData.ChangePlayerMagicEssence(-healthCost);
            dynamicData.PlayerResetHealth();
            NotifyUpdate();
        }
        else if(healthCost == 0)
        {
            GameSystem.ShowGameNotice("生命值已满", 2.0f);
        }
        else
        {
            GameSystem.ShowGameNotice("当前魔素数量不足", 2.0f);
        }
    }

    private void OnFullRepairButtonClick()
    {
        // Same cost convention as the full heal, applied to the physical shield.
        int repairCost = dynamicData.CheckPhysicShieldRecoverEssence();
        if (repairCost > 0)
        {
            dynamicData.ChangePlayerMagicEssence(-repairCost);
            dynamicData.PlayerResetPhysicShield();
            NotifyUpdate();
        }
        else if (repairCost == 0)
        {
            GameSystem.ShowGameNotice("物理护盾完好", 2.0f);
        }
        else
        {
            GameSystem.ShowGameNotice("当前魔素数量不足", 2.0f);
        }
    }

    private void OnFullChargeButtonClick()
    {
        // Same cost convention as the full heal, applied to the magic shield.
        int chargeCost = dynamicData.CheckMagicShieldRecoverEssence();
        if (chargeCost > 0)
        {
            dynamicData.ChangePlayerMagicEssence(-chargeCost);
            dynamicData.PlayerResetMagicShield();
            NotifyUpdate();
        }
        else if (chargeCost == 0)
        {
            GameSystem.ShowGameNotice("魔法护盾完好", 2.0f);
        }
        else
        {
            GameSystem.ShowGameNotice("当前魔素数量不足", 2.0f);
        }
    }
    #endregion

    private void ReceiveBroadcast(BroadcastInformation msg)
    {
        if(msg.BroadcastAction == "UpgradeApply")
        {
            // Applying an upgrade can change the stats shown here, so the window refreshes without
            // rolling new offers.
            NotifyUpdate();
        }
    }


    #endregion
}
