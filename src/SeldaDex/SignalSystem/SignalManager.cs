using System;
using System.Collections.Generic;
using UnityEngine;

namespace SeldaDex.SignalSystem
{
    /// <summary>
    /// Holds signal values and the conditions over them. When a signal changes, every condition
    /// that uses it and whose signals have all reached their required values is reported
    /// through conditionCallback with its name.
    /// </summary>
    public class SignalManager : MonoBehaviour
    {
        /// <summary>
        /// The manager of the running game, set in Awake.
        /// </summary>
        public static SignalManager Instance { get; private set; }

        /// <summary>
        /// Called with the name of each condition that a signal change has met.
        /// </summary>
        public Action<string> conditionCallback;

        private readonly Dictionary<string, SignalData> signals = new Dictionary<string, SignalData>();
        private readonly Dictionary<string, SignalCondition> conditions = new Dictionary<string, SignalCondition>();

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Adds the signal, or replaces the one of the same name, with its value.
        /// </summary>
        public void PutSignal(SignalData data)
        {
            signals[data.signalName] = data;
        }

        /// <summary>
        /// Adds the condition, or replaces the one of the same name.
        /// </summary>
        public void PutCondition(SignalCondition condition)
        {
            conditions[condition.conditionName] = condition;
        }

        /// <summary>
        /// Sets the value of a signal added with PutSignal, then reports the conditions on that
        /// signal that are now met.
        /// </summary>
        public void PutSignalValue(string signalName, int value)
        {
            signals[signalName].signalValue = value;
            foreach (SignalCondition condition in conditions.Values)
            {
                if (condition.requiredValues.ContainsKey(signalName) && IsConditionMet(condition))
                {
                    conditionCallback?.Invoke(condition.conditionName);
                }
            }
        }

        private bool IsConditionMet(SignalCondition condition)
        {
            foreach (KeyValuePair<string, int> required in condition.requiredValues)
            {
                if (signals[required.Key].signalValue < required.Value)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
