namespace SeldaDex.Basics
{
    /// <summary>
    /// Layout of one index (an item, or a row in a grid) of a recycle list.
    /// </summary>
    public class RecycleItemPlaceHolder
    {
        /// <summary>
        /// The adapter type at this index.
        /// </summary>
        public int itemType;

        /// <summary>
        /// Height of the item or row.
        /// </summary>
        public float itemSize;

        /// <summary>
        /// Distance from the top of the list to the item or row.
        /// </summary>
        public float itemOffset;
    }
}
