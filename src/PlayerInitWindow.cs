using System.Collections.Generic;
using SeldaDex.Services.Broadcast;
using SeldaDex.Services.Events;
using SeldaDex.Views;
using UnityEngine.UI;

/// <summary>
/// Loadout window opened before the first stage: the player picks the weapon and element of each
/// hand through the selection windows, and the confirm button enters the game. The picks are kept
/// in the player's dynamic data.
/// </summary>
public class PlayerInitWindow : ViewWindow
{
    /// <summary>
    /// Window identifier.
    /// </summary>
    public const string WINDOW_IDENTIFIER = "PlayerInitWindow";

    private Button leftWeaponButton;
    private Button leftElementButton;
    private Button rightWeaponButton;
    private Button rightElementButton;
    private Button confirmButton;

    private Text leftWeaponText;
    private Text leftElementText;
    private Text rightWeaponText;
    private Text rightElementText;

    private WindowCallbackProcessor callbackProcessor;

    /// <summary>
    /// Which hand the open selection window picks for.
    /// </summary>
    private bool isPickLeft;

    /// <summary>
    /// Creates the router for the selection windows' answers.
    /// </summary>
    protected override void LoadMembers()
    {
        base.LoadMembers();
        callbackProcessor = new WindowCallbackProcessor();
    }

    /// <summary>
    /// Finds the pick and confirm buttons and their labels.
    /// </summary>
    protected override void LoadViews()
    {
        base.LoadViews();
        leftWeaponButton = FindComponent<Button>("ContentArea/LeftWeaponButton");
        leftElementButton = FindComponent<Button>("ContentArea/LeftElementButton");
        rightWeaponButton = FindComponent<Button>("ContentArea/RightWeaponButton");
        rightElementButton = FindComponent<Button>("ContentArea/RightElementButton");
        confirmButton = FindComponent<Button>("ContentArea/ConfirmButton");
        leftWeaponText = FindComponent<Text>("ContentArea/LeftWeaponButton/Text");
        leftElementText = FindComponent<Text>("ContentArea/LeftElementButton/Text");
        rightWeaponText = FindComponent<Text>("ContentArea/RightWeaponButton/Text");
        rightElementText = FindComponent<Text>("ContentArea/RightElementButton/Text");
        leftWeaponButton.SetupButtonListener(() => RequestWeaponSelect(true));
        rightWeaponButton.SetupButtonListener(() => RequestWeaponSelect(false));
        leftElementButton.SetupButtonListener(() => RequestElementSelect(true));
        rightElementButton.SetupButtonListener(() => RequestElementSelect(false));
        confirmButton.SetupButtonListener(OnConfirmButtonClick);
    }

    /// <summary>
    /// Routes the weapon and element answers to their hands.
    /// </summary>
    protected override void PostLoad()
    {
        base.PostLoad();
        callbackProcessor.RegisterWindowCallback("WeaponSelectWindow", OnWeaponSelectCallback);
        callbackProcessor.RegisterWindowCallback("ElementSelectWindow", OnElementSelectCallback);
    }

    /// <summary>
    /// Shows the current picks of both hands.
    /// </summary>
    public override void UpdateViews()
    {
        base.UpdateViews();
        DynamicDataService data = GameSystem.Instance.dynamicData;
        leftWeaponText.text = WeaponConfig.weaponNameList[data.GetPlayerLeftWeaponType()];
        rightWeaponText.text = WeaponConfig.weaponNameList[data.GetPlayerRightWeaponType()];
        leftElementText.text = ElementConfig.elementLongNameList[data.GetPlayerLeftElement()];
        rightElementText.text = ElementConfig.elementLongNameList[data.GetPlayerRightElement()];
    }

    /// <summary>
    /// Passes window answers to the router.
    /// </summary>
    protected override void HandleEvent(EventMessage e)
    {
        base.HandleEvent(e);
        callbackProcessor.ProcessEvent(e);
    }

    /// <summary>
    /// Opens the weapon list for one hand; the other hand's weapon is left out.
    /// </summary>
    private void RequestWeaponSelect(bool left)
    {
        DynamicDataService data = GameSystem.Instance.dynamicData;
        isPickLeft = left;
        var input = new Dictionary<string, object>
        {
            { "ExcludeIndex", left ? data.GetPlayerRightWeaponType() : data.GetPlayerLeftWeaponType() },
            { "SelectIndex", left ? data.GetPlayerLeftWeaponType() : data.GetPlayerRightWeaponType() },
        };
        WindowService.Instance.RequestWindow("WeaponSelectWindow", identifier.TagName, input);
    }

    /// <summary>
    /// Opens the element list for one hand; the other hand's element is left out.
    /// </summary>
    private void RequestElementSelect(bool left)
    {
        DynamicDataService data = GameSystem.Instance.dynamicData;
        isPickLeft = left;
        var input = new Dictionary<string, object>
        {
            { "ExcludeIndex", left ? data.GetPlayerRightElement() : data.GetPlayerLeftElement() },
            { "SelectIndex", left ? data.GetPlayerLeftElement() : data.GetPlayerRightElement() },
        };
        WindowService.Instance.RequestWindow("ElementSelectWindow", identifier.TagName, input);
    }

    private void OnWeaponSelectCallback(EventMessage e)
    {
        int type = e.GetExtra<int>("SelectIndex");
        if (isPickLeft)
        {
            GameSystem.Instance.dynamicData.SetupPlayerLeftWeapon(type);
        }
        else
        {
            GameSystem.Instance.dynamicData.SetupPlayerRightWeapon(type);
        }
        NotifyUpdate();
    }

    private void OnElementSelectCallback(EventMessage e)
    {
        int element = e.GetExtra<int>("SelectIndex");
        if (isPickLeft)
        {
            GameSystem.Instance.dynamicData.ChangeLeftElement(element);
        }
        else
        {
            GameSystem.Instance.dynamicData.ChangeRightElement(element);
        }
        NotifyUpdate();
    }

    /// <summary>
    /// Closes the window and enters the game with the current picks.
    /// </summary>
    private void OnConfirmButtonClick()
    {
        DismissWindow();
        broadcastService.BroadcastInformation(BroadcastInformation.CreateInformation("GameSystemOperate", "GameEnter"));
    }
}
