/*
 * StageWorld builds what these tests need in the shape the game code finds by name. It provides a
 * fresh world with its own settings folder, UI objects created along slash paths, confirm windows,
 * and a stage root holding a player. It also has helpers to click buttons and to send and collect
 * broadcasts. Each screen fact starts a world, builds one panel or window, and drives it through
 * data changes, broadcasts, pointer events and input channels. It steps the engine clock to check
 * what the screen shows and which broadcasts go out, and Dispose fails a fact on any logged
 * exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SeldaDex.Basics;
using SeldaDex.InputManagement;
using SeldaDex.Services.Broadcast;
using SeldaDex.StreamAssetsManagement;
using SeldaDex.Views;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Plays the engine's part for the stage screens: builds the objects the stage scene holds, with
/// the names the code looks up, and steps frames.
/// </summary>
internal static class StageWorld
{
    // A fresh world with the stage scene active: the game system with its settings in a new
    // folder, and an event system.
    internal static void Start(int inputType = InputManager.BaseInput.InputTouch)
    {
        // Reset comes first, so each fact starts from the engine's initial state.
        EngineLoop.Reset();
        // Each call gets a new GUID folder under the temp path, so settings one fact writes are
        // not read by another. The N format gives the folder name without hyphens.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "StageScreenTests", Guid.NewGuid().ToString("N")));
        SceneManager.LoadScene("StageScene");
        // One frame is stepped after LoadScene, because Unity finishes a scene load on the next
        // frame. Only then is the stage scene active for the system and the screens built below.
        EngineLoop.Step();
        BetterStreamingAssets.Initialize();
        GameSystem.Instance.Initialize();
        // Set after Initialize, so the input type given here applies to every screen the fact
        // builds afterwards.
        GameSystem.Instance.gameConfigs.inputType = inputType;
        // Pointer events and selection read EventSystem.current, and this object supplies it.
        new GameObject("EventSystem").AddComponent<EventSystem>();
    }

    // The component T on the UI object at the path under parent, creating the objects on the way.
    internal static T Child<T>(Transform parent, string path) where T : Component
    {
        // Each segment is found under the current parent or created as a RectTransform child, so
        // calls with a common prefix share objects. For example, after "A/B/C" and "A/B/D", A and
        // B each exist once.
        foreach (string name in path.Split('/'))
        {
            Transform next = parent.Find(name);
            if (next == null)
            {
                next = new GameObject(name, typeof(RectTransform)).transform;
                next.SetParent(parent);
            }
            parent = next;
        }
        // An existing component of type T is returned as it is, so calling twice on the same path
        // never adds a second one.
        return parent.GetComponent<T>() ?? parent.gameObject.AddComponent<T>();
    }

    internal static void Click(Component view, string path)
    {
        // Invokes the button's listeners directly. This uses no pointer event and does not look at
        // the button's interactable flag.
        view.transform.Find(path).GetComponent<Button>().onClick.Invoke();
    }

    // Every broadcast of the action from now on.
    internal static List<BroadcastInformation> Listen(string action)
    {
        // The list's Add method is the receiver, so the returned list fills as matching broadcasts
        // arrive. Callers may clear it between steps to isolate one action.
        var heard = new List<BroadcastInformation>();
        BroadcastService.Instance.RegisterReceiver(new BroadcastFilter(action), heard.Add);
        return heard;
    }

    internal static void Send(string action, string content)
    {
        BroadcastService.Instance.BroadcastInformation(BroadcastInformation.CreateInformation(action, content));
    }

    // The confirm window with its message and buttons.
    internal static Transform BuildConfirmWindow()
    {
        Transform root = new GameObject("ConfirmWindow", typeof(RectTransform)).transform;
        Child<Text>(root, "WindowContent/Message");
        Child<Button>(root, "WindowContent/ButtonArea/ConfirmButton");
        Child<Button>(root, "WindowContent/ButtonArea/CancelButton");
        // Added after the message and the buttons exist, so the window's parts are in place when
        // the component is added.
        root.gameObject.AddComponent<ConfirmWindow>();
        return root;
    }

    // The stage's character manager and root view, the root holding the scene's player.
    internal static StageCharacterManager BuildStageRoot(GameObject player)
    {
        StageCharacterManager characters = new GameObject("StageCharacterManager").AddComponent<StageCharacterManager>();
        GameObject root = new GameObject("StageViewRoot", typeof(RectTransform));
        // The root is inactive while StageViewRoot is added. In Unity, Awake and OnEnable of a
        // component on an inactive object wait until activation, so stagePlayer is set before they
        // run.
        root.SetActive(false);
        root.AddComponent<StageViewRoot>().stagePlayer = player;
        root.SetActive(true);
        return characters;
    }

    internal static PointerEventData Pointer(float x, float y)
    {
        return new PointerEventData(EventSystem.current) { position = new Vector2(x, y) };
    }
}

/// <summary>
/// The stage's status, damage text, notice, pause, game-over and touch screens.
/// </summary>
public class StageScreenTests : IDisposable
{
    // The engine logs exceptions thrown in messages instead of passing them on.
    public void Dispose()
    {
        // Each fact here calls StageWorld.Start itself, so Dispose only checks the logs.
        Assert.DoesNotContain(Debug.Logs, line => line.StartsWith("Exception:"));
    }

    [Fact]
    public void StatusBarsFollowThePlayerAndMetersStepTheirColour()
    {
        StageWorld.Start();
        Transform panel = new GameObject("PlayerStatusPanel", typeof(RectTransform)).transform;
        StageWorld.Child<Text>(panel, "StatusIcon/Text");
        var fills = new Dictionary<string, Image>();
        foreach (string bar in new[] { "HealthBar", "ManaBar", "PhyShield", "MagShield" })
        {
            fills[bar] = StageWorld.Child<Image>(panel, "BarArea/" + bar + "/Fill");
            StageWorld.Child<UIValueBar>(panel, "BarArea/" + bar);
        }
        DynamicDataService data = GameSystem.Instance.dynamicData;

        // The panel comes after the changes, so only its frame update can show them.
        data.PlayerDamageHealth(21f);
        data.PlayerConsumeMana(25f);
        panel.gameObject.AddComponent<PlayerStatusPanel>();
        EngineLoop.Step();
        // Health is out of 100. Damage of 21 gives 0.79 and the HP_2 sprite, and restoring 1 point
        // gives 0.80 and HP_1, so 0.8 already counts as the top band. Spending 25 of 100 mana
        // gives 0.75.
        Assert.Equal(0.79f, fills["HealthBar"].fillAmount, 3);
        Assert.Equal("bar_HP_2", fills["HealthBar"].sprite.name);
        Assert.Equal(0.75f, fills["ManaBar"].fillAmount, 3);
        data.PlayerRestoreHealth(1f);
        EngineLoop.Step();
        Assert.Equal("bar_HP_1", fills["HealthBar"].sprite.name);

        // Paused, the bars change only through StatusChange.
        GameSystem.PauseGame();
        // Another 46 damage leaves 34 / 100 = 0.34 and the HP_3 sprite. Losing 25 of the 50 physic
        // shield points gives 0.5. No frame is stepped in between.
        data.PlayerDamageHealth(46f);
        data.PlayerReducePhysicShield(25f);
        Assert.Equal("bar_HP_3", fills["HealthBar"].sprite.name);
        Assert.Equal(0.5f, fills["PhyShield"].fillAmount, 3);

        // A sprite meter is built with its two renderers assigned by hand. It takes the value as
        // its width.
        CharacterValueMeterController meter = new GameObject("Meter").AddComponent<CharacterValueMeterController>();
        meter.healthMeter = new GameObject("Health").AddComponent<SpriteRenderer>();
        meter.manaMeter = new GameObject("Mana").AddComponent<SpriteRenderer>();
        // Health 0.8, 0.5 and 0.29 each fall in a different colour band. Mana is set to half the
        // health value, to show the two meters resize separately.
        var colours = new Dictionary<float, string> { { 0.8f, "#009966" }, { 0.5f, "#CCCC33" }, { 0.29f, "#CC0033" } };
        foreach (var pair in colours)
        {
            meter.ChangeHealthMeter(pair.Key);
            meter.ChangeManaMeter(pair.Key / 2f);
            EngineLoop.Run(0.05f);
            Assert.Equal(pair.Key, meter.healthMeter.size.x);
            Assert.Equal(pair.Key / 2f, meter.manaMeter.size.x);
            Assert.Equal(SeldaDex.Utils.ExtraFunctions.CompileColor(pair.Value), meter.healthMeter.color);
        }
    }

    [Fact]
    public void DamageTextsPopOverCharactersInRangeAndReturnToThePool()
    {
        StageWorld.Start();
        // Each prefab is made inactive before its component is added, then put in the asset table
        // under its prefab path. Every launcher and text item the panel shows is a copy of these.
        GameObject launcherPrefab = new GameObject("InfoLauncher", typeof(RectTransform));
        launcherPrefab.SetActive(false);
        launcherPrefab.AddComponent<InfoLauncher>();
        AssetTable.Put("Prefabs/UIComponents/InfoLauncher", launcherPrefab);
        GameObject textPrefab = new GameObject("InfoTextItem", typeof(RectTransform));
        textPrefab.SetActive(false);
        textPrefab.AddComponent<Text>();
        AssetTable.Put("Prefabs/UIComponents/InfoTextItem", textPrefab);
        // The player sits at the origin. Near, at x 5, is within range, and far, at x 20, is not.
        StageCharacterManager characters = StageWorld.BuildStageRoot(new GameObject("Player"));
        GameObject near = new GameObject("Near");
        near.transform.position = new Vector3(5f, 0f, 0f);
        GameObject far = new GameObject("Far");
        far.transform.position = new Vector3(20f, 0f, 0f);
        characters.PutEnemyCharacter(near);
        characters.PutDummyCharacter(far);
        Transform panel = new GameObject("DamageInfoPanel", typeof(RectTransform)).AddComponent<DamageInfoPanel>().transform;

        // The root put the player in at load: the character in range gets a launcher that follows
        // it, and the player gets one once the map shows.
        EngineLoop.Step();
        Assert.Equal(1, panel.childCount);
        RectTransform launcher = (RectTransform)panel.GetChild(0);
        // The launcher sits at the character's x and 0.75 above its y.
        Assert.Equal(new Vector2(5f, 0.75f), launcher.anchoredPosition);
        // After near leaves range and far enters it, the test expects the single launcher at far's
        // x of 3.
        near.transform.position = new Vector3(30f, 0f, 0f);
        far.transform.position = new Vector3(3f, 0f, 0f);
        EngineLoop.Step();
        Assert.Equal(new Vector2(3f, 0.75f), launcher.anchoredPosition);
        // Two more frames bring the player's launcher in as the panel's second child.
        EngineLoop.Step();
        EngineLoop.Step();
        Assert.Equal(2, panel.childCount);
        RectTransform playerLauncher = (RectTransform)panel.GetChild(1);
        // Damage types 2 and 9 are sent to the player's launcher in the same frame. Each text
        // carries its type, so the order can be checked.
        foreach (int type in new[] { 2, 9 })
        {
            BroadcastInformation msg = BroadcastInformation.CreateInformation("StageInfoTextShow", "ShowDamageText");
            msg.PutIntegerExtra("EnemyObjectID", characters.PlayerCharacter.GetInstanceID());
            msg.PutIntegerExtra("DamageType", type);
            msg.PutStringExtra("StageInfoText", "-" + type);
            BroadcastService.Instance.BroadcastInformation(msg);
        }
        // Only the first text shows at once, in element colour 2. The second waits between 0.1 s
        // and 0.25 s and comes out black for type 9. One second later both texts are inactive
        // again.
        EngineLoop.Step();
        Assert.Equal(1, playerLauncher.childCount);
        Text first = playerLauncher.GetChild(0).GetComponent<Text>();
        Assert.Equal("-2", first.text);
        Assert.Equal(GameSystem.Instance.persistData.elementColors[2], first.color);
        EngineLoop.Run(0.1f);
        Assert.Equal(1, playerLauncher.childCount);
        EngineLoop.Run(0.15f);
        Text second = playerLauncher.GetChild(1).GetComponent<Text>();
        Assert.Equal(Color.black, second.color);
        EngineLoop.Run(1f);
        Assert.False(first.gameObject.activeSelf || second.gameObject.activeSelf);
    }

    [Fact]
    public void NoticesHideAfterTheirFadeTimeOrWhenAskedTo()
    {
        StageWorld.Start();
        Transform root = new GameObject("GameNoticePanel", typeof(RectTransform)).transform;
        Text text = StageWorld.Child<Text>(root, "NoticeText/Text");
        GameNoticePanel panel = root.gameObject.AddComponent<GameNoticePanel>();

        // A 1 s notice is still visible 0.9 s after its first frame and gone by 1.5 s.
        GameSystem.ShowGameNotice("Hello", 1f);
        EngineLoop.Step();
        Assert.Equal("Hello", text.text);
        Assert.True(panel.isVisible);
        EngineLoop.Run(0.9f);
        Assert.True(panel.isVisible);
        EngineLoop.Run(0.6f);
        Assert.False(panel.isVisible);

        // A fade time of 0 keeps the notice up for 5 s and longer, until HideGameNotice is called.
        GameSystem.ShowGameNotice("Stay", 0f);
        EngineLoop.Run(5f);
        Assert.True(panel.isVisible);
        GameSystem.HideGameNotice();
        EngineLoop.Step();
        Assert.False(panel.isVisible);
    }

    [Fact]
    public void PauseWindowResumesAfterHidingAndExitsOnlyWhenConfirmed()
    {
        StageWorld.Start();
        Transform confirm = StageWorld.BuildConfirmWindow();
        Transform root = new GameObject("GamePauseWindow", typeof(RectTransform)).transform;
        StageWorld.Child<Button>(root, "WindowContent/ButtonArea/ResumeButton");
        StageWorld.Child<Button>(root, "WindowContent/ButtonArea/ExitButton");
        StageWorld.Child<Selectable>(root, "WindowContent");
        root.gameObject.AddComponent<GamePauseWindow>();
        List<BroadcastInformation> system = StageWorld.Listen("GameSystemOperate");

        // The menu channel opens the window while the game runs.
        var menu = new SimpleInput.ButtonInput("UIExit");
        // The UIExit channel is held for a single frame, and that frame alone pauses the game.
        menu.StartTracking();
        menu.value = true;
        EngineLoop.Step();
        menu.StopTracking();
        Assert.Equal(0f, Time.timeScale);
        EngineLoop.Run(0.3f);
        // Resume hides the window first. The game runs again, with time scale 1, only after the
        // 0.3 s close.
        StageWorld.Click(root, "WindowContent/ButtonArea/ResumeButton");
        Assert.False(GameSystem.Instance.isGameExecute);
        EngineLoop.Run(0.3f);
        Assert.True(GameSystem.Instance.isGameExecute);
        Assert.Equal(1f, Time.timeScale);

        // Opened again by request. Exit asks through the confirm window, and Cancel sends nothing.
        // A second Exit followed by Confirm sends exactly one GameExit and restores time scale 1.
        WindowUtils.RequestGamePauseWindow("InputManager");
        EngineLoop.Run(0.3f);
        StageWorld.Click(root, "WindowContent/ButtonArea/ExitButton");
        EngineLoop.Run(0.3f);
        Assert.Equal("确认退出游戏？", confirm.Find("WindowContent/Message").GetComponent<Text>().text);
        StageWorld.Click(confirm, "WindowContent/ButtonArea/CancelButton");
        EngineLoop.Run(0.3f);
        Assert.Empty(system);
        StageWorld.Click(root, "WindowContent/ButtonArea/ExitButton");
        EngineLoop.Run(0.3f);
        StageWorld.Click(confirm, "WindowContent/ButtonArea/ConfirmButton");
        EngineLoop.Run(0.3f);
        Assert.Equal("GameExit", Assert.Single(system).BroadcastContent);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void GameOverPausesThenRestartsOrExitsWithTheGameRunning()
    {
        StageWorld.Start();
        Transform root = new GameObject("GameOverWindow", typeof(RectTransform)).transform;
        StageWorld.Child<Button>(root, "WindowContent/ButtonArea/RestartButton");
        StageWorld.Child<Button>(root, "WindowContent/ButtonArea/ExitButton");
        StageWorld.Child<Selectable>(root, "WindowContent");
        root.gameObject.AddComponent<GameOverWindow>();
        List<BroadcastInformation> system = StageWorld.Listen("GameSystemOperate");

        // The request sets the game-over flag and stops time at once, before any frame is stepped.
        WindowUtils.RequestGameOverWindow("Player");
        Assert.True(GameSystem.Instance.isGameOver);
        Assert.Equal(0f, Time.timeScale);
        // GameOver sets the flag again, but only once the show has finished.
        GameSystem.Instance.isGameOver = false;
        EngineLoop.Step();
        Assert.False(GameSystem.Instance.isGameOver);
        EngineLoop.Run(0.3f);
        Assert.True(GameSystem.Instance.isGameOver);
        // Exit broadcasts GameExit and restores time scale 1 as soon as it is clicked, with no
        // frame stepped.
        StageWorld.Click(root, "WindowContent/ButtonArea/ExitButton");
        Assert.Equal("GameExit", Assert.Single(system).BroadcastContent);
        Assert.Equal(1f, Time.timeScale);

        WindowUtils.RequestGameOverWindow("Player");
        EngineLoop.Run(0.3f);
        // A random stage list is set up before Restart. Restart then loads the loading scene with
        // StageScene as the scene to go on to, leaves the game running, and clears the game-over
        // flag.
        GameSystem.Instance.persistData.InitRandomStageList();
        StageWorld.Click(root, "WindowContent/ButtonArea/RestartButton");
        EngineLoop.Run(0.1f);
        Assert.True(GameSystem.Instance.isGameExecute);
        Assert.False(GameSystem.Instance.isGameOver);
        Assert.Equal("LoadingScene", SceneManager.GetActiveScene().name);
        Assert.Equal("StageScene", GameSystem.Instance.GetSceneLoadExtra("ForwardScene"));
    }

    [Fact]
    public void TouchControlsFeedTheInputChannelsAndShowTheActiveHand()
    {
        StageWorld.Start();
        Transform root = new GameObject("VirtualInputPanel", typeof(RectTransform)).transform;
        Text weaponText = StageWorld.Child<Text>(root, "WeaponBox/NameBox/Name");
        Image weaponIcon = StageWorld.Child<Image>(root, "WeaponBox/Icon");
        Image elementIcon = StageWorld.Child<TextIcon>(root, "ElementBox/Major").GetComponent<Image>();
        VirtualInputPanel panel = root.gameObject.AddComponent<VirtualInputPanel>();
        panel.joystick = StageWorld.Child<JoystickControl>(root, "Joystick");
        panel.touchArea = StageWorld.Child<ScreenTouchArea>(root, "TouchArea");
        panel.rightStick = StageWorld.Child<BtnstickControl>(root, "TouchArea/RightStick");
        var buttons = new Dictionary<string, VirtualButtonControl>();
        foreach (string channel in new[] { "Dodge", "Interact", "RightSwitch", "UIExit" })
        {
            buttons[channel] = StageWorld.Child<VirtualButtonControl>(root, "Buttons/" + channel);
        }
        panel.dodgeVirtualButton = buttons["Dodge"];
        panel.interactVirtualButton = buttons["Interact"];
        panel.swapVirtualButton = buttons["RightSwitch"];
        panel.menuVirtualButton = buttons["UIExit"];
        // Before the stage root exists, the right stick stays hidden and no weapon name is shown.
        EngineLoop.Run(0.05f);
        Assert.False(panel.rightStick.gameObject.activeSelf);
        // The stage's root shows the map once every screen has started.
        StageWorld.BuildStageRoot(new GameObject("Player"));
        EngineLoop.Run(0.05f);
        Assert.Equal(WeaponConfig.weaponNameList[0], weaponText.text);

        // A press 25 units up gives a left axis of 0.5 on the next frame.
        panel.joystick.OnPointerDown(StageWorld.Pointer(0f, 25f));
        EngineLoop.Step();
        Assert.Equal(new Vector2(0f, 0.5f), InputManager.Instance.Data.leftAxis);

        // The right stick appears where the touch lands. A drag of 20 does not attack, while a
        // drag of 30 starts the attack. Once the attack is on, moving back to 5 keeps it held.
        // Lifting the finger releases it and hides the stick.
        panel.touchArea.OnPointerDown(StageWorld.Pointer(200f, 100f));
        Assert.True(panel.rightStick.gameObject.activeSelf);
        Assert.Equal(new Vector2(200f, 100f), panel.rightStick.GetRootRect().anchoredPosition);
        panel.touchArea.OnDrag(StageWorld.Pointer(220f, 100f));
        EngineLoop.Step();
        Assert.False(SimpleInput.GetButton("RightTouchAttack"));
        panel.touchArea.OnDrag(StageWorld.Pointer(230f, 100f));
        EngineLoop.Step();
        Assert.True(InputManager.Instance.Data.rightAttackDown);
        panel.touchArea.OnDrag(StageWorld.Pointer(205f, 100f));
        EngineLoop.Step();
        Assert.True(SimpleInput.GetButton("RightTouchAttack"));
        panel.touchArea.OnPointerUp(StageWorld.Pointer(205f, 100f));
        EngineLoop.Step();
        Assert.True(InputManager.Instance.Data.rightAttackUp);
        Assert.False(panel.rightStick.gameObject.activeSelf);

        // Each virtual button sets the input channel of the same name while pressed and clears it
        // on release, one frame after each change.
        foreach (var pair in buttons)
        {
            pair.Value.OnPointerDown(StageWorld.Pointer(0f, 0f));
            EngineLoop.Step();
            Assert.True(SimpleInput.GetButton(pair.Key));
            pair.Value.OnPointerUp(StageWorld.Pointer(0f, 0f));
            EngineLoop.Step();
            Assert.False(SimpleInput.GetButton(pair.Key));
        }

        DynamicDataService data = GameSystem.Instance.dynamicData;
        // After a weapon swap broadcast, right element 3 and right weapon 7 select the element
        // icon, weapon name and weapon icon sprites by their numbers.
        GameSystem.BroadcastPlayerWeaponSwap(false);
        EngineLoop.Run(0.05f);
        data.ChangeRightElement(3);
        EngineLoop.Run(0.05f);
        Assert.Equal("ElementIcon_3", elementIcon.sprite.name);
        data.SetupPlayerRightWeapon(7);
        EngineLoop.Run(0.05f);
        Assert.Equal(WeaponConfig.weaponNameList[7], weaponText.text);
        Assert.Equal("WeaponIcon_7", weaponIcon.sprite.name);
    }
}
