using System.Collections.Generic;

namespace SeldaDex.Services.Events
{
    /// <summary>
    /// A message addressed to one view by its tag, with a type, a content tag and named extras.
    /// </summary>
    public class EventMessage
    {
        private readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        /// <summary>
        /// The kind of event.
        /// </summary>
        public EventType Type { get; private set; }

        /// <summary>
        /// What the event is about, e.g. "CallbackWindow".
        /// </summary>
        public string Content { get; private set; }

        /// <summary>
        /// Creates a message with no extras.
        /// </summary>
        public EventMessage(EventType type, string content)
        {
            Type = type;
            Content = content;
        }

        /// <summary>
        /// Stores an extra value under the key.
        /// </summary>
        public void PutExtra(string key, object value)
        {
            extras[key] = value;
        }

        /// <summary>
        /// Reads an extra value, or default(T) when absent.
        /// </summary>
        public T GetExtra<T>(string key)
        {
            return extras.TryGetValue(key, out object value) ? (T)value : default(T);
        }
    }
}
