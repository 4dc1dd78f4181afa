/*
 * Pauses the game and flags it as over before the game-over window shows, calls
 * GameSystem.GameOver once the window is fully shown, and offers restart and exit buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using SeldaDex.Views;
using SeldaDex.Services.Events;

/// <summary>
/// 游戏结束窗口
/// </summary>
public class GameOverWindow : ViewWindow
{
    /// <summary>
    /// 窗口标识符
    /// </summary>
    public const string WINDOW_IDENTIFIER = "GameOverWindow";

    UnityEngine.UI.Selectable windowContentSelect;

    Button restartButton;
    Button exitButton;

    /// <summary>
    /// 加载视图
    /// </summary>
    protected override void LoadViews()
    {
        base.LoadViews();

        windowContentSelect = FindComponent<Selectable>("WindowContent");

        restartButton = FindComponent<Button>("WindowContent/ButtonArea/RestartButton");
        exitButton = FindComponent<Button>("WindowContent/ButtonArea/ExitButton");

        restartButton.SetupButtonListener(OnRestartButtonClick);
        exitButton.SetupButtonListener(OnExitButtonClick);
    }

    /// <summary>
    /// 显示窗口前操作
    /// </summary>
    protected override void BeforeWindowShow()
    {
        GameSystem.PauseGame();

        GameSystem.Instance.isGameOver = true;
    }

    /// <summary>
    /// 显示前操作
    /// </summary>
    protected override void OnBeforeShow()
    {
        base.OnBeforeShow();

        // On a gamepad, the restart button takes focus so directional input can move between the
        // buttons. Otherwise focus goes to the content Selectable, so neither button starts
        // highlighted.
        if (GameSystem.IsCurrentGamePad())
        {
            restartButton.Select();
        }
        else
        {
            windowContentSelect.Select();
        }
    }

    /// <summary>
    /// 显示后操作
    /// </summary>
    protected override void OnAfterShow()
    {
        base.OnAfterShow();

        GameSystem.GameOver();
    }

    /// <summary>
    /// 重新开始按钮单击
    /// </summary>
    void OnRestartButtonClick()
    {
        GameSystem.Instance.isGameExecute = true;
        // Time.timeScale is global in Unity and persists across scene loads, so it is set back to
        // 1, together with isGameExecute, before the restart.
        Time.timeScale = 1f;

        GameSystem.RestartGame();
    }

    /// <summary>
    /// 退出按钮单击
    /// </summary>
    void OnExitButtonClick()
    {
        // Same reset as for restart, applied before exiting.
        GameSystem.Instance.isGameExecute = true;
        Time.timeScale = 1f;

        GameSystem.ExitGame();
    }
}
