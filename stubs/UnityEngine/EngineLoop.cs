// Stand-in for the Unity engine, which is not rebuilt here: this class stands in for the engine's
// player loop. The host (a start-up example or a test) calls Step to run one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Stand-in for the engine's player loop (stand-in only, not a Unity API): sends the messages
    /// (Awake, OnEnable, Start, Update, OnDisable, OnDestroy), runs coroutines after Update, destroys
    /// objects at the end of the frame and activates loaded scenes.
    /// </summary>
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Object> pendingDestroys = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Runs one frame: advances Time by deltaTime (scaled by Time.timeScale), activates a loaded
        /// scene, sends Start to new behaviours, the trigger messages, Update to every active enabled
        /// one, resumes coroutines, then destroys what was destroyed during the frame.
        /// </summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            SceneManager.ActivatePending();
            RunStarts();
            Physics2D.UpdateTriggers();
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && mb.enableSent && !mb.isDestroyed)
                {
                    Send(mb, "Update");
                }
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                foreach (Coroutine c in mb.coroutines.ToArray())
                {
                    if (!c.isDone && c.IsReady())
                    {
                        c.Advance();
                    }
                }
            }
            while (pendingDestroys.Count > 0)
            {
                Object target = pendingDestroys[0];
                pendingDestroys.RemoveAt(0);
                DestroyNow(target);
            }
        }

        /// <summary>Steps frames of dt seconds until the given seconds of unscaled time have passed.</summary>
        public static void Run(float seconds, float dt = 1f / 60f)
        {
            int frames = (int)Math.Ceiling(seconds / dt - 1e-4);
            for (int i = 0; i < frames; i++)
            {
                Step(dt);
            }
        }

        /// <summary>
        /// Destroys every object and clears the scenes, the asset table, input, logs, the event
        /// system selection and Time (timeScale back to 1), for test isolation.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            behaviours.Clear();
            pendingDestroys.Clear();
            SceneManager.Reset();
            AssetTable.Clear();
            Input.Clear();
            Time.Reset();
            EventSystem.current = null;
            Application.isQuitRequested = false;
            Debug.Logs.Clear();
        }

        /// <summary>Sends Start to every awake, active and enabled behaviour that has not started yet.</summary>
        private static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (!mb.started && mb.enableSent && !mb.isDestroyed)
                    {
                        mb.started = true;
                        any = true;
                        object result = Send(mb, "Start");
                        if (result is IEnumerator routine)
                        {
                            mb.StartCoroutine(routine);
                        }
                    }
                }
            }
        }

        /// <summary>Awake (once) and OnEnable for a component added to an active object.</summary>
        internal static void Wake(Component c)
        {
            if (c is MonoBehaviour mb && !mb.isDestroyed)
            {
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    Send(mb, "Awake");
                }
                if (mb.enabledFlag && !mb.enableSent && !mb.isDestroyed && mb.owner.activeInHierarchy)
                {
                    mb.enableSent = true;
                    Send(mb, "OnEnable");
                }
            }
        }

        /// <summary>Wakes every behaviour under go that is now active in the hierarchy.</summary>
        internal static void Activate(GameObject go)
        {
            if (go.isAsset || !go.activeInHierarchy)
            {
                return;
            }
            foreach (GameObject g in go.Subtree())
            {
                if (g.activeInHierarchy)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        Wake(c);
                    }
                }
            }
        }

        /// <summary>Sends OnDisable (and stops coroutines) for behaviours under go that are no longer active.</summary>
        internal static void SendDisable(GameObject go)
        {
            foreach (GameObject g in go.Subtree())
            {
                if (g.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in g.components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        mb.StopAllCoroutines();
                        if (mb.enableSent)
                        {
                            mb.enableSent = false;
                            Send(mb, "OnDisable");
                        }
                    }
                }
            }
        }

        /// <summary>OnEnable/OnDisable after a behaviour's enabled flag changed.</summary>
        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || mb.owner == null || mb.owner.isAsset || !mb.owner.activeInHierarchy)
            {
                return;
            }
            if (mb.enabledFlag)
            {
                Wake(mb);
            }
            else if (mb.enableSent)
            {
                mb.enableSent = false;
                Send(mb, "OnDisable");
            }
        }

        /// <summary>Queues a destroy for the end of the frame.</summary>
        internal static void QueueDestroy(Object obj)
        {
            if (!ReferenceEquals(obj, null))
            {
                pendingDestroys.Add(obj);
            }
        }

        /// <summary>Destroys an object now: OnDisable and OnDestroy, children included, then it equals null.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.isDestroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                List<GameObject> subtree = new List<GameObject>(go.Subtree());
                foreach (GameObject g in subtree)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        DestroyComponent(c);
                    }
                }
                foreach (GameObject g in subtree)
                {
                    g.isDestroyed = true;
                    objects.Remove(g);
                }
                go.transform.parentTransform?.children.Remove(go.transform);
                go.transform.parentTransform = null;
            }
            else if (obj is Transform t)
            {
                DestroyNow(t.gameObject);
            }
            else if (obj is Component comp)
            {
                DestroyComponent(comp);
                comp.owner.components.Remove(comp);
            }
            else
            {
                obj.isDestroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                if (mb.enableSent)
                {
                    mb.enableSent = false;
                    Send(mb, "OnDisable");
                }
                if (mb.awoken)
                {
                    Send(mb, "OnDestroy");
                }
                behaviours.Remove(mb);
            }
            c.isDestroyed = true;
        }

        /// <summary>Sends a trigger message with the other collider to every behaviour of the collider's object.</summary>
        internal static void SendTrigger(Collider2D collider, string message, Collider2D other)
        {
            foreach (Component c in collider.owner.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.isDestroyed)
                {
                    Send(mb, message, other);
                }
            }
        }

        /// <summary>
        /// Calls a message method (public or private, found by name) if the behaviour's type has one;
        /// a trigger message takes the other collider.
        /// </summary>
        private static object Send(MonoBehaviour mb, string message, Collider2D other = null)
        {
            bool hasOther = !ReferenceEquals(other, null);
            MethodInfo method = FindMessage(mb.GetType(), message, hasOther ? new[] { typeof(Collider2D) } : Type.EmptyTypes);
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(mb, hasOther ? new object[] { other } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        private static MethodInfo FindMessage(Type type, string message, Type[] parameters)
        {
            if (messageCache.TryGetValue((type, message), out MethodInfo cached))
            {
                return cached;
            }
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, parameters, null);
                if (found != null)
                {
                    break;
                }
            }
            messageCache[(type, message)] = found;
            return found;
        }
    }
}
