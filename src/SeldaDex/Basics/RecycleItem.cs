using UnityEngine;

namespace SeldaDex.Basics
{
    /// <summary>
    /// An item object of a recycle list, with the index it shows and its type, which picks the
    /// cache pool it goes back to.
    /// </summary>
    public class RecycleItem
    {
        /// <summary>
        /// The adapter type of the item; items are only reused for indexes of the same type.
        /// </summary>
        public int itemType;

        /// <summary>
        /// The data index the item shows.
        /// </summary>
        public int itemIndex;

        /// <summary>
        /// The item's object, as returned by the adapter.
        /// </summary>
        public GameObject itemObject;
    }
}
