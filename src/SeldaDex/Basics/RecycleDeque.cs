using System.Collections.Generic;

namespace SeldaDex.Basics
{
    /// <summary>
    /// A double-ended queue of a list's active items in index order. Dequeuing from an empty
    /// deque returns null.
    /// </summary>
    public class RecycleDeque<T> where T : class
    {
        private readonly List<T> items = new List<T>();

        /// <summary>
        /// Number of items.
        /// </summary>
        public int Count
        {
            get { return items.Count; }
        }

        /// <summary>
        /// The item at the position from the head.
        /// </summary>
        public T this[int index]
        {
            get { return items[index]; }
        }

        /// <summary>
        /// The first item, or null when empty.
        /// </summary>
        public T PeekHead()
        {
            return items.Count > 0 ? items[0] : null;
        }

        /// <summary>
        /// The last item, or null when empty.
        /// </summary>
        public T PeekTail()
        {
            return items.Count > 0 ? items[items.Count - 1] : null;
        }

        /// <summary>
        /// Removes and returns the first item, or null when empty.
        /// </summary>
        public T DequeueHead()
        {
            T item = PeekHead();
            if (item != null)
            {
                items.RemoveAt(0);
            }
            return item;
        }

        /// <summary>
        /// Removes and returns the last item, or null when empty.
        /// </summary>
        public T DequeueTail()
        {
            T item = PeekTail();
            if (item != null)
            {
                items.RemoveAt(items.Count - 1);
            }
            return item;
        }

        /// <summary>
        /// Adds an item before the first one.
        /// </summary>
        public void EnqueueHead(T item)
        {
            items.Insert(0, item);
        }

        /// <summary>
        /// Adds an item after the last one.
        /// </summary>
        public void EnqueueTail(T item)
        {
            items.Add(item);
        }
    }
}
