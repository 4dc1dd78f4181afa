/*
 * Drives the stage-clear flow end to end against a hand-built window. Each fact starts a fresh
 * stage world and builds every part the window looks up by path. It also listens on the
 * StageOperate channel so that purchase notices can be read back. The facts then act through
 * button clicks, broadcasts, axis input and timed engine steps. They check the player's dynamic
 * data, the texts the window shows, the selected object and the order in which scenes load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SeldaDex.Services.Broadcast;
using SeldaDex.Views;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The stage finish panel, the stage-clear window and its upgrade boxes.
/// </summary>
public class StageClearTests : IDisposable
{
    private const string Status = "WindowContent/LeftArea/PlayerStatusBox/";
    private const string Elements = "WindowContent/MiddleArea/PlayerElementBox/";
    /// <summary>
    /// The prefix ends in "Upgrade " so that appending "(i)" gives the four box names, Upgrade (0)
    /// to Upgrade (3).
    /// </summary>
    private const string Upgrades = "WindowContent/RightArea/UpgradeBox/Upgrade ";

    /// <summary>
    /// A new window is built for each fact, because xUnit creates a new instance of the class for
    /// every fact.
    /// </summary>
    private readonly Transform window;
    private readonly List<BroadcastInformation> notices;
    private readonly DynamicDataService data;

    public StageClearTests()
    {
        // Start runs first because it resets the engine and loads the stage scene, so the window
        // and listener made below belong to this fresh world. Joystick input is chosen here for
        // every fact of the class.
        StageWorld.Start(InputManager.BaseInput.InputJoystick);
        window = BuildWindow();
        // Registered before any fact acts, so the list collects every StageOperate broadcast,
        // including the notices that Buy reads back.
        notices = StageWorld.Listen("StageOperate");
        // The facts change and read this player state directly and compare it with what the window
        // shows.
        data = GameSystem.Instance.dynamicData;
    }

    // The stage-clear window with every part the code looks up, activated as a scene load does:
    // window and parts together, the window woken first.
    private static Transform BuildWindow()
    {
        Transform window = new GameObject("StageClearWindow", typeof(RectTransform)).transform;
        window.gameObject.SetActive(false);
        StageWorld.Child<Selectable>(window, "WindowContent");
        foreach (string box in new[] { "HealthBox", "PhysicBox", "MagicBox" })
        {
            StageWorld.Child<Image>(window, Status + "StateValueBars/" + box + "/ValueBar/Fill");
            StageWorld.Child<UIValueBar>(window, Status + "StateValueBars/" + box + "/ValueBar");
        }
        // The buttons are created in this order, from SingleHeal to FullCharge. The gamepad fact
        // counts five downward steps from the first button to the last.
        foreach (string button in new[] { "SingleHeal", "SingleRepair", "SingleCharge", "FullHeal", "FullRepair", "FullCharge" })
        {
            StageWorld.Child<Button>(window, Status + "ButtonArea/" + button + "Button");
        }
        StageWorld.Child<TextBox>(window, "WindowContent/LeftArea/EssenceBox/TextBox");
        StageWorld.Child<Image>(window, "WindowContent/LeftArea/Frame");
        foreach (string box in new[] { "LeftBox", "RightBox", "ShieldBox" })
        {
            StageWorld.Child<Image>(window, Elements + box + "/Frame");
            StageWorld.Child<RectTransform>(window, Elements + box + "/Selector/Content");
            StageWorld.Child<Text>(window, Elements + box + "/Selector/Title");
            StageWorld.Child<HorizontalScrollerSelector>(window, Elements + box + "/Selector");
        }
        // Four upgrade boxes, matching the four distinct offers the second fact expects.
        for (int i = 0; i < 4; i++)
        {
            string box = Upgrades + "(" + i + ")/";
            StageWorld.Child<Image>(window, box + "Frame");
            foreach (string text in new[] { "TextArea/Content", "TextArea/Level", "TextArea/Info", "Button/Text" })
            {
                StageWorld.Child<Text>(window, box + text);
            }
            StageWorld.Child<Button>(window, box + "Button");
            // TrimEnd drops the trailing slash, so the UpgradeBox component goes on the box object
            // itself rather than on a child with an empty name.
            StageWorld.Child<UpgradeBox>(window, box.TrimEnd('/'));
        }
        StageWorld.Child<TextBox>(window, "WindowContent/RightArea/MaterialBox/TextBox");
        StageWorld.Child<Button>(window, "WindowContent/ButtonArea/ExitButton");
        StageWorld.Child<Button>(window, "WindowContent/ButtonArea/NextButton");
        // The component is added last, while the window is still inactive, so it wakes only on the
        // activation below with every part already in place.
        window.gameObject.AddComponent<StageClearWindow>();
        window.gameObject.SetActive(true);
        return window;
    }

    public void Dispose()
    {
        // xUnit disposes the class after each fact, so any exception the engine logged during that
        // fact fails it here.
        Assert.DoesNotContain(Debug.Logs, line => line.StartsWith("Exception:"));
    }

    private string Text(string path)
    {
        // A wrong path makes Find return null, and the fact then fails with an exception instead
        // of a false comparison.
        return window.Find(path).GetComponent<Text>().text;
    }

    // Clicks a status button and returns the notice it showed, or null.
    private string Buy(string button)
    {
        // Cleared first so that the notice read below belongs to this click. A purchase that shows
        // no notice leaves the list empty, and the method returns null.
        notices.Clear();
        StageWorld.Click(window, Status + "ButtonArea/" + button + "Button");
        return notices.FirstOrDefault()?.GetStringExtra("NoticeContent");
    }

    [Fact]
    public void FinishOpensThePausedClearWindowWhereEssenceBuysHealthAndShields()
    {
        // The finish panel is built on its own. The StageFinish broadcast shows it, and its
        // FinishButton opens the clear window, which has stopped time 0.3 s later.
        Transform panel = new GameObject("StageFinishPanel", typeof(RectTransform)).transform;
        StageWorld.Child<Button>(panel, "FinishButton");
        StageFinishPanel finish = panel.gameObject.AddComponent<StageFinishPanel>();
        StageWorld.Send("StageOperate", "StageFinish");
        Assert.True(finish.isVisible);
        StageWorld.Click(panel, "FinishButton");
        EngineLoop.Run(0.3f);
        Assert.Equal(0f, Time.timeScale);

        // Trace, with health out of 100: at full health, SingleHeal only shows a notice. Damage of
        // 35 leaves 0.65, and one SingleHeal adds 10 points to reach 0.75. The missing 25 points
        // then cost ceil(25 / 10) = 3 essence. After FullHeal the window shows 5 - 1 - 3 = 1
        // essence left.
        data.ChangePlayerMagicEssence(5);
        Assert.Equal("生命值已满", Buy("SingleHeal"));
        data.PlayerDamageHealth(35f);
        Assert.Null(Buy("SingleHeal"));
        Assert.Equal(0.75f, data.GetPlayerHealthPercentage());
        Assert.Equal(3, data.CheckHealthRecoverEssence());
        Assert.Null(Buy("FullHeal"));
        Assert.Equal(1f, data.GetPlayerHealthPercentage());
        Assert.Equal("1", Text("WindowContent/LeftArea/EssenceBox/TextBox"));
        // The physic shield holds 50 points, since 25 is half in the status fact. Losing 30 leaves
        // 20. FullRepair costs more than the 1 essence left. One SingleRepair reaches 30 / 50 =
        // 0.6 and spends that last essence, so a second one is refused.
        data.PlayerReducePhysicShield(30f);
        Assert.Equal("当前魔素数量不足", Buy("FullRepair"));
        Assert.Null(Buy("SingleRepair"));
        Assert.Equal(0.6f, data.GetPhysicShieldPercentage());
        Assert.Equal("当前魔素数量不足", Buy("SingleRepair"));
        // The magic shield was never hit, so FullCharge gives a notice and spends nothing.
        Assert.Equal("魔法护盾完好", Buy("FullCharge"));
    }

    [Fact]
    public void SelectorsChangeElementsAndEachOfFourUpgradesSellsOnce()
    {
        // Exactly the cost of a level-0 upgrade, so the first purchase empties the material and
        // the second cannot be paid.
        data.ChangePlayerCommonMaterial(GlobalConfigs.CalculateMaterialCost(0));
        WindowUtils.RequestStageClearWindow("StageFinishPanel");
        EngineLoop.Run(0.3f);
        // One selector is moved directly and the other through a drag event. The test expects
        // element 1 on the left box and element 2 on the shield box.
        window.Find(Elements + "LeftBox/Selector").GetComponent<HorizontalScrollerSelector>().MoveContent(-100f);
        window.Find(Elements + "ShieldBox/Selector").GetComponent<HorizontalScrollerSelector>().OnDrag(new PointerEventData(EventSystem.current) { delta = new Vector2(-200f, 0f) });
        Assert.Equal(1, data.GetPlayerLeftElement());
        Assert.Equal(2, data.GetMagicShieldElement());

        // The four offered names must be distinct entries of the upgrade type list.
        var offered = Enumerable.Range(0, 4).Select(i => Text(Upgrades + "(" + i + ")/TextArea/Content")).ToList();
        Assert.Equal(4, offered.Distinct().Intersect(GlobalConfigs.PlayerUpgradeTypeNameList).Count());
        Assert.True(window.Find(Upgrades + "(0)/Button").GetComponent<Button>().interactable);
        // Buying offer 0 spends all the material, raises its level text from +0 to +1, and makes
        // both its button and its box non-interactable, so it sells only once.
        StageWorld.Click(window, Upgrades + "(0)/Button");
        Assert.Equal(0, data.GetPlayerCommonMaterialCount());
        Assert.Equal("+1", Text(Upgrades + "(0)/TextArea/Level"));
        Assert.False(window.Find(Upgrades + "(0)/Button").GetComponent<Button>().interactable);
        Assert.False(window.Find(Upgrades + "(0)").GetComponent<CanvasGroup>().interactable);
        // Cleared so that Single below sees only the refusal notice.
        notices.Clear();
        StageWorld.Click(window, Upgrades + "(1)/Button");
        Assert.Equal("当前素材数量不足", notices.Single().GetStringExtra("NoticeContent"));
        Assert.Equal("+0", Text(Upgrades + "(1)/TextArea/Level"));
        // Time scale stays 0 while the window is open. Even so, the test expects the notice to end
        // with a StageHideNotice broadcast between 1.9 s and 2.1 s after the refusal.
        Assert.Equal(0f, Time.timeScale);
        EngineLoop.Run(1.9f);
        Assert.Single(notices);
        EngineLoop.Run(0.2f);
        Assert.Equal("StageHideNotice", notices.Last().BroadcastContent);
        // Buying and being refused leave the four offers unchanged.
        Assert.Equal(offered, Enumerable.Range(0, 4).Select(i => Text(Upgrades + "(" + i + ")/TextArea/Content")));
    }

    [Fact]
    public void GamepadWalksThePartsToNextAndExitLeavesOnlyWhenConfirmed()
    {
        Transform confirm = StageWorld.BuildConfirmWindow();
        List<BroadcastInformation> system = StageWorld.Listen("GameSystemOperate");
        WindowUtils.RequestStageClearWindow("StageFinishPanel");
        EngineLoop.Run(3.1f);
        // Two clicks on Next must give only one GameNext broadcast.
        StageWorld.Click(window, "WindowContent/ButtonArea/NextButton");
        StageWorld.Click(window, "WindowContent/ButtonArea/NextButton");
        Assert.Equal("GameNext", system.Single().BroadcastContent);

        // One step per 0.25 s: five down the status buttons, then into the element part.
        Input.SetAxis("Vertical", -1f);
        // 70 frames at 60 per second is about 1.17 s. That fits steps at 0, 0.25, 0.5, 0.75 and
        // 1.0 s but not the one at 1.25 s, so with a step at once, five steps go from SingleHeal
        // to FullCharge.
        EngineLoop.Run(70 / 60f);
        Assert.Equal(window.Find(Status + "ButtonArea/FullChargeButton").gameObject, EventSystem.current.currentSelectedGameObject);
        // A refresh keeps the selection where the navigation is.
        StageWorld.Send("UpgradeApply", "Default Message");
        Assert.Equal(window.Find(Status + "ButtonArea/FullChargeButton").gameObject, EventSystem.current.currentSelectedGameObject);
        // Holding down for 0.5 s more crosses into the element part and shows the right box frame.
        // Another 2 s reaches Next.
        EngineLoop.Run(0.5f);
        Assert.True(window.Find(Elements + "RightBox/Frame").gameObject.activeSelf);
        EngineLoop.Run(2f);
        Assert.Equal(window.Find("WindowContent/ButtonArea/NextButton").gameObject, EventSystem.current.currentSelectedGameObject);
        Input.SetAxis("Vertical", 0f);
        // The axis is released for 0.3 s, then one frame of rightward input moves the selection
        // from Next to Exit.
        EngineLoop.Run(0.3f);
        Input.SetAxis("Horizontal", 1f);
        EngineLoop.Step();
        Input.SetAxis("Horizontal", 0f);
        Assert.Equal(window.Find("WindowContent/ButtonArea/ExitButton").gameObject, EventSystem.current.currentSelectedGameObject);

        // Exit leaves only after Confirm in the confirm window. It then broadcasts GameExit and
        // sets time scale back to 1.
        StageWorld.Click(window, "WindowContent/ButtonArea/ExitButton");
        EngineLoop.Run(0.3f);
        StageWorld.Click(confirm, "WindowContent/ButtonArea/ConfirmButton");
        EngineLoop.Run(0.3f);
        Assert.Equal("GameExit", system.Last().BroadcastContent);
        Assert.Equal(1f, Time.timeScale);
    }

    // Opens the clear window of the active stage scene and clicks one of its buttons.
    private static Transform ClickClearWindow(string button)
    {
        // Found by name on each call, because every stage scene load builds a new window.
        Transform clear = GameObject.Find("StageClearWindow").transform;
        WindowUtils.RequestStageClearWindow("StageFinishPanel");
        EngineLoop.Run(3.1f);
        StageWorld.Click(clear, "WindowContent/ButtonArea/" + button);
        EngineLoop.Run(0.3f);
        return clear;
    }

    [Fact]
    public void NextGoesToTheRunsNextStageAndExitOrTheGuidesNextToTheMenu()
    {
        // The engine's part: the loading scene's controller, and the stage scene's windows and root
        var loaded = new List<string>();
        // Records every scene load in order, so the fact can check that the loading scene comes
        // before the target scene.
        SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name);
        // Loading a scene runs the action stored under its name. LoadingScene gets a loading
        // controller, and StageScene gets a clear window, a confirm window and a stage root.
        AssetTable.Put("LoadingScene", (Action)(() => new GameObject("LoadingController").AddComponent<LoadingController>()));
        AssetTable.Put("StageScene", (Action)(() =>
        {
            BuildWindow();
            StageWorld.BuildConfirmWindow();
            StageWorld.BuildStageRoot(new GameObject("Player"));
        }));
        PersistDataService persist = GameSystem.Instance.persistData;
        // The random stage list gives the run's first stage. Its id is put as the scene extra that
        // a stage load carries.
        persist.InitRandomStageList();
        int first = persist.GetCurrentStage();
        GameSystem.Instance.PutSceneLoadExtra("LoadStageMapIntroID", first);
        StageWorld.BuildStageRoot(new GameObject("Player"));

        // Next leaves the paused clear window for the run's next stage, running
        ClickClearWindow("NextButton");
        // Next loads the loading scene, which then loads the stage scene. The current stage has
        // moved on, its new id is passed as the extra, and time runs again.
        Assert.Equal(new[] { "LoadingScene", "StageScene" }, loaded);
        Assert.NotEqual(first, persist.GetCurrentStage());
        Assert.Equal(persist.GetCurrentStage(), GameSystem.Instance.GetSceneLoadExtra("LoadStageMapIntroID"));
        Assert.Equal(1f, Time.timeScale);

        // From the newly loaded stage scene, Exit followed by Confirm returns to the menu.
        ClickClearWindow("ExitButton");
        StageWorld.Click(GameObject.Find("ConfirmWindow").transform, "WindowContent/ButtonArea/ConfirmButton");
        EngineLoop.Run(0.3f);
        Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);

        // With the guide stage loaded, Next goes to the menu instead of another stage.
        GameSystem.Instance.PutSceneLoadExtra("LoadStageMapIntroID", persist.GetGuideStage());
        SceneManager.LoadScene("StageScene");
        EngineLoop.Step();
        ClickClearWindow("NextButton");
        Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
    }
}
