using System.Collections.Generic;
using SeldaDex.Views;

/// <summary>
/// Opens the game's windows for a requester, which gets the window's answer when it closes.
/// </summary>
public static class WindowUtils
{
    /// <summary>
    /// Opens the stage-clear window.
    /// </summary>
    public static void RequestStageClearWindow(string requesterTag)
    {
        WindowService.Instance.RequestWindow("StageClearWindow", requesterTag, new Dictionary<string, object>());
    }

    /// <summary>
    /// Opens the game-over window.
    /// </summary>
    public static void RequestGameOverWindow(string requesterTag)
    {
        WindowService.Instance.RequestWindow("GameOverWindow", requesterTag, new Dictionary<string, object>());
    }

    /// <summary>
    /// Opens the pause window.
    /// </summary>
    public static void RequestGamePauseWindow(string requesterTag)
    {
        WindowService.Instance.RequestWindow("GamePauseWindow", requesterTag, new Dictionary<string, object>());
    }

    /// <summary>
    /// Opens the options window from the main menu.
    /// </summary>
    public static void RequestMenuGameOptionWindow(string requesterTag)
    {
        WindowService.Instance.RequestWindow("GameOptionWindow", requesterTag, new Dictionary<string, object>());
    }

    /// <summary>
    /// Opens the loadout window where the player picks weapons and elements.
    /// </summary>
    public static void RequestPlayerInitWindow(string requesterTag)
    {
        WindowService.Instance.RequestWindow("PlayerInitWindow", requesterTag, new Dictionary<string, object>());
    }

    /// <summary>
    /// Asks the player to confirm a message; the answer comes back with the content tag.
    /// </summary>
    public static void RequestConfirmWindow(string requesterTag, string message, string contentTag)
    {
        var data = new Dictionary<string, object>
        {
            { "ConfirmMessage", message },
            { "ConfirmContent", contentTag },
        };
        WindowService.Instance.RequestWindow("ConfirmWindow", requesterTag, data);
    }
}
