/*
 * Describes an authored scenario as plain data: plots keyed by id, each holding nodes keyed by
 * integer id and linked through nodeConnection, plus actors, locations, signals and conditions.
 * The string constants fix the broadcast format for node operations: one filter, one content value
 * per operation, and two extra keys for the plot and node ids. DialogueSystem navigates this data
 * by id when nodes complete or expire, and copies the signals and conditions into SignalManager.
 */
using SeldaDex.Services.Broadcast;
using System.Collections.Generic;

namespace SeldaDex.DialogueSystem
{
    /// <summary>
    /// 剧本数据
    /// </summary>
    public class ScenarioData
    {

        #region Broadcast Strings
        /// <summary>
        /// The single filter shared by every node operation; DialogueSystem registers its receiver
        /// for it, and ReceiveBroadcast compares it with BroadcastAction.
        /// </summary>
        public const string BROADCAST_FILTER_SCENARIO_NODE_OPERATE = "NodeOperate";

        /// <summary>
        /// Content values select the operation inside ReceiveBroadcast, which branches on activate,
        /// complete and discard.
        /// </summary>
        public const string BROADCAST_CONTENT_SCENARIO_NODE_ACTIVATE = "NodeActivate";

        public const string BROADCAST_CONTENT_SCENARIO_NODE_COMPLETE = "NodeComplete";

        public const string BROADCAST_CONTENT_SCENARIO_NODE_DISCARD = "NodeDiscard";

        public const string BROADCAST_CONTENT_SCENARIO_NODE_SKIP = "NodeSkip";

        /// <summary>
        /// Extra keys under which the builders store the plot id as a string and the node id as an
        /// integer; ReceiveBroadcast reads them back.
        /// </summary>
        public const string EXTRA_SCENARIO_PLOT_ID = "PlotIdentifier";

        public const string EXTRA_SCENARIO_NODE_ID = "NodeIdentifier";
        #endregion

        /// <summary>
        /// Starts with every collection empty and non-null, so the lookups and foreach loops in
        /// DialogueSystem do not meet null dictionaries for a freshly built scenario.
        /// </summary>
        public ScenarioData(string id)
        {
            scenarioIdentifier = id;

            scenarioLines = new Dictionary<string, ScenarioPlot>();
            scenarioActors = new Dictionary<string, DialogueActor>();
            scenarioLocations = new Dictionary<string, DialogueLocation>();
            scenarioSignals = new Dictionary<string, DialogueSignal>();
            scenarioConditions = new Dictionary<string, DialogueCondition>();
        }


        public string scenarioIdentifier;
        /// <summary>
        /// 剧本中的所有线路
        /// </summary>
        public Dictionary<string, ScenarioPlot> scenarioLines;

        /// <summary>
        /// 剧本中包含的演员集合
        /// </summary>
        public Dictionary<string, DialogueActor> scenarioActors;

        /// <summary>
        /// 剧本中包含的地点集合
        /// </summary>
        public Dictionary<string, DialogueLocation> scenarioLocations;

        /// <summary>
        /// 剧本中的讯号集合
        /// </summary>
        public Dictionary<string, DialogueSignal> scenarioSignals;

        /// <summary>
        /// 剧本中的条件集合
        /// </summary>
        public Dictionary<string, DialogueCondition> scenarioConditions;
    }

    /// <summary>
    /// 剧本中的单条线路
    /// </summary>
    public class ScenarioPlot
    {

        public ScenarioPlot(string id)
        {
            plotIdentifier = id;
            plotNodes = new Dictionary<int, ScenarioNode>();
            plotEntrance = new HashSet<int>();
        }

        public string plotIdentifier;
        /// <summary>
        /// 线路中的所有节点
        /// </summary>
        public Dictionary<int, ScenarioNode> plotNodes;

        /// <summary>
        /// 线路节点入口
        /// </summary>
        public HashSet<int> plotEntrance;

    }

    /// <summary>
    /// 剧本中单条线路中的单个节点
    /// </summary>
    public class ScenarioNode
    {
        /// <summary>
        /// Node type codes; the constructor defaults to PLAIN.
        /// </summary>
        public const int ENUM_NODE_TYPE_PLAIN = 0;

        public const int ENUM_NODE_TYPE_DECISION = 1;

        /// <summary>
        /// Defaults make a node never expire (nodeExpire -1) and lead nowhere (empty
        /// nodeConnection), so completing it activates nothing further.
        /// </summary>
        public ScenarioNode(int id)
        {
            nodeIdentifier = id;
            nodeType = ENUM_NODE_TYPE_PLAIN;
            nodeConnection = new HashSet<int>();
            nodeExpire = -1;
        }

        public int nodeIdentifier;

        /// <summary>
        /// 节点自身的类型
        /// </summary>
        public int nodeType;
        public string nodeTitle;

        /// <summary>
        /// actor 演出的角色
        /// </summary>
        public string nodeActor;

        /// <summary>
        /// conversant 被演出的角色
        /// </summary>
        public string nodeConversant;

        /// <summary>
        /// extra 演出时需要的额外属性
        /// </summary>
        public string nodeExtra;

        /// <summary>
        /// 演出时使用的对话
        /// </summary>
        public string nodeDialogue;


        /// <summary>
        /// 演出时的发生的系统
        /// </summary>
        public string nodeLocation;

        /// <summary>
        /// 对应的剧本
        /// </summary>
        public string nodePlot;

        /// <summary>
        /// Name of a DialogueCondition. When set, a successor reached through nodeConnection waits
        /// in READY until SignalManager reports this name; when null or empty, it activates as soon
        /// as its predecessor completes.
        /// </summary>
        public string nodeCondition;

        public string nodeScript;

        /// <summary>
        /// Last scenario time at which the node may still be active. It is discarded on the first
        /// tick where CurrentTime exceeds it, and any negative value disables expiry.
        /// </summary>
        public int nodeExpire;

        /// <summary>
        /// 下一个节点
        /// </summary>
        public HashSet<int> nodeConnection;
    }

    /// <summary>
    /// 構造對話中使用的演員
    /// </summary>
    public class DialogueActor
    {
        public DialogueActor(string id, string name)
        {
            actorIdentifier = id;
            actorName = name;
        }

        public string actorIdentifier;

        public string actorName;

        /// <summary>
        /// 和剧情或系统有关的额外属性字符串
        /// </summary>
        public string actorExtra;
    }

    /// <summary>
    /// 构建对话中使用的地点
    /// </summary>
    public class DialogueLocation
    {

        public DialogueLocation(string id, string name)
        {
            locationIdentifier = id;
            locationName = name;
        }

        public string locationIdentifier;

        public string locationName;

        public string locationExtra;
    }

    /// <summary>
    /// 构建对话中使用的讯号
    /// </summary>
    public class DialogueSignal
    {
        /// <summary>
        /// Initial state of a signal; DialogueSystem copies its name, domain and value into a
        /// SignalData for SignalManager.
        /// </summary>
        public DialogueSignal(string name, string domain, int value)
        {
            signalName = name;
            signalDomain = domain;
            signalValue = value;
        }

        public string signalName;

        public string signalDomain;

        public int signalValue;
    }

    /// <summary>
    /// 构建对话中使用的条件
    /// </summary>
    public class DialogueCondition
    {

        /// <summary>
        /// Named condition whose conditionSignals map signal names to integers; each pair is passed
        /// to SignalCondition.PutSignal under conditionName, and nodes refer to the condition by
        /// name through nodeCondition.
        /// </summary>
        public DialogueCondition(string name)
        {
            conditionName = name;
            conditionSignals = new Dictionary<string, int>();
        }

        public string conditionName;

        /// <summary>
        /// 对应于一个属性
        /// 可以被加入系统管理器
        /// </summary>
        public Dictionary<string, int> conditionSignals;
    }

}
