/*
 * Drives the menu, menu background, options, intro theater and loadout windows through whole
 * flows. Each test starts a fresh world with StartWorld, builds an inactive hierarchy under the
 * paths the components look up, activates it and advances time with EngineLoop. It then checks
 * scene-load extras, the selected object, audio channels, saved settings and broadcasts. Scene
 * switches land only after a delay, so asserts are split before and after it. Each test ends with
 * AssertNoExceptions, because exceptions inside engine messages only reach the log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using SeldaDex.Services.Broadcast;
using SeldaDex.StreamAssetsManagement;
using SeldaDex.Widgets;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static StageWorld;

/// <summary>
/// Main menu, menu background, options, intro theater and loadout windows, played the
/// way the engine would: the scene objects are built with the names the code looks up and frames
/// are stepped.
/// </summary>
public class MenuTheaterTests
{
    /// <summary>
    /// The order is the gamepad stepping order: down goes Start, Guide, Setup, Quit and wraps back
    /// to Start.
    /// </summary>
    private static readonly string[] MenuButtons = { "StartGameButton", "StartGuideButton", "SetupGameButton", "QuitGameButton" };

    // A fresh world as the start-up scene leaves it: streaming assets and the game system (settings
    // in a new folder), plus an event system.
    private static void StartWorld(int inputType)
    {
        EngineLoop.Reset();
        // A new GUID folder for each call gives each world empty settings.
        // Application.persistentDataPath then points inside it, which is where the options test
        // reads GameSettings.json.
        string folder = Path.Combine(Path.GetTempPath(), "MenuTheaterTests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
        BetterStreamingAssets.Initialize();
        GameSystem.Instance.Initialize();
        // Set after Initialize so it replaces the input type Initialize set up.
        GameSystem.Instance.gameConfigs.inputType = inputType;
        // The EventSystem supplies EventSystem.current, which Selected and gamepad focus use.
        new GameObject("EventSystem").AddComponent<EventSystem>();
    }

    // The menu scene (inactive): MenuController with masks, camera at (9, 9, -10) and a background of
    // showcases with the points (0, 0), (3, 0), (3, 4); MenuView with its four buttons.
    private static GameObject BuildMenu(int showcases)
    {
        GameObject root = new GameObject("MenuRoot");
        root.SetActive(false);
        MenuController controller = root.AddComponent<MenuController>();
        controller.sceneMask = Child<Image>(root.transform, "SceneMask");
        controller.mapMask = Child<Image>(root.transform, "MapMask");
        controller.menuCamera = Child<Camera>(root.transform, "MenuCamera");
        // (9, 9) matches no showcase point, so with no showcases an unmoved camera is visible as
        // this exact position.
        controller.menuCamera.transform.position = new Vector3(9f, 9f, -10f);
        controller.menuBackground = Child<Transform>(root.transform, "Background");
        // Every showcase starts inactive; the legs P0 to P1, P1 to P2 and P2 back to P0 are 3, 4
        // and 5 units long, matching the 3, 4 and 5 s at one unit per second.
        for (int i = 0; i < showcases; i++)
        {
            Transform map = Child<StageMapShowCase>(controller.menuBackground, "Map" + i).transform;
            map.gameObject.SetActive(false);
            Child<Transform>(map, "P0").position = new Vector3(0f, 0f, 0f);
            Child<Transform>(map, "P1").position = new Vector3(3f, 0f, 0f);
            Child<Transform>(map, "P2").position = new Vector3(3f, 4f, 0f);
        }
        Transform view = Child<Selectable>(root.transform, "MenuView").transform;
        foreach (string button in MenuButtons)
        {
            Child<Button>(view, "ButtonArea/" + button);
        }
        // MenuView is added after its four buttons exist, so they are there when it sets up on
        // activation.
        view.gameObject.AddComponent<MenuView>();
        return root;
    }

    private static GameObject Selected()
    {
        return EventSystem.current.currentSelectedGameObject;
    }

    private static AudioSource Channel(string group)
    {
        // Finds the audio source of one group, by name under the AudioManager object.
        return GameObject.Find("AudioManager").transform.Find(group).GetComponent<AudioSource>();
    }

    // Exceptions thrown inside engine messages are logged by the stand-in, not thrown.
    private static void AssertNoExceptions()
    {
        Assert.DoesNotContain(Debug.Logs, line => line.StartsWith("Exception:"));
    }

    private static object Extra(string key)
    {
        // Reads the extras handed to the next scene load.
        return GameSystem.Instance.GetSceneLoadExtra(key);
    }

    [Fact]
    public void MenuButtonsSwitchScenesQuitGuardRepeatsAndStepWithTheGamepad()
    {
        // Touch input, so no button takes focus and clicks alone drive the menu.
        StartWorld(InputManager.BaseInput.InputTouch);
        GameObject menu = BuildMenu(0);
        menu.SetActive(true);
        // Clicks count only 3 s after the menu loads; a second click within 3 s is ignored.
        EngineLoop.Run(3.1f);
        // Start after a game begins from a new game's data, as the guide's start does.
        DynamicDataService data = GameSystem.Instance.dynamicData;
        // Health, essence and damage upgrade are changed first, so the reset to a new game's
        // values can be seen after Start.
        data.PlayerDamageHealth(10f);
        data.ChangePlayerMagicEssence(3);
        data.UpgradeDamage();
        Click(menu.transform, "MenuView/ButtonArea/StartGameButton");
        // This Guide click falls within 3 s of the Start click, so it is ignored and the extras
        // stay those of Start.
        Click(menu.transform, "MenuView/ButtonArea/StartGuideButton");
        Assert.Equal(1f, data.GetPlayerHealthPercentage());
        Assert.Equal(0, data.GetPlayerMagicEssenceCount());
        Assert.Equal(0, data.GetDamageUpgrade());
        // The scene changes between 0.5 s and 1.1 s after the click.
        EngineLoop.Run(0.5f);
        Assert.Equal("TheaterScene", Extra("ForwardScene"));
        Assert.Null(Extra("LoadStageMapIntroID"));
        Assert.NotEqual("LoadingScene", SceneManager.GetActiveScene().name);
        EngineLoop.Run(0.6f);
        Assert.Equal("LoadingScene", SceneManager.GetActiveScene().name);

        // A second menu in the same world, past its own 3 s guard, where Guide alone is clicked.
        menu = BuildMenu(0);
        menu.SetActive(true);
        EngineLoop.Run(3.1f);
        GameSystem.Instance.dynamicData.ChangePlayerMagicEssence(5);
        Click(menu.transform, "MenuView/ButtonArea/StartGuideButton");
        Assert.Equal(0, GameSystem.Instance.dynamicData.GetPlayerMagicEssenceCount());
        Assert.Equal("StageScene", Extra("ForwardScene"));
        // Guide forwards to StageScene with the persisted guide stage as the intro to load.
        Assert.Equal(GameSystem.Instance.persistData.GetGuideStage(), Extra("LoadStageMapIntroID"));

        StartWorld(InputManager.BaseInput.InputTouch);
        menu = BuildMenu(0);
        menu.SetActive(true);
        EngineLoop.Run(3.1f);
        Click(menu.transform, "MenuView/ButtonArea/QuitGameButton");
        EngineLoop.Run(0.5f);
        Assert.False(Application.isQuitRequested);
        EngineLoop.Run(0.6f);
        // The quit request, like the scene switch, waits between 0.5 s and 1.1 s after the click.
        Assert.True(Application.isQuitRequested);

        // Gamepad: a held direction steps once every 0.25 s and wraps at both ends.
        StartWorld(InputManager.BaseInput.InputJoystick);
        menu = BuildMenu(0);
        menu.SetActive(true);
        EngineLoop.Run(0.1f);
        // With the gamepad, the first button has focus within 0.1 s.
        Assert.Equal("StartGameButton", Selected().name);
        Input.SetAxis("Vertical", -1f);
        // The first step happens on the frame the axis is pushed; the next comes 0.25 s later, so
        // at 0.2 s focus is still on Guide.
        EngineLoop.Step();
        Assert.Equal("StartGuideButton", Selected().name);
        EngineLoop.Run(0.2f);
        Assert.Equal("StartGuideButton", Selected().name);
        EngineLoop.Run(0.1f);
        Assert.Equal("SetupGameButton", Selected().name);
        // Within these 0.5 s two more steps go to Quit and then wrap to Start.
        EngineLoop.Run(0.5f);
        Assert.Equal("StartGameButton", Selected().name);
        Input.SetAxis("Vertical", 1f);
        // Pushing up, one step wraps from Start round to Quit.
        EngineLoop.Run(0.3f);
        Assert.Equal("QuitGameButton", Selected().name);
        AssertNoExceptions();
    }

    [Fact]
    public void MenuBackgroundPansARandomShowcaseAtOneUnitPerSecondThenCoolsDown()
    {
        StartWorld(InputManager.BaseInput.InputTouch);
        GameObject menu = BuildMenu(2);
        menu.SetActive(true);
        Transform camera = menu.transform.Find("MenuCamera");
        Image mapMask = menu.transform.Find("MapMask").GetComponent<Image>();
        Transform background = menu.transform.Find("Background");

        // Opening fade 1 s, cooldown 2 s: the pass snaps to the first point and fades the map in.
        EngineLoop.Run(3.5f);
        // The pass snaps the camera to P0 and keeps its z of -10.
        Assert.Equal(new Vector3(0f, 0f, -10f), camera.position);
        // Exactly one of the two showcases is active, which is the randomly picked one.
        Assert.NotEqual(background.GetChild(0).gameObject.activeSelf, background.GetChild(1).gameObject.activeSelf);
        // The mask is part way through its fade, neither fully opaque nor clear.
        Assert.InRange(mapMask.color.a, 0.4f, 0.99f);
        // Then 3 s to (3, 0), 4 s to (3, 4) and 5 s back to the start.
        EngineLoop.Run(2f);
        // x near 1.5 is halfway along the 3-unit first leg.
        Assert.InRange(camera.position.x, 1.35f, 1.65f);
        Assert.Equal(0.375f, mapMask.color.a, 3);
        EngineLoop.Run(8f);
        Assert.InRange(camera.position.x, 1.35f, 1.65f);
        // (1.5, 2) is the midpoint of the last leg from (3, 4) back to (0, 0).
        Assert.InRange(camera.position.y, 1.8f, 2.2f);
        // Back at the start and faded out; the next pass waits 2 s.
        EngineLoop.Run(4.5f);
        Assert.Equal(new Vector3(0f, 0f, -10f), camera.position);
        // At the end of the pass the mask is fully opaque again.
        Assert.Equal(1f, mapMask.color.a, 3);
        // Start in the cooldown's last second: the pass begins under the closing mask, and its
        // fade dies with the menu scene.
        EngineLoop.Run(0.5f);
        GameSystem.StartGame();
        EngineLoop.Run(0.7f);
        Assert.True(mapMask.color.a < 0.99f);
        EngineLoop.Run(1f);
        Assert.Equal("LoadingScene", SceneManager.GetActiveScene().name);
        // A coroutine started on an inactive object logs this message, so its absence shows no
        // fade was started after the menu went away.
        Assert.DoesNotContain(Debug.Logs, line => line.Contains("Coroutine couldn't be started"));

        StartWorld(InputManager.BaseInput.InputTouch);
        menu = BuildMenu(0);
        menu.SetActive(true);
        EngineLoop.Run(10f);
        // With no showcases, no pass runs: after 10 s the camera is still at its starting position
        // and the mask is still opaque.
        Assert.Equal(new Vector3(9f, 9f, -10f), menu.transform.Find("MenuCamera").position);
        Assert.Equal(1f, menu.transform.Find("MapMask").GetComponent<Image>().color.a);
        AssertNoExceptions();
    }

    [Fact]
    public void OptionsFallBackToTheOfferedInputSetVolumesAndSaveOnConfirm()
    {
        // Keyboard (0) is saved but only touch is offered.
        StartWorld(InputManager.BaseInput.InputKeyboard);
        GameObject menu = BuildMenu(0);
        // The window object is the parent of WindowContent, and every path below is built under
        // it.
        Transform window = Child<Selectable>(menu.transform, "OptionWindow/WindowContent").transform.parent;
        Child<Button>(window, "WindowContent/ConfirmButton");
        Dropdown dropdown = Child<Dropdown>(window, "WindowContent/InputBox/Dropdown");
        // The caption label is wired by hand so that the dropdown can show the chosen entry.
        dropdown.captionText = Child<Text>(dropdown.transform, "Label");
        // Five toggles per group; a toggle's index is the volume grade it stands for.
        Toggle[] music = new Toggle[5];
        Toggle[] effect = new Toggle[5];
        for (int i = 0; i < 5; i++)
        {
            music[i] = Child<Toggle>(window, "WindowContent/MusicBox/VolumeGroup/Toggle" + i);
            effect[i] = Child<Toggle>(window, "WindowContent/EffectBox/VolumeGroup/Toggle" + i);
        }
        Child<CheckGroup>(window, "WindowContent/MusicBox/VolumeGroup");
        Child<CheckGroup>(window, "WindowContent/EffectBox/VolumeGroup");
        // The window component is added last, after all the controls it looks up exist.
        window.gameObject.AddComponent<GameOptionWindow>();
        menu.SetActive(true);

        string settings = Path.Combine(Application.persistentDataPath, "GameSettings.json");
        // The file holds 2, the touch entry, not the keyboard value set in memory.
        Assert.Equal(2, JsonConvert.DeserializeObject<GameConfigs>(File.ReadAllText(settings)).inputType);
        Assert.Equal(GlobalConfigs.GameInputTypeNameList[InputManager.BaseInput.InputTouch], dropdown.options[0].text);
        Assert.Single(dropdown.options);
        Assert.Equal(GlobalConfigs.GameInputTypeNameList[InputManager.BaseInput.InputTouch], dropdown.captionText.text);
        // Music grade 4 is on when the window opens.
        Assert.True(music[4].isOn);

        // With the gamepad the focus shows: the window takes it and the menu gets it back on close.
        GameSystem.Instance.gameConfigs.inputType = InputManager.BaseInput.InputJoystick;
        // Waits out the 3 s click guard.
        EngineLoop.Run(3.1f);
        GameSystem.PlaySFX("Click");
        Click(menu.transform, "MenuView/ButtonArea/SetupGameButton");
        // Opening the options window moves focus to the dropdown.
        Assert.Same(dropdown.gameObject, Selected());
        music[2].isOn = true;
        effect[1].isOn = true;
        // Turning grade 2 on switches grade 4 off, so one toggle per group is on.
        Assert.False(music[4].isOn);
        // The grade that is on cannot be switched off by itself.
        music[2].isOn = false;
        Assert.True(music[2].isOn);
        // Volumes apply at once as grade / 4: 2 / 4 = 0.5 for music and 1 / 4 = 0.25 for effects.
        Assert.Equal(0.5f, Channel("GameBGM").volume, 3);
        Assert.Equal(0.25f, Channel("GameSFX").volume, 3);

        Click(menu.transform, "OptionWindow/WindowContent/ConfirmButton");
        EngineLoop.Run(0.3f);
        GameConfigs saved = JsonConvert.DeserializeObject<GameConfigs>(File.ReadAllText(settings));
        // Confirm saves the grades 2 and 1, not the volumes.
        Assert.Equal(2, saved.musicVolume);
        Assert.Equal(1, saved.effectVolume);
        Assert.False(window.GetComponent<GameOptionWindow>().isVisible);
        // Closing hands focus back to the menu's first button.
        Assert.Equal("StartGameButton", Selected().name);
        AssertNoExceptions();
    }

    // The loadout windows (inactive): PlayerInitWindow with its pick and confirm buttons, and the
    // weapon and element lists over the ArrowSelectItem row prefab.
    private static GameObject BuildLoadout()
    {
        GameObject row = new GameObject("ArrowSelectItem");
        row.SetActive(false);
        row.AddComponent<RectTransform>();
        row.AddComponent<Button>();
        row.AddComponent<LayoutElement>().preferredHeight = 50f;
        Child<Text>(row.transform, "Title");
        Child<Transform>(row.transform, "Arrow");
        // The row prefab is registered under the same path the list adapter loads from.
        AssetTable.Put(ArrowSelectListAdapter.ITEM_PREFAB_PATH, row);

        GameObject root = new GameObject("WindowRoot");
        root.SetActive(false);
        Transform init = Child<Transform>(root.transform, "PlayerInit");
        foreach (string button in new[] { "LeftWeaponButton", "LeftElementButton", "RightWeaponButton", "RightElementButton", "ConfirmButton" })
        {
            // Each of the five buttons gets a Text label; the pick buttons' labels show the
            // current weapon.
            Child<Button>(init, "ContentArea/" + button);
            Child<Text>(init, "ContentArea/" + button + "/Text");
        }
        init.gameObject.AddComponent<PlayerInitWindow>();
        foreach (string list in new[] { "WeaponSelect/ContentArea/WeaponList", "ElementSelect/ContentArea/ElementList" })
        {
            ScrollRect scroll = Child<ScrollRect>(root.transform, list);
            scroll.viewport = Child<RectTransform>(scroll.transform, "Viewport");
            // A 1000-high viewport holds 20 rows of 50, so every weapon and element row is drawn
            // and Rows sees them all.
            scroll.viewport.sizeDelta = new Vector2(300f, 1000f);
            scroll.content = Child<RectTransform>(scroll.viewport, "Content");
            scroll.gameObject.AddComponent<ComplexVerticalListView>();
        }
        // The select windows are added after their lists exist under ContentArea.
        Child<Transform>(root.transform, "WeaponSelect").gameObject.AddComponent<WeaponSelectWindow>();
        Child<Transform>(root.transform, "ElementSelect").gameObject.AddComponent<ElementSelectWindow>();
        return root;
    }

    // The theater scene (inactive): TheaterViewRoot with its mask, TheaterController, the
    // conversation view and the loadout.
    private static GameObject BuildTheater()
    {
        GameObject root = BuildLoadout();
        root.AddComponent<TheaterController>();
        Transform view = Child<Transform>(root.transform, "TheaterView");
        view.gameObject.AddComponent<TheaterViewRoot>().sceneMask = Child<Image>(view, "Mask");
        // parent.parent climbs from the Actor text up to the Conversation object, which the other
        // conversation parts are built under.
        Transform conversation = Child<Text>(root.transform, "Conversation/DialogueBox/Actor").transform.parent.parent;
        Child<Text>(conversation, "DialogueBox/Dialogue");
        Child<Button>(conversation, "ButtonArea/ContinueButton");
        Child<Button>(conversation, "ButtonArea/SkipButton");
        conversation.gameObject.AddComponent<ConversationView>();
        return root;
    }

    [Fact]
    public void TheaterPlaysTheIntroNodesAndHandlesEnterExitAndInit()
    {
        StartWorld(InputManager.BaseInput.InputTouch);
        // Collects ConversationOperate broadcasts as they are sent, so their order can be checked.
        List<BroadcastInformation> conversations = Listen("ConversationOperate");
        GameObject theater = BuildTheater();
        theater.SetActive(true);
        Image mask = theater.transform.Find("TheaterView/Mask").GetComponent<Image>();
        EngineLoop.Run(0.1f);
        // Shortly after start the mask is on and the theater music plays.
        Assert.True(mask.gameObject.activeSelf);
        Assert.Equal("TheaterMusic", Channel("GameBGM").clip.name);
        Assert.True(Channel("GameBGM").isPlaying);
        Assert.Single(conversations);
        // A single ConversationStart naming the Intro plot is sent.
        Assert.Equal("ConversationStart", conversations[0].BroadcastContent);
        Assert.Equal("Intro", conversations[0].GetStringExtra("PlotIdentifier"));
        EngineLoop.Run(1f);
        // The mask is gone within a further second.
        Assert.False(mask.gameObject.activeSelf);

        // The view shows each node. Continue goes on to the first connection; Skip from node 1
        // follows first connections to decision node 2; Continue on the last node opens the loadout.
        Assert.Equal("旁白", theater.transform.Find("Conversation/DialogueBox/Actor").GetComponent<Text>().text);
        Click(theater.transform, "Conversation/ButtonArea/ContinueButton");
        EngineLoop.Step();
        Click(theater.transform, "Conversation/ButtonArea/SkipButton");
        EngineLoop.Step();
        Click(theater.transform, "Conversation/ButtonArea/ContinueButton");
        EngineLoop.Step();
        // One broadcast per shown node, in order: 0 at start, 1 after Continue, 2 after Skip, and
        // 3 after the last Continue.
        Assert.Equal(new[] { 0, 1, 2, 3 }, conversations.ConvertAll(m => m.GetIntegerExtra("NodeIdentifier")));
        // The dialogue box shows node 3's text from the persisted intro story.
        Assert.Equal(GameSystem.Instance.persistData.introStory.scenarioLines["Intro"].plotNodes[3].nodeDialogue,
            theater.transform.Find("Conversation/DialogueBox/Dialogue").GetComponent<Text>().text);
        Click(theater.transform, "Conversation/ButtonArea/ContinueButton");
        // Continue on the last node opens the PlayerInit window.
        Assert.True(theater.transform.Find("PlayerInit").GetComponent<PlayerInitWindow>().isVisible);

        Click(theater.transform, "PlayerInit/ContentArea/ConfirmButton");
        Assert.Equal("StageScene", Extra("ForwardScene"));
        // Confirm forwards to StageScene with the current persisted stage.
        Assert.Equal(GameSystem.Instance.persistData.GetCurrentStage(), Extra("LoadStageMapIntroID"));
        EngineLoop.Run(1.1f);
        Assert.Equal("LoadingScene", SceneManager.GetActiveScene().name);
        // After the switch to LoadingScene, the theater music has stopped.
        Assert.False(Channel("GameBGM").isPlaying);

        theater = BuildTheater();
        theater.SetActive(true);
        EngineLoop.Run(0.1f);
        // A GameExit broadcast to a running theater forwards to MenuScene and removes the theater
        // view.
        Send("GameSystemOperate", "GameExit");
        EngineLoop.Run(1.1f);
        Assert.Equal("MenuScene", Extra("ForwardScene"));
        Assert.Null(GameObject.Find("TheaterView"));
        AssertNoExceptions();
    }

    private static Transform[] Rows(GameObject root, string list)
    {
        Transform slider = root.transform.Find(list + "/Viewport/Content/SliderRootObject");
        // Copies the drawn rows of a list in display order.
        Transform[] rows = new Transform[slider.childCount];
        for (int i = 0; i < rows.Length; i++)
        {
            rows[i] = slider.GetChild(i);
        }
        return rows;
    }

    [Fact]
    public void LoadoutPicksWeaponsAndElementsThroughTheSelectWindowsAndEntersTheGame()
    {
        StartWorld(InputManager.BaseInput.InputTouch);
        // Collects GameSystemOperate broadcasts to catch GameEnter.
        List<BroadcastInformation> system = Listen("GameSystemOperate");
        DynamicDataService data = GameSystem.Instance.dynamicData;
        // Preset loadout: left weapon 0, right weapon 3, left element 1, right element 3; each
        // list leaves out the other hand's pick.
        data.SetupPlayerLeftWeapon(0);
        data.SetupPlayerRightWeapon(3);
        data.ChangeLeftElement(1);
        data.ChangeRightElement(3);
        GameObject root = BuildLoadout();
        root.SetActive(true);
        EngineLoop.Step();
        // Opening the window fills the button labels at once, before any frame step.
        WindowUtils.RequestPlayerInitWindow("TheaterViewRoot");
        Assert.Equal(WeaponConfig.weaponNameList[3], root.transform.Find("PlayerInit/ContentArea/RightWeaponButton/Text").GetComponent<Text>().text);

        // The left weapon list leaves out the right hand's weapon 3 and marks weapon 0; row 3 is weapon 4.
        Click(root.transform, "PlayerInit/ContentArea/LeftWeaponButton");
        Transform[] weapons = Rows(root, "WeaponSelect/ContentArea/WeaponList");
        // One weapon is left out of the list.
        Assert.Equal(11, weapons.Length);
        // Weapon 3 is skipped, so row 3 holds weapon 4.
        Assert.Equal(WeaponConfig.weaponNameList[4], weapons[3].Find("Title").GetComponent<Text>().text);
        Assert.True(weapons[0].Find("Arrow").gameObject.activeSelf);
        weapons[3].GetComponent<Button>().onClick.Invoke();
        // 0.3 s lets the select window hide and send its answer.
        EngineLoop.Run(0.3f);
        Assert.Equal(4, data.GetPlayerLeftWeaponType());
        Assert.Equal(WeaponConfig.weaponNameList[4], root.transform.Find("PlayerInit/ContentArea/LeftWeaponButton/Text").GetComponent<Text>().text);

        // The right element list leaves out the left hand's element 1 and marks element 3 (row 2);
        // row 1 is element 2.
        Click(root.transform, "PlayerInit/ContentArea/RightElementButton");
        Transform[] elements = Rows(root, "ElementSelect/ContentArea/ElementList");
        // One element is left out of the list.
        Assert.Equal(5, elements.Length);
        Assert.True(elements[2].Find("Arrow").gameObject.activeSelf);
        // Row 1 is element 2, because element 1 is skipped.
        elements[1].GetComponent<Button>().onClick.Invoke();
        EngineLoop.Run(0.3f);
        Assert.Equal(2, data.GetPlayerRightElement());
        // The left hand's element is unchanged by the right-hand pick.
        Assert.Equal(1, data.GetPlayerLeftElement());

        Click(root.transform, "PlayerInit/ContentArea/ConfirmButton");
        // Confirm broadcasts GameEnter.
        Assert.Contains(system, m => m.BroadcastContent == "GameEnter");
        AssertNoExceptions();
    }
}
