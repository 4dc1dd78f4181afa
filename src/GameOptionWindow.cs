/*
 * Builds the options window: the input-type dropdown and the music and effect volume checkbox
 * groups. PreLoad builds the list of offered input names before PostLoad fills the dropdown from
 * it, and LoadViews wires each control to a handler. Each handler pushes its change to GameSystem,
 * and the volume handlers also apply it to AudioManager at once. UpdateGameConfiguration is called
 * only on confirm, or when PostLoad has to replace a saved input type that is not offered.
 */
using SeldaDex.Views;
using SeldaDex.Widgets;
using System.Collections.Generic;
using SeldaDex.Utils;
using UnityEngine.UI;
using SeldaDex.AudioManagement;

public class GameOptionWindow : ViewWindow
{
    public const string WINDOW_IDENTIFIER = "GameOptionWindow";

    private Selectable windowContentSelect;

    private Button confirmButton;

    private Dropdown inputDropdown;

    private CheckGroup musicVolumeGroup;

    private CheckGroup effectVolumeGroup;

    /// <summary>
    /// Display names of the input types offered here. A dropdown index is a position in this list,
    /// not in GlobalConfigs.GameInputTypeNameList, so every conversion goes through the name.
    /// </summary>
    private List<string> platformInputList;

    protected override void PreLoad()
    {
        base.PreLoad();
        platformInputList = new List<string>();
        // Only one input type is offered: touch.
        platformInputList.Add(GlobalConfigs.GameInputTypeNameList[InputManager.BaseInput.InputTouch]);
    }

    protected override void LoadViews()
    {
        base.LoadViews();
        // The paths are relative to this window's hierarchy, and each control must exist under
        // them for the listeners below to be attached.
        windowContentSelect = this.FindComponent<Selectable>("WindowContent");
        confirmButton = this.FindComponent<Button>("WindowContent/ConfirmButton");
        inputDropdown = this.FindComponent<Dropdown>("WindowContent/InputBox/Dropdown");
        musicVolumeGroup = this.FindComponent<CheckGroup>("WindowContent/MusicBox/VolumeGroup");
        effectVolumeGroup = this.FindComponent<CheckGroup>("WindowContent/EffectBox/VolumeGroup");
        inputDropdown.onValueChanged.AddListener(OnInputChange);
        musicVolumeGroup.OnGroupChange += OnMusicVolumeChange;
        effectVolumeGroup.OnGroupChange += OnEffectVolumeChange;
        confirmButton.SetupButtonListener(OnConfirmButtonClick);
    }

    protected override void PostLoad()
    {
        base.PostLoad();
        // Any options set up in the prefab are dropped, so the dropdown shows exactly the entries
        // of platformInputList in the same order.
        inputDropdown.options.Clear();
        for (int i = 0; i < platformInputList.Count; i++)
        {
            Dropdown.OptionData item = new Dropdown.OptionData(platformInputList[i]);
            inputDropdown.options.Add(item);
        }

        string inputTypeName = GlobalConfigs.GameInputTypeNameList[GameSystem.Instance.gameConfigs.inputType];
        // The saved input type is matched by name. IndexOf returns -1 when the saved type is not
        // offered here.
        int dropdownIndex = platformInputList.IndexOf(inputTypeName);
        if (dropdownIndex < 0)
        {
            // Falls back to the first offered entry and saves that choice right away, so the
            // stored configuration agrees with what the dropdown shows.
            inputTypeName = platformInputList[0];
            dropdownIndex = 0;
            int inputType = GlobalConfigs.GameInputTypeNameList.IndexOf(inputTypeName);
            GameSystem.Instance.ChangeInputType(inputType);
            GameSystem.Instance.UpdateGameConfiguration();
        }

        inputDropdown.value = dropdownIndex;
        // The caption is set by hand so the displayed text matches the index chosen above.
        inputDropdown.captionText.text = platformInputList[dropdownIndex];

        musicVolumeGroup.SetToggleSelected(GameSystem.Instance.gameConfigs.musicVolume, true);
        effectVolumeGroup.SetToggleSelected(GameSystem.Instance.gameConfigs.effectVolume, true);
    }

    protected override void OnBeforeShow()
    {
        base.OnBeforeShow();
        UpdateNavigation();
    }

    private void UpdateNavigation()
    {
        // With a gamepad, automatic navigation lets the stick move between the dropdown and the
        // confirm button, starting on the dropdown. Otherwise navigation is turned off and the
        // plain content area takes the selection, so no control shows as highlighted.
        Navigation navigation = default(Navigation);
        if (GameSystem.IsCurrentGamePad())
        {
            navigation.mode = Navigation.Mode.Automatic;

            inputDropdown.navigation = navigation;
            confirmButton.navigation = navigation;
            inputDropdown.Select();
        }
        else
        {
            navigation.mode = Navigation.Mode.None;
            inputDropdown.navigation = navigation;
            confirmButton.navigation = navigation;

            windowContentSelect.Select();
        }
    }

    private void OnInputChange(int index)
    {
        // Converts the dropdown position to a name, then to its index in the global list, which is
        // the value GameSystem expects.
        string inputTypeName = platformInputList[index];
        int inputType = GlobalConfigs.GameInputTypeNameList.IndexOf(inputTypeName);
        GameSystem.Instance.ChangeInputType(inputType);
        // The new input type can switch between gamepad and non-gamepad, so navigation and
        // selection are rebuilt at once.
        UpdateNavigation();
    }

    private void OnMusicVolumeChange(int index)
    {
        GameSystem.Instance.ChangeMusicVolume(index);
        // Each step in the group adds 0.25 of linear volume, so index 2 gives 0.5 and index 4
        // gives full volume. The value is converted to decibels before the mixer is set.
        float linearVolume = index * 0.25f;
        float volume = AudioUtils.LinearToDecibel(linearVolume);
        AudioManager.Instance.SetupMusicVolume(volume);
    }

    private void OnEffectVolumeChange(int index)
    {
        GameSystem.Instance.ChangeEffectVolume(index);
        float linearVolume = index * 0.25f;
        float volume = AudioUtils.LinearToDecibel(linearVolume);
        AudioManager.Instance.SetupEffectVolume(volume);
    }

    private void OnConfirmButtonClick()
    {
        // Saves every change made while the window was open, then closes it.
        GameSystem.Instance.UpdateGameConfiguration();
        DismissWindow();
    }

}
