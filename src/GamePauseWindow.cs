/*
 * Pauses the game while the pause window is shown and resumes it once the window has finished
 * hiding. Exiting goes through a confirmation window. The exit button requests it, and the answer
 * comes back as an event that HandleEvent passes to the callback processor. Only a confirmed
 * ConfirmGameExit answer exits the game.
 */
using UnityEngine;
using UnityEngine.UI;
using SeldaDex.Views;
using SeldaDex.Services.Events;

/// <summary>
/// 游戏暂停窗口
/// </summary>
public class GamePauseWindow : ViewWindow
{
    /// <summary>
    /// 窗口标识符
    /// </summary>
    public const string WINDOW_IDENTIFIER = "GamePauseWindow";

    UnityEngine.UI.Selectable windowContentSelect;

    Button resumeButton;
    Button exitButton;

    /// <summary>
    /// Sends events from the named windows to the callbacks registered in PostLoad.
    /// </summary>
    WindowCallbackProcessor callbackProcessor;

    /// <summary>
    /// 装载成员
    /// </summary>
    protected override void LoadMembers()
    {
        base.LoadMembers();

        callbackProcessor = new WindowCallbackProcessor();
    }

    /// <summary>
    /// 加载视图
    /// </summary>
    protected override void LoadViews()
    {
        base.LoadViews();

        windowContentSelect = FindComponent<Selectable>("WindowContent");

        resumeButton = FindComponent<Button>("WindowContent/ButtonArea/ResumeButton");
        exitButton = FindComponent<Button>("WindowContent/ButtonArea/ExitButton");

        resumeButton.SetupButtonListener(OnResumeButtonClick);
        exitButton.SetupButtonListener(OnExitButtonClick);
    }

    /// <summary>
    /// 装载后操作
    /// </summary>
    protected override void PostLoad()
    {
        base.PostLoad();

        callbackProcessor.RegisterWindowCallback("ConfirmWindow", OnConfirmWindowCallback);
    }

    /// <summary>
    /// 处理事件
    /// </summary>
    protected override void HandleEvent(EventMessage e)
    {
        base.HandleEvent(e);

        // Without this forwarding, the confirmation answer would never reach
        // OnConfirmWindowCallback.
        callbackProcessor.ProcessEvent(e);
    }

    /// <summary>
    /// 显示窗口前操作
    /// </summary>
    protected override void BeforeWindowShow()
    {
        GameSystem.PauseGame();
    }

    /// <summary>
    /// 显示前操作
    /// </summary>
    protected override void OnBeforeShow()
    {
        base.OnBeforeShow();

        if (GameSystem.IsCurrentGamePad())
        {
            resumeButton.Select();
        }
        else
        {
            windowContentSelect.Select();
        }
    }

    /// <summary>
    /// 隐藏后操作
    /// </summary>
    protected override void OnAfterHide()
    {
        base.OnAfterHide();
		
        // Resuming after the hide completes covers every way the window can be dismissed, not only
        // the resume button.
        GameSystem.ResumeGame();
    }

    /// <summary>
    /// 确认窗口回调
    /// </summary>
    void OnConfirmWindowCallback(EventMessage e)
    {
        // On a gamepad, focus returns to the exit button, because it was inside the confirmation
        // window.
        if (GameSystem.IsCurrentGamePad())
        {
            exitButton.Select();
        }

        bool result = e.GetExtra<bool>("ConfirmResult");
        string content = e.GetExtra<string>("ConfirmContent");

        if (result)
        {
            // The content string identifies which request this answer belongs to; a declined or
            // unrelated answer leaves the pause window open.
            if (content == "ConfirmGameExit")
            {
                //退出游戏
                GameSystem.Instance.isGameExecute = true;
                Time.timeScale = 1f;

                GameSystem.ExitGame();
            }
        }
    }

    /// <summary>
    /// 开始按钮单击
    /// </summary>
    void OnResumeButtonClick()
    {
        // Focus moves off the resume button before the window is dismissed.
        windowContentSelect.Select();
        DismissWindow();
    }

    /// <summary>
    /// 退出按钮单击
    /// </summary>
    void OnExitButtonClick()
    {
        // Passes this window's tag name as the callback target; ConfirmGameExit is the content
        // echoed back in the answer.
        WindowUtils.RequestConfirmWindow(identifier.TagName, "确认退出游戏？", "ConfirmGameExit");
    }
}
