// Stand-in for the Unity engine, which is not rebuilt here: Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A part attached to a GameObject.</summary>
    public class Component : Object
    {
        internal GameObject owner;

        /// <summary>The GameObject this component is attached to.</summary>
        public GameObject gameObject => owner;

        /// <summary>The GameObject's Transform.</summary>
        public Transform transform => owner.transform;

        /// <summary>The GameObject's tag.</summary>
        public string tag
        {
            get => owner.tag;
            set => owner.tag = value;
        }

        internal override string GetObjectName() => owner != null ? owner.name : base.GetObjectName();

        internal override void SetObjectName(string value)
        {
            if (owner != null)
            {
                owner.name = value;
            }
            else
            {
                base.SetObjectName(value);
            }
        }

        /// <summary>First component of type T (class or interface) on the same GameObject, or null.</summary>
        public T GetComponent<T>() => owner.GetComponent<T>();

        /// <summary>First component of the given type on the same GameObject, or null.</summary>
        public Component GetComponent(Type type) => owner.GetComponent(type);

        /// <summary>Every component of type T on the same GameObject and its active descendants, depth first.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            foreach (GameObject g in owner.Subtree())
            {
                if (g.activeInHierarchy)
                {
                    found.AddRange(g.GetComponents<T>());
                }
            }
            return found.ToArray();
        }
    }

    /// <summary>A component that can be enabled and disabled.</summary>
    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        /// <summary>Enabled flag; a MonoBehaviour gets OnEnable/OnDisable when this changes while active.</summary>
        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                EngineLoop.EnabledChanged(this);
            }
        }
    }

    /// <summary>Base of scripts: receives Awake, OnEnable, Start, Update, OnDisable and OnDestroy, and runs coroutines.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool enableSent;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>Starts a coroutine; it runs now up to its first yield, then after Update each frame.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!owner.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            coroutines.Add(c);
            c.Advance();
            return c;
        }

        /// <summary>Stops every coroutine of this behaviour, nested ones included.</summary>
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                c.Stop();
            }
            coroutines.Clear();
        }
    }
}
