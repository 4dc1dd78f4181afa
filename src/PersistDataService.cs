using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using SeldaDex.DialogueSystem;
using SeldaDex.Utils;
using UnityEngine;

/// <summary>
/// Data that stays the same for the whole game: the intro scenario, the stage ids, the colours of
/// the damage texts and the element relations.
/// </summary>
public class PersistDataService
{
    private const string INTRO_STORY_FILE = "IntroStory.json";
    private const string STAGE_LIST_FILE = "StageList.json";

    /// <summary>
    /// The intro scenario, holding plot "Intro" from node 0.
    /// </summary>
    public ScenarioData introStory;

    /// <summary>
    /// Damage text colour by element.
    /// </summary>
    public Dictionary<int, Color> elementColors;

    /// <summary>
    /// Reaction text colour, keyed by the element that causes the reaction.
    /// </summary>
    public Dictionary<int, Color> reactionColors;

    /// <summary>
    /// Status text colour, keyed by the element that causes the status.
    /// </summary>
    public Dictionary<int, Color> statusColors;

    private StageListData stageData;
    private List<int> randomStageList;
    private int currentStageIndex;

    /// <summary>
    /// Reads the intro scenario and the stage list from the streaming assets.
    /// </summary>
    public PersistDataService()
    {
        introStory = JsonConvert.DeserializeObject<ScenarioData>(ReadStreamingText(INTRO_STORY_FILE));
        stageData = JsonConvert.DeserializeObject<StageListData>(ReadStreamingText(STAGE_LIST_FILE));

        // Water, fire, ice, thunder, earth, wind, as in ElementConfig.
        elementColors = new Dictionary<int, Color>
        {
            { 0, new Color(0.2f, 0.5f, 1f) },
            { 1, new Color(1f, 0.3f, 0.1f) },
            { 2, new Color(0.5f, 0.9f, 1f) },
            { 3, new Color(0.7f, 0.4f, 1f) },
            { 4, new Color(0.7f, 0.5f, 0.2f) },
            { 5, new Color(0.3f, 0.9f, 0.4f) },
        };
        reactionColors = new Dictionary<int, Color>(elementColors);
        statusColors = new Dictionary<int, Color>(elementColors);
    }

    /// <summary>
    /// How a hit's element acts on the shield's element. Each element counters the next one in
    /// ElementConfig's list, and the last counters the first: 1 when the hit counters the shield
    /// (double loss), -1 when the shield counters the hit (half loss), 0 otherwise.
    /// </summary>
    public int GetElementRelation(int shieldElement, int hitElement)
    {
        int count = ElementConfig.elementLongNameList.Length;
        if ((hitElement + 1) % count == shieldElement)
        {
            return 1;
        }
        if ((shieldElement + 1) % count == hitElement)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// The stage the guide opens.
    /// </summary>
    public int GetGuideStage()
    {
        return stageData.guideStage;
    }

    /// <summary>
    /// Shuffles the stage ids into a new run, starting at its first stage.
    /// </summary>
    public void InitRandomStageList()
    {
        randomStageList = new List<int>(stageData.stageList);
        for (int i = randomStageList.Count - 1; i > 0; i--)
        {
            int j = NumberUtils.RandomInteger(i, 0);
            (randomStageList[i], randomStageList[j]) = (randomStageList[j], randomStageList[i]);
        }
        currentStageIndex = 0;
    }

    /// <summary>
    /// The stage the run is at; InitRandomStageList must have run.
    /// </summary>
    public int GetCurrentStage()
    {
        return randomStageList[currentStageIndex];
    }

    /// <summary>
    /// Steps the run on to its next stage and returns that stage, or -1 when the run has no next
    /// stage.
    /// </summary>
    public int StepNextStage()
    {
        if (currentStageIndex + 1 >= randomStageList.Count)
        {
            return -1;
        }
        currentStageIndex++;
        return GetCurrentStage();
    }

    private static string ReadStreamingText(string fileName)
    {
        return File.ReadAllText(Path.Combine(Application.streamingAssetsPath, fileName));
    }

    /// <summary>
    /// Shape of the stage list file.
    /// </summary>
    private class StageListData
    {
        public int guideStage;
        public List<int> stageList;
    }
}
