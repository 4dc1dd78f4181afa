using System;
using UnityEngine;

namespace SeldaDex.Basics
{
    /// <summary>
    /// Supplies a complex list view with its items: how many, each one's type and height, and the
    /// object that shows it.
    /// </summary>
    public abstract class BaseListAdapter
    {
        // Rebuilds the bound list view; set by BaseComplexListView.SetAdapter
        internal Action dataChanged;

        /// <summary>
        /// Number of items.
        /// </summary>
        public abstract int GetCount();

        /// <summary>
        /// Type of the item at the index; objects are reused only between items of one type.
        /// </summary>
        public abstract int GetObjectType(int index);

        /// <summary>
        /// Height of the item at the index.
        /// </summary>
        public abstract float GetObjectSize(int index);

        /// <summary>
        /// Binds the item at the index to the reused object, or to a new one when reuse is null,
        /// and returns it.
        /// </summary>
        public abstract GameObject GetObject(GameObject reuse, int index);

        /// <summary>
        /// Makes the bound list view rebuild from the current data.
        /// </summary>
        public void NotifyDataChanged()
        {
            dataChanged?.Invoke();
        }
    }
}
