/*
 * Drives the main menu buttons. Each click is limited by a shared three-second timer, and a
 * gamepad can step up and down the buttons. LoadMembers creates the list and timers that LoadViews
 * then fills and wires, so the two must run in that order. Focus is dropped when the options
 * window is requested and restored when a close event for that window arrives.
 */
using SeldaDex.Basics;
using SeldaDex.Defines;
using SeldaDex.Services.Events;
using SeldaDex.Utils;
using SeldaDex.Views;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuView : BaseView
{
    private Selectable menuSelectableArea;

    private Button startGameButton;

    private Button startGuideButton;

    private Button setupGameButton;

    private Button exitGameButton;

    /// <summary>
    /// The add order in LoadViews sets the gamepad order: start, guide, setup, quit.
    /// </summary>
    private List<Button> menuButtonList;

    /// <summary>
    /// While false, the gamepad stick is ignored. This keeps input from moving the menu behind the
    /// options window.
    /// </summary>
    private bool isFocused = true;

    /// <summary>
    /// Shared click guard. It runs three seconds from load and restarts after every accepted click,
    /// so clicks inside that window are ignored.
    /// </summary>
    private CommonTimer buttonTimer;

    /// <summary>
    /// Limits stick-driven moves to one every 0.25 seconds while the stick is held.
    /// </summary>
    private CommonTimer verticalSwitchTimer;

    private int currentSelectButtonIndex;

    protected override void LoadMembers()
    {
        base.LoadMembers();
        menuButtonList = new List<Button>();
        verticalSwitchTimer = new CommonTimer(0.25f, isActive: false);
        buttonTimer = new CommonTimer(3f);
        currentSelectButtonIndex = 0;
    }

    protected override void LoadViews()
    {
        base.LoadViews();
        menuSelectableArea = GetComponent<Selectable>();
        startGameButton = this.FindComponent<Button>("ButtonArea/StartGameButton");
        startGuideButton = this.FindComponent<Button>("ButtonArea/StartGuideButton");
        setupGameButton = this.FindComponent<Button>("ButtonArea/SetupGameButton");
        exitGameButton = this.FindComponent<Button>("ButtonArea/QuitGameButton");
        menuButtonList.Add(startGameButton);
        menuButtonList.Add(startGuideButton);
        menuButtonList.Add(setupGameButton);
        menuButtonList.Add(exitGameButton);
        startGameButton.SetupButtonListener(OnStartGameClick);
        startGuideButton.SetupButtonListener(OnStartGuideClick);
        setupGameButton.SetupButtonListener(OnSetupGameClick);
        exitGameButton.SetupButtonListener(OnExitGameClick);
    }

    protected override void PostLoad()
    {
        base.PostLoad();
        UpdateInputManager();

        RegisterUpdateFunction(GameExecuteOrder.Default, GamepadInputUpdate);
    }

    protected override void OnLazyLoad()
    { 
        SetupFocus(true);
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        buttonTimer.UpdateTimer(Time.deltaTime);
    }

    protected override void HandleEvent(EventMessage e)
    {
        base.HandleEvent(e);
        // Only the close of the options window restores focus. Other window closes leave the focus
        // as it is.
        if (e.Type == EventType.WindowClose && e.Content == "CallbackWindow" && e.GetExtra<string>("WindowIdentifier") == "GameOptionWindow")
        {
            UpdateInputManager();
            SetupFocus(true);
        }
    }

    private void GamepadInputUpdate()
    {
        if (GameSystem.IsCurrentGamePad() && isFocused)
        {
            verticalSwitchTimer.UpdateTimer(Time.deltaTime);
            if (verticalSwitchTimer.Done)
            {
                int uiArrowY = InputManager.Instance.uiData.uiArrow.y;
                if (uiArrowY != 0)
                {
                    // A positive y arrow moves toward the start of the list. From index 0 with y =
                    // 1 the index is -1, which wraps to the last button.
                    int index = currentSelectButtonIndex - uiArrowY;
                    OnButtonSelectChange(index);

                    verticalSwitchTimer.ResetTimer();
                }
            }
        }
    }

    private void OnButtonSelectChange(int index)
    {
        if (currentSelectButtonIndex != index)
        {
            // Wrapping covers one step past either end. With four buttons, -1 becomes 3 and 4
            // becomes 0.
            if (index < 0)
            {
                index += menuButtonList.Count;
            }
            else if (index >= menuButtonList.Count)
            {
                index -= menuButtonList.Count;
            }
            menuButtonList[index].Select();
            currentSelectButtonIndex = index;
        }
    }

    private void SetupFocus(bool focus)
    {
        isFocused = focus;
        // Selection is only moved with a gamepad. With other input the focus flag changes, but no
        // control is selected.
        if (GameSystem.IsCurrentGamePad())
        {
            if (focus)
            {
                menuButtonList[currentSelectButtonIndex].Select();
            }
            else
            {
                // Selecting the plain area takes the highlight off every menu button.
                menuSelectableArea.Select();
            }
        }
    }

    private void UpdateInputManager()
    {
    }

    private void OnStartGameClick()
    {
        if (buttonTimer.Done)
        {
            // Player data is reset before the game starts, so each new run begins from fresh data.
            GameSystem.Instance.dynamicData.ResetPlayerData();
            GameSystem.StartGame();
            buttonTimer.ResetTimer();
        }
    }

    private void OnStartGuideClick()
    {
        if (buttonTimer.Done)
        {
            GameSystem.Instance.dynamicData.ResetPlayerData();
            GameSystem.StartGuide();
            buttonTimer.ResetTimer();
        }
    }

    private void OnSetupGameClick()
    {
        if (buttonTimer.Done)
        {
            // Focus is dropped before the window opens. HandleEvent restores it when this window
            // closes.
            SetupFocus(false);
            WindowUtils.RequestMenuGameOptionWindow(identifier.TagName);
            buttonTimer.ResetTimer();
        }
    }

    private void OnExitGameClick()
    {
        if (buttonTimer.Done)
        {
            GameSystem.QuitApplication();
            buttonTimer.ResetTimer();
        }
    }

}
