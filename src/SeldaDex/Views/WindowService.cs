using System.Collections.Generic;
using UnityEngine;

namespace SeldaDex.Views
{
    /// <summary>
    /// Keeps the windows of the loaded scenes by identifier and opens them on request.
    /// </summary>
    public class WindowService
    {
        private static WindowService instance;

        private readonly Dictionary<string, ViewWindow> windows = new Dictionary<string, ViewWindow>();

        /// <summary>
        /// The shared service, created on first use.
        /// </summary>
        public static WindowService Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new WindowService();
                }
                return instance;
            }
        }

        /// <summary>
        /// Registers a window under its identifier.
        /// </summary>
        public void RegisterWindow(string windowIdentifier, ViewWindow window)
        {
            windows[windowIdentifier] = window;
        }

        /// <summary>
        /// Removes the window, unless another one has taken its identifier since.
        /// </summary>
        public void UnregisterWindow(string windowIdentifier, ViewWindow window)
        {
            if (windows.TryGetValue(windowIdentifier, out ViewWindow current) && current == window)
            {
                windows.Remove(windowIdentifier);
            }
        }

        /// <summary>
        /// Opens the window for the requester, handing it the input data. A window that is not in
        /// the loaded scenes is logged.
        /// </summary>
        public void RequestWindow(string windowIdentifier, string requesterTag, Dictionary<string, object> inputData)
        {
            if (!windows.TryGetValue(windowIdentifier, out ViewWindow window))
            {
                Debug.LogError("Window not registered - " + windowIdentifier);
                return;
            }
            window.OpenWindow(requesterTag, inputData);
        }
    }
}
