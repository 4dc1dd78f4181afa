using UnityEngine.UI;
using SeldaDex.Views;

/// <summary>
/// Asks the player to confirm something. It shows the input "ConfirmMessage" and answers its
/// requester with "ConfirmResult" (true for Confirm, false for Cancel) and "ConfirmContent", the
/// tag it was opened with, e.g. "ConfirmGameExit".
/// </summary>
public class ConfirmWindow : ViewWindow
{
    private Text messageText;
    private Button confirmButton;
    private Button cancelButton;

    private string message;
    private string content;

    /// <summary>
    /// Finds the message and the two buttons.
    /// </summary>
    protected override void LoadViews()
    {
        base.LoadViews();

        messageText = FindComponent<Text>("WindowContent/Message");
        confirmButton = FindComponent<Button>("WindowContent/ButtonArea/ConfirmButton");
        cancelButton = FindComponent<Button>("WindowContent/ButtonArea/CancelButton");

        confirmButton.SetupButtonListener(OnConfirmButtonClick);
        cancelButton.SetupButtonListener(OnCancelButtonClick);
    }

    /// <summary>
    /// Reads the message and the content tag the requester passed in.
    /// </summary>
    protected override void BeforeWindowShow()
    {
        base.BeforeWindowShow();

        message = ExcludeCallbackData<string>("ConfirmMessage");
        content = ExcludeCallbackData<string>("ConfirmContent");
    }

    /// <summary>
    /// Shows the message.
    /// </summary>
    public override void UpdateViews()
    {
        base.UpdateViews();

        messageText.text = message;
    }

    /// <summary>
    /// With a gamepad, Cancel takes focus, so a stray press does not confirm.
    /// </summary>
    protected override void OnBeforeShow()
    {
        base.OnBeforeShow();

        if (GameSystem.IsCurrentGamePad())
        {
            cancelButton.Select();
        }
    }

    private void OnConfirmButtonClick()
    {
        Answer(true);
    }

    private void OnCancelButtonClick()
    {
        Answer(false);
    }

    private void Answer(bool result)
    {
        IncludeCallbackData("ConfirmResult", result);
        IncludeCallbackData("ConfirmContent", content);
        DismissWindow();
    }
}
