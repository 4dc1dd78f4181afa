namespace SeldaDex.Views
{
    /// <summary>
    /// One row of a selection list.
    /// </summary>
    public class BaseItemData
    {
        /// <summary>
        /// The value the row stands for, e.g. an element or weapon number.
        /// </summary>
        public int number;

        /// <summary>
        /// The row's identifier, e.g. the number as text or an icon name prefix.
        /// </summary>
        public string identifier;

        /// <summary>
        /// The text shown on the row.
        /// </summary>
        public string title;

        /// <summary>
        /// Whether the row is the current choice.
        /// </summary>
        public bool isSelected;
    }
}
