// Stand-in for the Unity engine, which is not rebuilt here: the base of every engine object.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Base of engine objects; a destroyed object compares equal to null, as in Unity.</summary>
    public class Object
    {
        private static int nextInstanceId;
        private readonly int instanceId = ++nextInstanceId;
        private string objectName = "";

        /// <summary>Set once the object has been destroyed.</summary>
        internal bool isDestroyed;

        /// <summary>Name of the object (a component shares its GameObject's name).</summary>
        public string name
        {
            get => GetObjectName();
            set => SetObjectName(value);
        }

        internal virtual string GetObjectName() => objectName;

        internal virtual void SetObjectName(string value) => objectName = value;

        /// <summary>Unique id of this object.</summary>
        public int GetInstanceID() => instanceId;

        /// <summary>True for a null reference or a destroyed object.</summary>
        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.isDestroyed;

        /// <summary>Unity equality: destroyed objects equal null.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a);
            bool bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        /// <summary>Negated Unity equality.</summary>
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>True when the object exists and is not destroyed.</summary>
        public static implicit operator bool(Object o) => !IsNull(o);

        /// <summary>Unity equality against another object or null.</summary>
        public override bool Equals(object other)
        {
            if (other == null)
            {
                return isDestroyed;
            }
            return other is Object o && this == o;
        }

        /// <summary>Instance id.</summary>
        public override int GetHashCode() => instanceId;

        /// <summary>The object's name and type.</summary>
        public override string ToString() => $"{name} ({GetType().FullName})";

        /// <summary>Destroys the object at the end of the current frame.</summary>
        public static void Destroy(Object obj)
        {
            EngineLoop.QueueDestroy(obj);
        }

        /// <summary>Keeps a root object (or a root object's component) alive across scene loads; as in Unity, other objects only get a warning.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            foreach (GameObject g in go.Subtree())
            {
                g.sceneData = SceneManager.DontDestroyScene;
            }
        }

        /// <summary>Copies a GameObject (with its hierarchy) or a component's GameObject.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original);
        }
    }

    /// <summary>Declares a component that the behaviour needs on its GameObject; added with it.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>The required component type.</summary>
        public Type m_Type0;

        /// <summary>Requires the given component type.</summary>
        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    /// <summary>
    /// Deep copy of a GameObject hierarchy for Instantiate. As Unity's serializer does, a script's
    /// public fields are copied (serializable classes, arrays and lists deeply);
    /// references to objects inside the copied hierarchy point to the copies. Events and other
    /// fields are left as the new component's constructor made them.
    /// </summary>
    internal static class Cloner
    {
        private static readonly object Skip = new object();

        /// <summary>Copies the original's GameObject hierarchy and returns the copy matching original.</summary>
        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            if (source == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject root = CopyObjects(source, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, pair.Value, map);
                }
            }
            foreach (GameObject g in root.Subtree())
            {
                g.isAsset = false;
            }
            EngineLoop.Activate(root);
            return map[original];
        }

        /// <summary>Creates dormant copies of the objects, transforms and components; fills the map.</summary>
        private static GameObject CopyObjects(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform);
            copy.isAsset = true;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeFlag = source.activeFlag;
            map[source] = copy;
            Transform st = source.transform;
            Transform ct = copy.transform;
            st.CopyValuesTo(ct);
            map[st] = ct;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.isDestroyed)
                {
                    continue;
                }
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b)
                {
                    ((Behaviour)cc).enabledFlag = b.enabledFlag;
                }
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in st.children)
            {
                GameObject childCopy = CopyObjects(child.gameObject, map);
                childCopy.transform.SetParent(ct, false);
            }
            return copy;
        }

        /// <summary>
        /// Copies the serialized fields declared below the engine's base classes: on scripts the public
        /// ones, on engine components every settable one.
        /// </summary>
        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Object) && t != typeof(Component)
                && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (engineType || f.IsPublic)
                        && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false);
                    if (!serialized || typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    object value = CopyValue(f.GetValue(source), map, engineType);
                    if (value != Skip)
                    {
                        f.SetValue(target, value);
                    }
                }
            }
        }

        /// <summary>A copy of a field value as Unity's serializer would make it, or Skip.</summary>
        private static object CopyValue(object value, Dictionary<Object, Object> map, bool shallowOthers)
        {
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (value is Array arr)
            {
                Array copy = Array.CreateInstance(value.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    object item = CopyValue(arr.GetValue(i), map, shallowOthers);
                    copy.SetValue(item == Skip ? null : item, i);
                }
                return copy;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                System.Collections.IList copy = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (object item in (System.Collections.IList)value)
                {
                    object c = CopyValue(item, map, shallowOthers);
                    copy.Add(c == Skip ? null : c);
                }
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !(value is Delegate))
            {
                object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                    ? Activator.CreateInstance(type, true)
                    : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, map);
                return copy;
            }
            return shallowOthers ? value : Skip;
        }
    }
}
