using System;
using System.Collections.Generic;
using UnityEngine;
using SeldaDex.Services.Broadcast;

namespace SeldaDex.Basics
{
    /// <summary>
    /// Base of the framework's behaviours. It turns the engine messages into hooks (OnAwake,
    /// OnStart, OnLazyLoad, OnUpdate, Release), runs registered update functions and deferred
    /// actions, and keeps the broadcast receivers it registered so they are dropped on destroy.
    /// </summary>
    public abstract class BaseObject : MonoBehaviour
    {
        // Update functions sorted by order; equal orders keep their registration order
        private readonly List<KeyValuePair<int, Action>> updateFunctions = new List<KeyValuePair<int, Action>>();
        // Broadcast receivers registered by this object
        private readonly List<Action<BroadcastInformation>> receivers = new List<Action<BroadcastInformation>>();
        // ExecuteNext actions with the frame they are due in
        private readonly List<KeyValuePair<float, Action>> nextActions = new List<KeyValuePair<float, Action>>();
        // ExecuteDelay actions with their due time in unscaled seconds
        private readonly List<KeyValuePair<float, Action>> delayActions = new List<KeyValuePair<float, Action>>();
        // Frame of Start; OnLazyLoad waits for a later frame
        private int startFrame;
        private bool isStarted;
        private bool isLazyLoaded;

        /// <summary>
        /// The object's unique tag, the address that events and window callbacks are sent to.
        /// </summary>
        public ObjectIdentifier identifier { get; private set; }

        /// <summary>
        /// The shared broadcast service.
        /// </summary>
        protected BroadcastService broadcastService
        {
            get { return BroadcastService.Instance; }
        }

        private void Awake()
        {
            // A parent view may have woken this object already (see WakeEarly).
            if (identifier != null)
            {
                return;
            }
            // The framework is set up before the hook, so overrides that skip base still work.
            identifier = new ObjectIdentifier(GetType().Name);
            OnAwake();
            LoadObject();
        }

        /// <summary>
        /// Runs this object's Awake now unless it has run; the engine's own Awake then does nothing.
        /// </summary>
        internal void WakeEarly()
        {
            Awake();
        }

        private void Start()
        {
            OnStart();
            startFrame = Time.frameCount;
            isStarted = true;
        }

        private void Update()
        {
            // Every object's Start of the previous frame has run by now.
            if (isStarted && !isLazyLoaded && Time.frameCount > startFrame)
            {
                isLazyLoaded = true;
                OnLazyLoad();
            }

            RunDueActions(nextActions, Time.frameCount);
            RunDueActions(delayActions, Time.unscaledTime);

            OnUpdate();

            foreach (var function in updateFunctions.ToArray())
            {
                function.Value();
            }
        }

        private void OnDestroy()
        {
            Release();
        }

        /// <summary>
        /// Framework loading that runs in Awake right after OnAwake (the view hooks).
        /// </summary>
        private protected virtual void LoadObject()
        {
        }

        /// <summary>
        /// Runs in Awake.
        /// </summary>
        protected virtual void OnAwake()
        {
        }

        /// <summary>
        /// Runs in Start.
        /// </summary>
        protected virtual void OnStart()
        {
        }

        /// <summary>
        /// Runs once, in the first frame after Start, so every object present at Start has
        /// loaded and started.
        /// </summary>
        protected virtual void OnLazyLoad()
        {
        }

        /// <summary>
        /// Runs every frame, before the registered update functions.
        /// </summary>
        protected virtual void OnUpdate()
        {
        }

        /// <summary>
        /// Runs on destroy: drops the broadcast receivers, update functions and pending actions.
        /// </summary>
        protected virtual void Release()
        {
            foreach (var receiver in receivers)
            {
                broadcastService.UnregisterReceiver(receiver);
            }
            receivers.Clear();
            updateFunctions.Clear();
            nextActions.Clear();
            delayActions.Clear();
        }

        /// <summary>
        /// Adds a function that runs every frame after OnUpdate, lower orders first.
        /// </summary>
        protected void RegisterUpdateFunction(int order, Action function)
        {
            int index = updateFunctions.FindLastIndex(pair => pair.Key <= order) + 1;
            updateFunctions.Insert(index, new KeyValuePair<int, Action>(order, function));
        }

        /// <summary>
        /// Registers a broadcast receiver that is dropped again in Release.
        /// </summary>
        protected void RegisterBroadcastReceiver(BroadcastFilter filter, Action<BroadcastInformation> receiver)
        {
            broadcastService.RegisterReceiver(filter, receiver);
            receivers.Add(receiver);
        }

        /// <summary>
        /// Runs the action in the next frame's update.
        /// </summary>
        protected void ExecuteNext(Action action)
        {
            nextActions.Add(new KeyValuePair<float, Action>(Time.frameCount + 1, action));
        }

        /// <summary>
        /// Runs the action after the given seconds of unscaled time, so it also fires while the
        /// game is paused.
        /// </summary>
        protected void ExecuteDelay(float seconds, Action action)
        {
            delayActions.Add(new KeyValuePair<float, Action>(Time.unscaledTime + seconds, action));
        }

        /// <summary>
        /// The component T on the object at the path under this object's transform, e.g.
        /// "WindowContent/ButtonArea/ExitButton", or null when there is no such object.
        /// </summary>
        protected T FindComponent<T>(string relativePath)
        {
            return Utils.ComponentExtensions.FindComponent<T>(this, relativePath);
        }

        // Runs and removes the actions whose key has been reached.
        private static void RunDueActions(List<KeyValuePair<float, Action>> actions, float now)
        {
            var dueActions = actions.FindAll(pair => pair.Key <= now);
            actions.RemoveAll(pair => pair.Key <= now);
            foreach (var pair in dueActions)
            {
                pair.Value();
            }
        }
    }
}
