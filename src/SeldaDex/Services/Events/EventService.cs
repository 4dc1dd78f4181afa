using System;
using System.Collections.Generic;

namespace SeldaDex.Services.Events
{
    /// <summary>
    /// Routes EventMessages to the view registered under the target tag.
    /// </summary>
    public class EventService
    {
        private static EventService instance;

        private readonly Dictionary<string, Action<EventMessage>> handlers = new Dictionary<string, Action<EventMessage>>();

        /// <summary>
        /// The shared service, created on first use.
        /// </summary>
        public static EventService Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new EventService();
                }
                return instance;
            }
        }

        /// <summary>
        /// Registers the handler that receives events sent to the tag.
        /// </summary>
        public void RegisterHandler(string tag, Action<EventMessage> handler)
        {
            handlers[tag] = handler;
        }

        /// <summary>
        /// Removes the handler of the tag.
        /// </summary>
        public void UnregisterHandler(string tag)
        {
            handlers.Remove(tag);
        }

        /// <summary>
        /// Delivers the message to the target's handler at once. A target that no longer exists
        /// gets nothing.
        /// </summary>
        public void SendEvent(string targetTag, EventMessage msg)
        {
            if (handlers.TryGetValue(targetTag, out Action<EventMessage> handler))
            {
                handler(msg);
            }
        }
    }
}
