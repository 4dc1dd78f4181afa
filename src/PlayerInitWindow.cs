using System;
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

    private Text leftWeaponText;
    private Text leftElementText;
    private Text rightWeaponText;
    private Text rightElementText;

    private WindowCallbackProcessor callbackProcessor;

    /// <summary>
    /// Which hand the open selection window picks for.
    /// </summary>
    private bool isPickLeft;

    private static DynamicDataService Data
    {
        get { return GameSystem.Instance.dynamicData; }
    }

    /// <summary>
    /// Creates the router for the selection windows' answers.
    /// </summary>
    protected override void LoadMembers()
    {
        base.LoadMembers();
        callbackProcessor = new WindowCallbackProcessor();
    }

    /// <summary>
    /// Finds the pick buttons' labels and wires the pick and confirm buttons.
    /// </summary>
    protected override void LoadViews()
    {
        base.LoadViews();
        leftWeaponText = FindComponent<Text>("ContentArea/LeftWeaponButton/Text");
        leftElementText = FindComponent<Text>("ContentArea/LeftElementButton/Text");
        rightWeaponText = FindComponent<Text>("ContentArea/RightWeaponButton/Text");
        rightElementText = FindComponent<Text>("ContentArea/RightElementButton/Text");
        FindComponent<Button>("ContentArea/LeftWeaponButton").SetupButtonListener(
            () => RequestSelect("WeaponSelectWindow", true, Data.GetPlayerLeftWeaponType(), Data.GetPlayerRightWeaponType()));
        FindComponent<Button>("ContentArea/RightWeaponButton").SetupButtonListener(
            () => RequestSelect("WeaponSelectWindow", false, Data.GetPlayerLeftWeaponType(), Data.GetPlayerRightWeaponType()));
        FindComponent<Button>("ContentArea/LeftElementButton").SetupButtonListener(
            () => RequestSelect("ElementSelectWindow", true, Data.GetPlayerLeftElement(), Data.GetPlayerRightElement()));
        FindComponent<Button>("ContentArea/RightElementButton").SetupButtonListener(
            () => RequestSelect("ElementSelectWindow", false, Data.GetPlayerLeftElement(), Data.GetPlayerRightElement()));
        FindComponent<Button>("ContentArea/ConfirmButton").SetupButtonListener(OnConfirmButtonClick);
    }

    /// <summary>
    /// Routes the weapon and element answers to the hand that asked.
    /// </summary>
    protected override void PostLoad()
    {
        base.PostLoad();
        callbackProcessor.RegisterWindowCallback("WeaponSelectWindow", e => OnSelectCallback(e, Data.SetupPlayerLeftWeapon, Data.SetupPlayerRightWeapon));
        callbackProcessor.RegisterWindowCallback("ElementSelectWindow", e => OnSelectCallback(e, Data.ChangeLeftElement, Data.ChangeRightElement));
    }

    /// <summary>
    /// Shows the current picks of both hands.
    /// </summary>
    public override void UpdateViews()
    {
        base.UpdateViews();
        leftWeaponText.text = WeaponConfig.weaponNameList[Data.GetPlayerLeftWeaponType()];
        rightWeaponText.text = WeaponConfig.weaponNameList[Data.GetPlayerRightWeaponType()];
        leftElementText.text = ElementConfig.elementLongNameList[Data.GetPlayerLeftElement()];
        rightElementText.text = ElementConfig.elementLongNameList[Data.GetPlayerRightElement()];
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
    /// Opens a selection window for one hand: the other hand's pick is left out and this hand's
    /// pick is marked.
    /// </summary>
    private void RequestSelect(string windowIdentifier, bool left, int leftPick, int rightPick)
    {
        isPickLeft = left;
        var input = new Dictionary<string, object>
        {
            { "ExcludeIndex", left ? rightPick : leftPick },
            { "SelectIndex", left ? leftPick : rightPick },
        };
        WindowService.Instance.RequestWindow(windowIdentifier, identifier.TagName, input);
    }

    /// <summary>
    /// Keeps the returned pick for the hand that asked and shows it.
    /// </summary>
    private void OnSelectCallback(EventMessage e, Action<int> pickLeft, Action<int> pickRight)
    {
        (isPickLeft ? pickLeft : pickRight)(e.GetExtra<int>("SelectIndex"));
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
