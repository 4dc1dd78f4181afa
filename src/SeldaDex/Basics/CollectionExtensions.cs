using System.Collections.Generic;

namespace SeldaDex.Basics
{
    /// <summary>
    /// Small helpers on collections.
    /// </summary>
    public static class CollectionExtensions
    {
        /// <summary>
        /// The last element of the list; the list must not be empty.
        /// </summary>
        public static T GetLast<T>(this List<T> list)
        {
            return list[list.Count - 1];
        }

        /// <summary>
        /// The first element the sequence yields, or the default value when it is empty.
        /// </summary>
        public static T PickFirst<T>(this IEnumerable<T> source)
        {
            foreach (T item in source)
            {
                return item;
            }
            return default(T);
        }
    }
}
