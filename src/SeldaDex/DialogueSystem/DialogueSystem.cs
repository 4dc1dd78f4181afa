/*
 * Drives scenario progress at runtime. It loads the authored ScenarioData and a saved
 * ScenarioCache, tracks which plot nodes are active or waiting on a condition, and writes each
 * node's status back into the cache. Every node state change here goes through broadcasts on the
 * NodeOperate filter, the filter OnStart registers ReceiveBroadcast for, and the bookkeeping
 * happens in ReceiveBroadcast. Nodes waiting on a condition sit in monitorNode until SignalManager
 * reports that condition through ConditionUpdate, and active nodes are checked for expiry after
 * each TimeTick. OnAwake must run before any load call, and scenario data must be loaded before a
 * cache holding READY nodes is compiled.
 */
using SeldaDex.Basics;
using SeldaDex.Services.Broadcast;
using SeldaDex.SignalSystem;
using System.Collections.Generic;
using UnityEngine;

namespace SeldaDex.DialogueSystem
{
    public class DialogueSystem : BaseObject
    {

        /// <summary>
        /// Builds the activation request for node nid of plot pid: the NodeOperate filter,
        /// NodeActivate content, and the two ids stored under the extra keys that ReceiveBroadcast
        /// reads back. The complete, discard and skip builders below differ only in the content
        /// constant.
        /// </summary>
        public static BroadcastInformation GetNodeActivateBroadcast(string pid, int nid)
        {
            BroadcastInformation info = BroadcastInformation.CreateInformation(ScenarioData.BROADCAST_FILTER_SCENARIO_NODE_OPERATE, ScenarioData.BROADCAST_CONTENT_SCENARIO_NODE_ACTIVATE);
            info.PutStringExtra(ScenarioData.EXTRA_SCENARIO_PLOT_ID, pid);
            info.PutIntegerExtra(ScenarioData.EXTRA_SCENARIO_NODE_ID, nid);
            return info;
        }

        public static BroadcastInformation GetNodeCompleteBroadcast(string pid, int nid)
        {
            BroadcastInformation info = BroadcastInformation.CreateInformation(ScenarioData.BROADCAST_FILTER_SCENARIO_NODE_OPERATE, ScenarioData.BROADCAST_CONTENT_SCENARIO_NODE_COMPLETE);
            info.PutStringExtra(ScenarioData.EXTRA_SCENARIO_PLOT_ID, pid);
            info.PutIntegerExtra(ScenarioData.EXTRA_SCENARIO_NODE_ID, nid);
            return info;
        }

        public static BroadcastInformation GetNodeDiscardBroadcast(string pid, int nid)
        {
            BroadcastInformation info = BroadcastInformation.CreateInformation(ScenarioData.BROADCAST_FILTER_SCENARIO_NODE_OPERATE, ScenarioData.BROADCAST_CONTENT_SCENARIO_NODE_DISCARD);
            info.PutStringExtra(ScenarioData.EXTRA_SCENARIO_PLOT_ID, pid);
            info.PutIntegerExtra(ScenarioData.EXTRA_SCENARIO_NODE_ID, nid);
            return info;
        }

        public static BroadcastInformation GetNodeSkipBroadcast(string pid, int nid)
        {
            BroadcastInformation info = BroadcastInformation.CreateInformation(ScenarioData.BROADCAST_FILTER_SCENARIO_NODE_OPERATE, ScenarioData.BROADCAST_CONTENT_SCENARIO_NODE_SKIP);
            info.PutStringExtra(ScenarioData.EXTRA_SCENARIO_PLOT_ID, pid);
            info.PutIntegerExtra(ScenarioData.EXTRA_SCENARIO_NODE_ID, nid);
            return info;
        }


        /// <summary>
        /// Set to the most recently awakened DialogueSystem in OnAwake; the setter is protected, so
        /// only this class and its subclasses can replace it.
        /// </summary>
        public static DialogueSystem Instance { get; protected set; }
        /// <summary>
        /// 当前的系统时间
        /// </summary>
        public int CurrentTime { get; private set; }



        public bool isDebug = false;

        /// <summary>
        /// Creates all the tracking collections before anything can use them, which is why the load
        /// calls and the callbacks hooked in OnStart depend on Awake having run. DontDestroyOnLoad
        /// keeps the object, and with it this progress state, alive across Unity scene loads.
        /// CurrentTime starts at zero until a cache supplies scenarioTime.
        /// </summary>
        protected override void OnAwake()
        {
            base.OnAwake();
            DontDestroyOnLoad(gameObject);

            activePlot = new HashSet<string>();
            activeNode = new Dictionary<string, SystemNodeInfo>();
            monitorNode = new Dictionary<string, HashSet<SystemNodeInfo>>();
            scenarioCache = new ScenarioCache();
            CurrentTime = 0;

            // 构建静态实例
            Instance = this;
        }

        /// <summary>
        /// Hooks up both inputs: ReceiveBroadcast for NodeOperate messages and ConditionUpdate on
        /// SignalManager's conditionCallback. SignalManager.Instance has to exist by the time this
        /// Start runs, or the subscription throws a NullReferenceException.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            var receiverFilter = new BroadcastFilter(ScenarioData.BROADCAST_FILTER_SCENARIO_NODE_OPERATE);
            RegisterBroadcastReceiver(receiverFilter, ReceiveBroadcast);

            // 向管理器注册回调
            SignalManager.Instance.conditionCallback += ConditionUpdate;
        }

        public virtual void LoadScenarioData(string jsonData)
        {
            scenarioData = Newtonsoft.Json.JsonConvert.DeserializeObject<ScenarioData>(jsonData);
            RegisterConditionAndSignals();
        }

        public virtual void LoadScenarioData(ScenarioData data)
        {
            scenarioData = data;
            RegisterConditionAndSignals();
        }

        /// <summary>
        /// Copies the scenario's authored signals and conditions into SignalManager. Each
        /// DialogueSignal becomes a SignalData with its name, domain and value, and each
        /// DialogueCondition becomes a SignalCondition holding every signal name and integer from
        /// conditionSignals. Names come from the objects, not the dictionary keys, and nothing
        /// happens when no scenario is loaded.
        /// </summary>
        protected virtual void RegisterConditionAndSignals()
        {
            if (scenarioData != null)
            {
                foreach (string skey in scenarioData.scenarioSignals.Keys)
                {
                    DialogueSignal signal = scenarioData.scenarioSignals[skey];
                    SignalData data = new SignalData(signal.signalName, signal.signalDomain);
                    data.signalValue = signal.signalValue;
                    SignalManager.Instance.PutSignal(data);
                }

                foreach (string ckey in scenarioData.scenarioConditions.Keys)
                {
                    DialogueCondition condition = scenarioData.scenarioConditions[ckey];
                    SignalCondition cond = new SignalCondition(condition.conditionName);
                    foreach (string skey in condition.conditionSignals.Keys)
                    {
                        cond.PutSignal(skey, condition.conditionSignals[skey]);
                    }
                    SignalManager.Instance.PutCondition(cond);
                }
            }
        }


        public virtual void LoadScenarioCache(string jsonData)
        {
            scenarioCache = Newtonsoft.Json.JsonConvert.DeserializeObject<ScenarioCache>(jsonData);
            CompileScenarioCache();
        }

        public virtual void LoadScenarioCache(ScenarioCache data)
        {
            scenarioCache = data;
            CompileScenarioCache();
        }

        /// <summary>
        /// Rebuilds the runtime sets from the saved cache. CurrentTime takes the saved time and all
        /// three collections are cleared so nothing from a previous load survives; then only plots
        /// whose status is ACTIVE are scanned. Within them an ACTIVE node goes straight into
        /// activeNode, a READY node is filed under its condition in monitorNode, and nodes in any
        /// other status are left out. A null cache leaves everything unchanged.
        /// </summary>
        protected virtual void CompileScenarioCache()
        {

            if(scenarioCache != null)
            {
                CurrentTime = scenarioCache.scenarioTime;
                activePlot.Clear();
                activeNode.Clear();
                monitorNode.Clear();

                foreach (string pkey in scenarioCache.plotStatus.Keys)
                {
                    ScenarioPlotState state = scenarioCache.plotStatus[pkey];
                    if(state.plotStatus == ScenarioCache.SCENARIO_STATUS_ACTIVE)
                    {
                        activePlot.Add(state.plotIdentifier);
                        foreach (int nkey in state.nodeStatus.Keys)
                        {
                            int nstate = state.nodeStatus[nkey];
                            if(nstate == ScenarioCache.SCENARIO_STATUS_ACTIVE)
                            {
                                SystemNodeInfo node = new SystemNodeInfo(pkey, nkey);
                                activeNode[node.GetInfoID()] = node;
                            }
                            else if(nstate == ScenarioCache.SCENARIO_STATUS_READY)
                            {
                                SystemNodeInfo node = new SystemNodeInfo(pkey, nkey);
                                // READY nodes need their condition name, so scenarioData must
                                // already hold plot pkey and node nkey; a missing key makes the
                                // dictionary indexer throw.
                                ScenarioNode dataNode = this.scenarioData.scenarioLines[pkey].plotNodes[nkey];
                                PutNodeInfoToMonitor(dataNode.nodeCondition, node);
                            }
                        }
                    }
                }
            }

        }


        /// <summary>
        /// Advances the scenario clock by one and mirrors it into the cache, so a saved cache
        /// resumes at the same time. The expiry pass is then handed to ExecuteNext instead of being
        /// called here, and scenarioCache must not be null.
        /// </summary>
        public virtual void TimeTick()
        {
            CurrentTime += 1;
            scenarioCache.scenarioTime = CurrentTime;
            ExecuteNext(UpdateTimeTick);
        }

        protected virtual void UpdateTimeTick()
        {
            // Expired nodes are first collected and only then announced, so the loop over
            // activeNode.Keys is not running while discard handling removes entries from
            // activeNode.
            HashSet<SystemNodeInfo> pendingRemove = new HashSet<SystemNodeInfo>();
            // 接入时间系统
            foreach (string key in activeNode.Keys)
            {
                SystemNodeInfo node = activeNode[key];
                ScenarioNode dataNode = this.scenarioData.scenarioLines[node.plotIdentifier].plotNodes[node.nodeIdentifier];
                // A negative nodeExpire, such as the -1 set by ScenarioNode's constructor, means
                // the node never expires. Otherwise the node outlives its expire time by one tick:
                // with nodeExpire 5 it survives at CurrentTime 5 and is collected once CurrentTime
                // reaches 6.
                if(dataNode.nodeExpire >= 0 && dataNode.nodeExpire < CurrentTime)
                {
                    pendingRemove.Add(node);
                }
            }
            if(pendingRemove.Count > 0)
            {
                foreach (SystemNodeInfo item in pendingRemove)
                {
                    // Each expired node is discarded by broadcast; removal from activeNode and the
                    // DISCARD status in the cache are applied in ReceiveBroadcast.
                    broadcastService.BroadcastInformation(GetNodeDiscardBroadcast(item.plotIdentifier, item.nodeIdentifier));
                }
            }
        }

        /// <summary>
        /// Called by SignalManager with a condition name. Every node filed under that name in
        /// monitorNode gets an activation broadcast, and null, empty or unmonitored names are
        /// ignored.
        /// </summary>
        protected void ConditionUpdate(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                if (monitorNode.ContainsKey(name))
                {
                    HashSet<SystemNodeInfo> nodes = monitorNode[name];
                    foreach (SystemNodeInfo item in nodes)
                    {
                        broadcastService.BroadcastInformation(GetNodeActivateBroadcast(item.plotIdentifier, item.nodeIdentifier));
                    }
                    // Emptying the set after broadcasting means each waiting node is activated
                    // once; a later report of the same condition finds nothing until new nodes are
                    // filed under it.
                    nodes.Clear();
                }
            }
        }

        /// <summary>
        /// Applies NodeOperate messages to runtime and saved state, keyed by the plot and node ids
        /// carried as extras. For every handled content the plot must already have an entry in
        /// scenarioCache.plotStatus, or the dictionary indexer throws. Activation adds the node to
        /// activeNode and marks it ACTIVE; discard removes it and marks it DISCARD.
        /// </summary>
        protected virtual void ReceiveBroadcast(BroadcastInformation msg)
        {
            if (msg.BroadcastAction == ScenarioData.BROADCAST_FILTER_SCENARIO_NODE_OPERATE)
            {
                string pid = msg.GetStringExtra(ScenarioData.EXTRA_SCENARIO_PLOT_ID);
                int nid = msg.GetIntegerExtra(ScenarioData.EXTRA_SCENARIO_NODE_ID);
                SystemNodeInfo info = new SystemNodeInfo(pid, nid);

                if (msg.BroadcastContent == ScenarioData.BROADCAST_CONTENT_SCENARIO_NODE_ACTIVATE)
                {
                    activeNode[info.GetInfoID()] = info;
                    scenarioCache.plotStatus[pid].nodeStatus[nid] = ScenarioCache.SCENARIO_STATUS_ACTIVE;
                }
                else if (msg.BroadcastContent == ScenarioData.BROADCAST_CONTENT_SCENARIO_NODE_COMPLETE)
                {
                    activeNode.Remove(info.GetInfoID());
                    // Completion walks the node's nodeConnection successors. A successor with a
                    // condition is parked in monitorNode and marked READY until ConditionUpdate
                    // releases it, while one without a condition is activated at once by
                    // broadcast. For example, completing node 1 linked to node 2 (no condition)
                    // and node 3 (condition "gate") broadcasts activation of 2 and leaves 3 READY
                    // under "gate".
                    foreach (int next in this.scenarioData.scenarioLines[pid].plotNodes[nid].nodeConnection)
                    {
                        var node = this.scenarioData.scenarioLines[pid].plotNodes[next];
                        var sinfo = new SystemNodeInfo(pid, next);
                        if (!string.IsNullOrEmpty(node.nodeCondition))
                        {
                            PutNodeInfoToMonitor(node.nodeCondition, sinfo);
                            scenarioCache.plotStatus[pid].nodeStatus[next] = ScenarioCache.SCENARIO_STATUS_READY;
                        }
                        else
                        {
                            broadcastService.BroadcastInformation(GetNodeActivateBroadcast(pid, next));
                        }
                    }
                    // The completed node is marked COMPLETE only after its successors have been
                    // handled.
                    scenarioCache.plotStatus[pid].nodeStatus[nid] = ScenarioCache.SCENARIO_STATUS_COMPLETE;
                }
                else if (msg.BroadcastContent == ScenarioData.BROADCAST_CONTENT_SCENARIO_NODE_DISCARD)
                {
                    activeNode.Remove(info.GetInfoID());
                    scenarioCache.plotStatus[pid].nodeStatus[nid] = ScenarioCache.SCENARIO_STATUS_DISCARD;
                }
            }
        }

        #region SystemLogic
        /// <summary>
        /// Files a node under condition cname, creating the set on first use so ConditionUpdate can
        /// look the name up with ContainsKey.
        /// </summary>
        protected void PutNodeInfoToMonitor(string cname, SystemNodeInfo info)
        {
            if (!monitorNode.ContainsKey(cname))
            {
                monitorNode[cname] = new HashSet<SystemNodeInfo>();
            }
            monitorNode[cname].Add(info);
        }

        #endregion

        protected ScenarioData scenarioData;

        protected ScenarioCache scenarioCache;

        /// <summary>
        /// 当前激活的剧情线集合
        /// 切换剧情线时加入和移除
        /// key => plot_id
        /// </summary>
        protected HashSet<string> activePlot;

        /// <summary>
        /// 激活的节点数据
        /// key => info_id
        /// </summary>
        protected Dictionary<string, SystemNodeInfo> activeNode ;

        /// <summary>
        /// 需要监听的节点数据
        /// key => signal_code
        /// </summary>
        protected Dictionary<string, HashSet<SystemNodeInfo>> monitorNode ;
    }


    /// <summary>
    /// Lightweight reference to one node: a plot id plus a node id within that plot. Separate
    /// instances are created for the same node in several places, so activeNode is keyed by
    /// GetInfoID rather than by the instance.
    /// </summary>
    public class SystemNodeInfo
    {

        public SystemNodeInfo(string pid, int nid)
        {
            plotIdentifier = pid;
            nodeIdentifier = nid;
        }

        /// <summary>
        /// 剧情线标记
        /// </summary>
        public string plotIdentifier;

        /// <summary>
        /// 节点标记
        /// </summary>
        public int nodeIdentifier;

        /// <summary>
        /// 获取节点信息作为对应的ID
        /// </summary>
        public string GetInfoID()
        {
            // Builds the activeNode key from both ids, so equal node ids in different plots stay
            // distinct; node 3 of plot main gives NODE[3]@PLOT[main].
            return string.Format("NODE[{0}]@PLOT[{1}]", nodeIdentifier, plotIdentifier);
        }

    }


}
