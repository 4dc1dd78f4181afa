/*
 * Shows one player upgrade slot, chosen by an index from 0 to 10, with its current level, cost and
 * description. Pressing its button spends common material on that upgrade. BeforeUpdate derives
 * level, title, cost and info from the type, and UpdateViews writes them out. A click applies the
 * upgrade, marks the box as used and requests a refresh. Select and Unselect toggle a highlight
 * frame. Every attempt sends an UpgradeApply broadcast, and when material is short a notice is
 * shown for two seconds instead.
 */
using UnityEngine;
using UnityEngine.UI;
using SeldaDex.Basics;
using SeldaDex.Services;
using SeldaDex.Services.Broadcast;

/// <summary>
/// 升级面板
/// </summary>
public class UpgradeBox : BaseWidget
{
    Image boxFrame;
    Text upgradeContentText;
    Text upgradeLevelText;
    Text upgradeInfoText;
    Button upgradeButton;
    Text upgradeButtonText;

    CanvasGroup group;

    /// <summary>
    /// Cached from GameSystem in PostLoad and used for every level, cost and material query.
    /// </summary>
    DynamicDataService dynamicData;

    //格子类型
    int upgradeType;

    //格子标题
    string upgradeTitle;

    //升级数值
    int upgradeLevel;

    //信息文字
    string upgradeInfo;

    //升级花费
    int upgradeCost;

    //已经升级
    bool isUpgraded;

    //已经选择
    bool isSelected;

    /// <summary>
    /// 加载视图
    /// </summary>
    protected override void LoadViews()
    {
        base.LoadViews();

        group = GetComponent<CanvasGroup>();

        boxFrame = FindComponent<Image>("Frame");
        upgradeContentText = FindComponent<Text>("TextArea/Content");
        upgradeLevelText = FindComponent<Text>("TextArea/Level");
        upgradeInfoText = FindComponent<Text>("TextArea/Info");
        upgradeButton = FindComponent<Button>("Button");
        upgradeButtonText = FindComponent<Text>("Button/Text");

        upgradeButton.SetupButtonListener(OnUpgradeButtonClick);
    }

    /// <summary>
    /// 装载后操作
    /// </summary>
    protected override void PostLoad()
    {
        base.PostLoad();

        dynamicData = GameSystem.Instance.dynamicData;
    }

    /// <summary>
    /// 升级按钮单击
    /// </summary>
    void OnUpgradeButtonClick()
    {
        ApplyUpgradeByType(upgradeType, upgradeCost);

        // Set after the attempt whichever branch ApplyUpgradeByType took; the next UpdateViews
        // then makes the CanvasGroup non-interactable.
        isUpgraded = true;

        NotifyUpdate();
    }

    ////////////////////////////////////////////////////////////

    /// <summary>
    /// 设置升级类型
    /// </summary>
    public void SetupUpgradeType(int type)
    {
        upgradeType = type;

        // Clears the used flag, so a box given a new type can be upgraded again.
        isUpgraded = false;
    }

    /// <summary>
    /// 选择
    /// </summary>
    public void Select()
    {
        isSelected = true;
        boxFrame.gameObject.SetActive(true);

        // A used box's group is non-interactable, so focus moves to its button only when it has
        // not been upgraded.
        if (!isUpgraded)
        {
            upgradeButton.Select();
        }
    }

    /// <summary>
    /// 取消选择
    /// </summary>
    public void Unselect()
    {
        isSelected = false;
        boxFrame.gameObject.SetActive(false);
    }

    /// <summary>
    /// 请求是否已经选择
    /// </summary>
    public bool GetSelected()
    {
        return isSelected;
    }

    /// <summary>
    /// 更新前操作
    /// </summary>
    protected override void BeforeUpdate()
    {
        base.BeforeUpdate();

        // The cost below is computed from the level read here, so this line must come first.
        upgradeLevel = GetUpgradeLevelByType(upgradeType);
        // The type indexes the global name and info lists directly.
        upgradeTitle = GlobalConfigs.PlayerUpgradeTypeNameList[upgradeType];
        upgradeCost = GlobalConfigs.CalculateMaterialCost(upgradeLevel);
        upgradeInfo = GlobalConfigs.PlayerUpgradeTypeInfoList[upgradeType];
    }

    /// <summary>
    /// 更新显示
    /// </summary>
    public override void UpdateViews()
    {
        base.UpdateViews();

        group.interactable = !isUpgraded;

        upgradeContentText.text = upgradeTitle;
        // Level 3, for example, shows as +3; the button shows the cost on a second line under its
        // label.
        upgradeLevelText.text = string.Format("+{0}", upgradeLevel);
        upgradeInfoText.text = upgradeInfo;
        upgradeButtonText.text = string.Format("升级\n({0})", upgradeCost);
        // Whether the button is enabled comes from a material check given the current level.
        upgradeButton.interactable = dynamicData.CheckUpgradeCommonMaterial(upgradeLevel);
    }

    /// <summary>
    /// 请求升级数值
    /// </summary>
    int GetUpgradeLevelByType(int type)
    {
        // Types 0 to 10 each read one stat from dynamicData; any other type yields level 0.
        int   level = 0;
        switch (type)
        {
            case 0: level = dynamicData.GetHealthUpgrade(); break;
            case 1: level = dynamicData.GetManaUpgrade(); break;

            case 2: level = dynamicData.GetPhysicShieldUpgrade(); break;
            case 3: level = dynamicData.GetMagicShieldUpgrade(); break;

            case 4: level = dynamicData.GetPhysicResistUpgrade(); break;
            case 5: level = dynamicData.GetMagicResistUpgrade(); break;

            case 6: level = dynamicData.GetMagicEnhance(); break;
            case 7: level = dynamicData.GetMoveSpeedUpgrade(); break;

            case 8: level = dynamicData.GetDamageUpgrade(); break;
            case 9: level = dynamicData.GetDodgeCooldownUpgrade(); break;
            case 10: level = dynamicData.GetHitHealthUpgrade(); break;
        }

        return level;
    }

    /// <summary>
    /// 应用升级
    /// </summary>
    void ApplyUpgradeByType(int type, int cost)
    {
        // The material count must be at least the cost; with 40 material and a cost of 50, the
        // else branch runs.
        if (dynamicData.GetPlayerCommonMaterialCount() >= cost)
        {
            switch (type)
            {
                // Each case deducts the cost and then raises its stat; a type outside 0 to 10
                // passes the check but changes nothing.
                case 0: dynamicData.ChangePlayerCommonMaterial(-cost); dynamicData.UpgradePlayerHealth(); break;
                case 1: dynamicData.ChangePlayerCommonMaterial(-cost); dynamicData.UpgradePlayerMana(); break;

                case 2: dynamicData.ChangePlayerCommonMaterial(-cost); dynamicData.UpgradePhysicShield(); break;
                case 3: dynamicData.ChangePlayerCommonMaterial(-cost); dynamicData.UpgradeMagicShield(); break;

                case 4: dynamicData.ChangePlayerCommonMaterial(-cost); dynamicData.UpgradePhysicResist(); break;
                case 5: dynamicData.ChangePlayerCommonMaterial(-cost); dynamicData.UpgradeMagicResist(); break;

                case 6: dynamicData.ChangePlayerCommonMaterial(-cost); dynamicData.UpgradeMagicEnhance(); break;
                case 7: dynamicData.ChangePlayerCommonMaterial(-cost); dynamicData.UpgradeMoveSpeed(); break;

                case 8: dynamicData.ChangePlayerCommonMaterial(-cost); dynamicData.UpgradeDamage(); break;
                case 9: dynamicData.ChangePlayerCommonMaterial(-cost); dynamicData.UpgradeDodgeCooldown(); break;
                case 10: dynamicData.ChangePlayerCommonMaterial(-cost); dynamicData.UpgradeHitHealth(); break;
            }
        }
        else
        {
            // A fade time of 0 keeps the notice up, so it is hidden explicitly two seconds later.
            GameSystem.ShowGameNotice("当前素材数量不足", 0f);

            ExecuteDelay(2f, GameSystem.HideGameNotice);
        }

        // Sent after both success and failure.
        broadcastService.BroadcastInformation(BroadcastInformation.CreateInformation("UpgradeApply", "Default Message"));
    }
}
