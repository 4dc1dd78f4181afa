/*
 * Tests a scenario plot of numbered nodes loaded from JSON into a DialogueSystem. Nodes move
 * between READY, ACTIVE, COMPLETE and DISCARD in response to node broadcasts, SignalManager values
 * and the scenario clock. Each test builds both components on new objects and records every
 * NodeOperate broadcast. A cache object passed in is updated in place, so the tests read node
 * status and time from their own cache.
 */
using System.Collections.Generic;
using SeldaDex.DialogueSystem;
using SeldaDex.Services.Broadcast;
using SeldaDex.SignalSystem;
using UnityEngine;
using Xunit;

/// <summary>
/// The scenario system: DialogueSystem with the SignalManager, driven by NodeOperate
/// broadcasts.
/// </summary>
public class ScenarioTests
{
    // Plot "Intro": 0 leads to 1 (no condition) and 2 (waits on "KeyFound"); 3 expires after time 5.
    private const string ScenarioJson = @"{
        'scenarioLines': { 'Intro': { 'plotNodes': {
            '0': { 'nodeConnection': [1, 2] }, '1': {}, '2': { 'nodeCondition': 'KeyFound' }, '3': { 'nodeExpire': 5 } } } },
        'scenarioSignals': { 'Key': { 'signalName': 'Key', 'signalValue': 0 } },
        'scenarioConditions': { 'KeyFound': { 'conditionName': 'KeyFound', 'conditionSignals': { 'Key': 1 } } } }";

    // A cache saved at time 4: plot Intro ACTIVE, node 2 READY, node 3 ACTIVE.
    private const string CacheJson = "{ 'scenarioTime': 4, 'plotStatus': { 'Intro': { 'plotIdentifier': 'Intro', 'plotStatus': 2, 'nodeStatus': { '2': 1, '3': 2 } } } }";

    /// <summary>
    /// Each entry is the broadcast content followed directly by the node ID, such as NodeActivate2.
    /// </summary>
    private readonly List<string> heard = new List<string>();

    // The scene's SignalManager and DialogueSystem, started, with the scenario loaded.
    private DialogueSystem BuildSystem()
    {
        EngineLoop.Reset();
        new GameObject("SignalManager").AddComponent<SignalManager>();
        DialogueSystem system = new GameObject("DialogueSystem").AddComponent<DialogueSystem>();
        // One step runs the new components' startup before the receiver is registered and the
        // scenario is loaded.
        EngineLoop.Step();
        BroadcastService.Instance.RegisterReceiver(new BroadcastFilter(ScenarioData.BROADCAST_FILTER_SCENARIO_NODE_OPERATE),
            msg => heard.Add(msg.BroadcastContent + msg.GetIntegerExtra(ScenarioData.EXTRA_SCENARIO_NODE_ID)));
        system.LoadScenarioData(ScenarioJson);
        return system;
    }

    [Fact]
    public void SavedReadyNodeIsActivatedWhenItsConditionIsMet()
    {
        // Loaded from JSON text; node 2 is READY and waits on KeyFound, which needs Key to equal
        // 1.
        BuildSystem().LoadScenarioCache(CacheJson);

        // Key 0 leaves KeyFound unmet, so nothing is broadcast.
        SignalManager.Instance.PutSignalValue("Key", 0);
        Assert.Empty(heard);
        SignalManager.Instance.PutSignalValue("Key", 1);
        Assert.Equal(new[] { "NodeActivate2" }, heard);
    }

    [Fact]
    public void TimeTickGoesOnFromTheSavedTimeAndDiscardsActiveNodePastItsExpiry()
    {
        DialogueSystem system = BuildSystem();
        ScenarioCache cache = Newtonsoft.Json.JsonConvert.DeserializeObject<ScenarioCache>(CacheJson);
        // This object is the one the system updates, so its scenarioTime can be read after the
        // ticks.
        system.LoadScenarioCache(cache);

        // Time goes from 4 to 5 and node 3, expiring at 5, is kept; the second tick, from 5 to 6,
        // passes the expiry, and the discard is heard after the next step.
        system.TimeTick();
        EngineLoop.Step();
        Assert.Empty(heard);
        system.TimeTick();
        EngineLoop.Step();
        Assert.Equal(new[] { "NodeDiscard3" }, heard);
        Assert.Equal(6, cache.scenarioTime);
    }

    [Fact]
    public void NodeBroadcastsMoveNodesAndUpdateTheCache()
    {
        DialogueSystem system = BuildSystem();
        ScenarioCache cache = new ScenarioCache();
        // An empty Intro state; all node statuses are filled in by the broadcasts below.
        cache.plotStatus["Intro"] = new ScenarioPlotState("Intro");
        system.LoadScenarioCache(cache);
        Dictionary<int, int> status = cache.plotStatus["Intro"].nodeStatus;

        BroadcastService.Instance.BroadcastInformation(DialogueSystem.GetNodeActivateBroadcast("Intro", 0));
        Assert.Equal(ScenarioCache.SCENARIO_STATUS_ACTIVE, status[0]);

        // Node 1 has no condition and is activated at once; node 2 waits on its condition.
        BroadcastService.Instance.BroadcastInformation(DialogueSystem.GetNodeCompleteBroadcast("Intro", 0));
        Assert.Equal(ScenarioCache.SCENARIO_STATUS_COMPLETE, status[0]);
        Assert.Equal(ScenarioCache.SCENARIO_STATUS_ACTIVE, status[1]);
        Assert.Equal(ScenarioCache.SCENARIO_STATUS_READY, status[2]);

        BroadcastService.Instance.BroadcastInformation(DialogueSystem.GetNodeDiscardBroadcast("Intro", 1));
        Assert.Equal(ScenarioCache.SCENARIO_STATUS_DISCARD, status[1]);

        // Setting Key to 1 meets KeyFound, so the READY node 2 becomes ACTIVE.
        SignalManager.Instance.PutSignalValue("Key", 1);
        Assert.Equal(ScenarioCache.SCENARIO_STATUS_ACTIVE, status[2]);
    }
}
