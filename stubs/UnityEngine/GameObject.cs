// Stand-in for the Unity engine, which is not rebuilt here: GameObject.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>An object of a scene: name, tag, layer, active state, a Transform and components.</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        internal SceneManager.SceneData sceneData;
        internal bool isAsset;
        private Transform ownTransform;

        /// <summary>Creates an active object in the active scene.</summary>
        public GameObject() : this("New Game Object")
        {
        }

        /// <summary>Creates an active object in the active scene.</summary>
        public GameObject(string name) : this(name, false)
        {
        }

        /// <summary>Creates an active object and adds the given components.</summary>
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        internal GameObject(string name, bool rectTransform)
        {
            this.name = name;
            sceneData = SceneManager.ActiveSceneData;
            ownTransform = rectTransform ? new RectTransform() : new Transform();
            ownTransform.owner = this;
            components.Add(ownTransform);
            EngineLoop.objects.Add(this);
        }

        /// <summary>Tag, "Untagged" by default.</summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>Layer index (see LayerMask.NameToLayer).</summary>
        public int layer { get; set; }

        /// <summary>The object's Transform (a RectTransform once one was added).</summary>
        public Transform transform => ownTransform;

        /// <summary>This object.</summary>
        public GameObject gameObject => this;

        /// <summary>The object's own active flag.</summary>
        public bool activeSelf => activeFlag;

        /// <summary>Active itself and every parent active.</summary>
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = ownTransform; t != null; t = t.parentTransform)
                {
                    if (!t.gameObject.activeFlag)
                    {
                        return false;
                    }
                }
                return !isDestroyed;
            }
        }

        /// <summary>The scene the object belongs to.</summary>
        public Scene scene => new Scene(sceneData);

        /// <summary>Activates or deactivates; sends Awake/OnEnable or OnDisable to the affected behaviours.</summary>
        public void SetActive(bool value)
        {
            if (activeFlag == value)
            {
                return;
            }
            if (value)
            {
                activeFlag = true;
                EngineLoop.Activate(this);
            }
            else
            {
                activeFlag = false;
                EngineLoop.SendDisable(this);
            }
        }

        /// <summary>Adds a component of type T; a behaviour gets Awake now when the object is active.</summary>
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds a component of the given type (and the components it requires).</summary>
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(req.m_Type0) == null)
                {
                    AddComponent(req.m_Type0);
                }
            }
            if (componentType == typeof(RectTransform) && !(ownTransform is RectTransform))
            {
                RectTransform rect = new RectTransform();
                ownTransform.CopyValuesTo(rect);
                rect.owner = this;
                ownTransform.ReplaceWith(rect);
                components[components.IndexOf(ownTransform)] = rect;
                ownTransform = rect;
                return rect;
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            if (activeInHierarchy && !isAsset)
            {
                EngineLoop.Wake(c);
            }
            return c;
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                EngineLoop.behaviours.Add(mb);
            }
        }

        /// <summary>First component of type T (class or interface), or null.</summary>
        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.isDestroyed)
                {
                    return t;
                }
            }
            return default;
        }

        /// <summary>First component of the given type, or null.</summary>
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.isDestroyed)
                {
                    return c;
                }
            }
            return null;
        }

        /// <summary>Every component of type T on this object.</summary>
        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t && !c.isDestroyed)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        /// <summary>First component of type T on this object or its ancestors.</summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = ownTransform; t != null; t = t.parentTransform)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default;
        }

        /// <summary>Finds an active object by name, or by path "a/b" from a root.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject g in EngineLoop.objects.ToArray())
            {
                if (g.isDestroyed || g.isAsset || !g.activeInHierarchy)
                {
                    continue;
                }
                if (name.Contains('/'))
                {
                    if (g.transform.parent == null)
                    {
                        Transform t = g.transform.Find(name.Substring(name.IndexOf('/') + 1));
                        if (name.StartsWith(g.name + "/") && t != null && t.gameObject.activeInHierarchy)
                        {
                            return t.gameObject;
                        }
                    }
                }
                else if (g.name == name)
                {
                    return g;
                }
            }
            return null;
        }

        /// <summary>This object and every descendant, depth first.</summary>
        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (Transform child in ownTransform.children.ToArray())
            {
                foreach (GameObject g in child.gameObject.Subtree())
                {
                    yield return g;
                }
            }
        }
    }
}
