using System.Collections.Generic;

namespace SeldaDex.Services.Broadcast
{
    /// <summary>
    /// A broadcast message: an action, a content tag under that action, and named extras.
    /// </summary>
    public class BroadcastInformation
    {
        private readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        /// <summary>
        /// The action that receivers filter on.
        /// </summary>
        public string BroadcastAction { get; private set; }

        /// <summary>
        /// What happened under the action.
        /// </summary>
        public string BroadcastContent { get; private set; }

        /// <summary>
        /// Creates a message with the given action and content and no extras.
        /// </summary>
        public static BroadcastInformation CreateInformation(string action, string content)
        {
            return new BroadcastInformation { BroadcastAction = action, BroadcastContent = content };
        }

        /// <summary>
        /// Stores a string extra.
        /// </summary>
        public void PutStringExtra(string key, string value)
        {
            extras[key] = value;
        }

        /// <summary>
        /// Stores an integer extra.
        /// </summary>
        public void PutIntegerExtra(string key, int value)
        {
            extras[key] = value;
        }

        /// <summary>
        /// Stores a float extra.
        /// </summary>
        public void PutFloatExtra(string key, float value)
        {
            extras[key] = value;
        }

        /// <summary>
        /// Reads a string extra, or null when absent.
        /// </summary>
        public string GetStringExtra(string key)
        {
            return GetExtra<string>(key);
        }

        /// <summary>
        /// Reads an integer extra, or 0 when absent.
        /// </summary>
        public int GetIntegerExtra(string key)
        {
            return GetExtra<int>(key);
        }

        /// <summary>
        /// Reads a float extra, or 0 when absent.
        /// </summary>
        public float GetFloatExtra(string key)
        {
            return GetExtra<float>(key);
        }

        private T GetExtra<T>(string key)
        {
            return extras.TryGetValue(key, out object value) ? (T)value : default(T);
        }
    }
}
