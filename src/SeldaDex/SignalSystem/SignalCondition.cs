using System.Collections.Generic;

namespace SeldaDex.SignalSystem
{
    /// <summary>
    /// A named condition: it is met when each of its signals has reached its required value.
    /// </summary>
    public class SignalCondition
    {
        /// <summary>
        /// A condition with no signals yet.
        /// </summary>
        public SignalCondition(string name)
        {
            conditionName = name;
            requiredValues = new Dictionary<string, int>();
        }

        /// <summary>
        /// The name passed to SignalManager.conditionCallback when the condition is met.
        /// </summary>
        public string conditionName;

        /// <summary>
        /// Signal name → the value that signal must reach.
        /// </summary>
        public Dictionary<string, int> requiredValues;

        /// <summary>
        /// Requires the named signal to reach value.
        /// </summary>
        public void PutSignal(string signalName, int value)
        {
            requiredValues[signalName] = value;
        }
    }
}
