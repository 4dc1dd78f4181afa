// Stand-in for the Unity engine, which is not rebuilt here: UnityEvent and UnityAction.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>A callback without arguments.</summary>
    public delegate void UnityAction();

    /// <summary>A callback with one argument.</summary>
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Base of the events; holds runtime listeners.</summary>
    public abstract class UnityEventBase
    {
    }

    /// <summary>An event without arguments.</summary>
    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        /// <summary>Adds a listener.</summary>
        public void AddListener(UnityAction call) => listeners.Add(call);

        /// <summary>Removes every listener.</summary>
        public void RemoveAllListeners() => listeners.Clear();

        /// <summary>Calls every listener in order.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }

    /// <summary>An event with one argument.</summary>
    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        /// <summary>Adds a listener.</summary>
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        /// <summary>Removes every listener.</summary>
        public void RemoveAllListeners() => listeners.Clear();

        /// <summary>Calls every listener in order.</summary>
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}
