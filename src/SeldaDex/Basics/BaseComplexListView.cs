using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SeldaDex.Basics
{
    /// <summary>
    /// Base of the recycle list views. Only the items near the viewport exist, in activeDeque in
    /// index order under sliderRoot; items that scroll away go back to a cache pool per item type
    /// under cacheRoot and are reused for later indexes of that type. The adapter supplies the
    /// data; UpdateSlider rebuilds on SetAdapter and NotifyDataChanged, UpdateRecycle runs every
    /// frame and follows the scroll position.
    /// </summary>
    public abstract class BaseComplexListView : BaseView
    {
        /// <summary>
        /// Padding around the items.
        /// </summary>
        public RectOffset paddingOffset = new RectOffset();

        /// <summary>
        /// The ScrollRect on this object.
        /// </summary>
        protected ScrollRect scrollRect;

        /// <summary>
        /// The ScrollRect's content; its size gives the scroll range.
        /// </summary>
        protected RectTransform contentRoot;

        /// <summary>
        /// Holds the idle items.
        /// </summary>
        protected Transform cacheRoot;

        /// <summary>
        /// Holds the active items, moved to where the first of them belongs.
        /// </summary>
        protected RectTransform sliderRoot;

        /// <summary>
        /// The data source.
        /// </summary>
        protected BaseListAdapter baseAdapter;

        /// <summary>
        /// The active items in index order.
        /// </summary>
        protected RecycleDeque<RecycleItem> activeDeque = new RecycleDeque<RecycleItem>();

        /// <summary>
        /// Layout of each index (each row in a grid).
        /// </summary>
        protected List<RecycleItemPlaceHolder> placeholderList = new List<RecycleItemPlaceHolder>();

        // Idle items by item type
        private readonly Dictionary<int, Stack<RecycleItem>> cachePools = new Dictionary<int, Stack<RecycleItem>>();
        // Set once the container exists; an adapter set earlier is shown then
        private bool isContainerReady;

        /// <summary>
        /// Binds the adapter and shows its data.
        /// </summary>
        public void SetAdapter(BaseListAdapter adapter)
        {
            baseAdapter = adapter;
            adapter.dataChanged = UpdateSlider;
            if (isContainerReady)
            {
                UpdateSlider();
            }
        }

        /// <summary>
        /// Finds the ScrollRect and its content.
        /// </summary>
        protected override void LoadMembers()
        {
            base.LoadMembers();
            scrollRect = GetComponent<ScrollRect>();
            contentRoot = scrollRect.content;
        }

        /// <summary>
        /// Sets up the container, and shows an adapter that the owner set before this view loaded.
        /// </summary>
        protected override void LoadViews()
        {
            base.LoadViews();
            InitializeContainer();
            isContainerReady = true;
            if (baseAdapter != null)
            {
                UpdateSlider();
            }
        }

        /// <summary>
        /// Follows the scroll position every frame.
        /// </summary>
        protected override void OnUpdate()
        {
            base.OnUpdate();
            UpdateRecycle();
        }

        /// <summary>
        /// Creates the cache root and the slider root with its layout.
        /// </summary>
        protected abstract void InitializeContainer();

        /// <summary>
        /// Adds items that scrolled into view and caches those that scrolled out.
        /// </summary>
        protected abstract void UpdateRecycle();

        /// <summary>
        /// Rebuilds the layout and the active items from the adapter.
        /// </summary>
        protected abstract void UpdateSlider();

        /// <summary>
        /// Moves the slider down to the offset from the top of the list.
        /// </summary>
        protected abstract void PutSliderIntoPosition(float targetOffset);

        /// <summary>
        /// Index into placeholderList whose span holds the offset from the top, clamped to the
        /// first and last index.
        /// </summary>
        protected int FindIndexByPosition(float offset)
        {
            int index = 0;
            while (index + 1 < placeholderList.Count && placeholderList[index + 1].itemOffset <= offset)
            {
                index++;
            }
            return index;
        }

        /// <summary>
        /// An idle item of the type, or a new one without an object, which the adapter then
        /// creates.
        /// </summary>
        protected RecycleItem TakeItemFromCache(int itemType)
        {
            if (cachePools.TryGetValue(itemType, out Stack<RecycleItem> pool) && pool.Count > 0)
            {
                return pool.Pop();
            }
            return new RecycleItem { itemType = itemType };
        }

        /// <summary>
        /// Returns the item to the pool of its type, hidden under cacheRoot. Null is ignored, as
        /// callers may dequeue from an empty deque.
        /// </summary>
        protected void PutItemIntoCache(RecycleItem item)
        {
            if (item == null)
            {
                return;
            }

            item.itemObject.SetActive(false);
            item.itemObject.transform.SetParent(cacheRoot, false);

            if (!cachePools.TryGetValue(item.itemType, out Stack<RecycleItem> pool))
            {
                pool = new Stack<RecycleItem>();
                cachePools[item.itemType] = pool;
            }
            pool.Push(item);
        }

        /// <summary>
        /// Shows the item under sliderRoot, first when head, else last.
        /// </summary>
        protected void PutItemIntoSlider(RecycleItem item, bool head)
        {
            Transform itemTransform = item.itemObject.transform;
            itemTransform.SetParent(sliderRoot, false);
            if (head)
            {
                itemTransform.SetAsFirstSibling();
            }
            else
            {
                itemTransform.SetAsLastSibling();
            }
            item.itemObject.SetActive(true);
        }
    }
}
