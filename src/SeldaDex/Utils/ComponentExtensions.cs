using UnityEngine;

namespace SeldaDex.Utils
{
    /// <summary>
    /// Extension helpers on components and strings.
    /// </summary>
    public static class ComponentExtensions
    {
        /// <summary>
        /// The component T on the child at path ("a/b") under this component's transform, or null
        /// when there is no such child.
        /// </summary>
        public static T FindComponent<T>(this Component component, string path)
        {
            Transform child = component.transform.Find(path);
            return child == null ? default(T) : child.GetComponent<T>();
        }

        /// <summary>
        /// True when the string is neither null nor empty.
        /// </summary>
        public static bool HasData(this string text)
        {
            return !string.IsNullOrEmpty(text);
        }

        /// <summary>
        /// Starts a chain of calls that run in order on this behaviour, from the next frame.
        /// </summary>
        public static CallChain StartChain(this MonoBehaviour behaviour)
        {
            return new CallChain(behaviour);
        }
    }
}
