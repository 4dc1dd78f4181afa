using System;
using System.Collections.Generic;

namespace SeldaDex.Services.Broadcast
{
    /// <summary>
    /// Delivers broadcasts synchronously to every receiver whose filter names the action.
    /// </summary>
    public class BroadcastService
    {
        private static BroadcastService instance;

        private readonly List<KeyValuePair<BroadcastFilter, Action<BroadcastInformation>>> receivers =
            new List<KeyValuePair<BroadcastFilter, Action<BroadcastInformation>>>();

        /// <summary>
        /// The shared service, created on first use.
        /// </summary>
        public static BroadcastService Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new BroadcastService();
                }
                return instance;
            }
        }

        /// <summary>
        /// Adds a receiver for the actions named by the filter.
        /// </summary>
        public void RegisterReceiver(BroadcastFilter filter, Action<BroadcastInformation> callback)
        {
            receivers.Add(new KeyValuePair<BroadcastFilter, Action<BroadcastInformation>>(filter, callback));
        }

        /// <summary>
        /// Removes every registration of the callback.
        /// </summary>
        public void UnregisterReceiver(Action<BroadcastInformation> callback)
        {
            receivers.RemoveAll(pair => pair.Value == callback);
        }

        /// <summary>
        /// Hands the message to each matching receiver before returning. Receivers added or removed
        /// by a handler take effect from the next broadcast.
        /// </summary>
        public void BroadcastInformation(SeldaDex.Services.Broadcast.BroadcastInformation msg)
        {
            foreach (var pair in receivers.ToArray())
            {
                if (pair.Key.HasAction(msg.BroadcastAction))
                {
                    pair.Value(msg);
                }
            }
        }
    }
}
