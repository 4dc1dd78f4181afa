/*
 * Holds saved scenario progress: a time counter and, per plot id, the plot's status plus each
 * node's status as one of the integer constants below. DialogueSystem restores from it in
 * CompileScenarioCache and updates node statuses as broadcasts arrive.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SeldaDex.DialogueSystem
{
    public class ScenarioCache
    {
        /// <summary>
        /// 代表不存在，但未调查
        /// </summary>
        public const int SCENARIO_STATUS_IDLE = 0;

        /// <summary>
        /// 并非IDLE状态，此状态会调查是否存在
        /// </summary>
        public const int SCENARIO_STATUS_READY = 1;

        /// <summary>
        /// 此状态将调查是否完成
        /// </summary>
        public const int SCENARIO_STATUS_ACTIVE = 2;

        /// <summary>
        /// 超时或异常
        /// </summary>
        public const int SCENARIO_STATUS_DISCARD = 3;

        /// <summary>
        /// 不需要调查存在和完成
        /// </summary>
        public const int SCENARIO_STATUS_COMPLETE = 4;

        public ScenarioCache()
        {
            plotStatus = new Dictionary<string, ScenarioPlotState>();
            scenarioTime = 0;
        }

        public Dictionary<string, ScenarioPlotState> plotStatus;

        public int scenarioTime;

    }

    public class ScenarioPlotState
    {

        public ScenarioPlotState(string id)
        {
            plotIdentifier = id;
            plotStatus = ScenarioCache.SCENARIO_STATUS_IDLE;
            nodeStatus = new Dictionary<int, int>();
        }

        public string plotIdentifier;

        public int plotStatus;

        /// <summary>
        /// Maps node id to a status constant; nodes absent from it are skipped when the cache is
        /// compiled.
        /// </summary>
        public Dictionary<int, int> nodeStatus;

    }

}
