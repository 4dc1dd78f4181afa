using System;
using System.Collections.Generic;
using SeldaDex.Services.Events;

namespace SeldaDex.Views
{
    /// <summary>
    /// Routes the WindowClose answers a view receives to the callback registered for the window
    /// that sent them.
    /// </summary>
    public class WindowCallbackProcessor
    {
        private readonly Dictionary<string, Action<EventMessage>> callbacks = new Dictionary<string, Action<EventMessage>>();

        /// <summary>
        /// Sets the callback for answers from the window with the identifier.
        /// </summary>
        public void RegisterWindowCallback(string windowIdentifier, Action<EventMessage> callback)
        {
            callbacks[windowIdentifier] = callback;
        }

        /// <summary>
        /// Calls the matching callback if the event is a window's answer; other events are ignored.
        /// </summary>
        public void ProcessEvent(EventMessage e)
        {
            if (e.Type == EventType.WindowClose && e.Content == "CallbackWindow"
                && callbacks.TryGetValue(e.GetExtra<string>("WindowIdentifier"), out Action<EventMessage> callback))
            {
                callback(e);
            }
        }
    }
}
