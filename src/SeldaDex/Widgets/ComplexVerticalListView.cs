using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SeldaDex.Basics;

namespace SeldaDex.Widgets
{
    /// <summary>
    /// This is a general list view vertical implementation - Complex.
    /// Complex represent that this recyclelist can hold and manager delifferent items with different
    /// placeholder, each time that a new item want to place inside a display window, we will use its
    /// type to find available cache pool to take one out and place it inside the final scroller.
    /// 1) If there is no match cache left, we will create one and place it inside.
    /// 2) When item slide off the scroller and need to recycle, we were put it back to the targeted cache pool,
    ///    according to its' placeholder type.
    /// </summary>
    public class ComplexVerticalListView : BaseComplexListView
    {
        // Spacing between each items
        public float spacing;

        // List height
        protected float listHeight;
        // Viewport view space
        protected float viewportHeight;
        // Slider position in the last frame
        protected float lastSliderPosition;
        // Slider position in the current frame
        protected float currSliderPosition;

        /// <summary>
        /// This virtual method will setup a separate placeholder root to setup a cache transform,
        /// building, and scrolling RectTransform. It also adds a vertical layout group
        /// to display the items inside the slider.
        /// </summary>
        protected override void InitializeContainer()
        {
            var defaultPivot = new Vector2(0, 1);
            viewportHeight = scrollRect.viewport.rect.height;
            contentRoot.anchorMin = defaultPivot;
            contentRoot.anchorMax = Vector2.one;
            contentRoot.pivot = defaultPivot;

            GameObject cacheObject = new GameObject("ObjectCacheRoot");

            cacheRoot = cacheObject.transform;
            cacheRoot.SetParent(contentRoot.parent);
            cacheRoot.localPosition = Vector3.zero;
            cacheRoot.localScale = Vector3.one;

            GameObject tempSliderRoot = new GameObject("SliderRootObject");
            sliderRoot = tempSliderRoot.AddComponent<RectTransform>();
            sliderRoot.SetParent(contentRoot);
            sliderRoot.localScale = Vector3.one;
            sliderRoot.localPosition = Vector3.zero;
            sliderRoot.anchorMin = defaultPivot;
            sliderRoot.anchorMax = Vector2.one;
            sliderRoot.pivot = defaultPivot;
            sliderRoot.anchoredPosition = Vector2.zero;
            sliderRoot.sizeDelta = Vector2.zero;

            scrollRect.horizontal = false;
            scrollRect.vertical = true;

            // Add Layout Group Component
            VerticalLayoutGroup verticalLayout = sliderRoot.gameObject.AddComponent<VerticalLayoutGroup>();

            // Vertical padding is left out because it is counted in listHeight and applied through
            // the slider's offset.
            verticalLayout.padding = new RectOffset(paddingOffset.left, paddingOffset.right, 0, 0);
            verticalLayout.spacing = spacing;
            verticalLayout.childForceExpandWidth = true;
            // The layout sizes each item from its own preferred height, so items of different
            // kinds and heights stack correctly.
            verticalLayout.childControlHeight = true;
            verticalLayout.childControlWidth = true;

            sliderRoot.gameObject.AddComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.PreferredSize;

            PutSliderIntoPosition(paddingOffset.top);

            lastSliderPosition = 0;
        }

        /// <summary>
        /// Recycle all items that is been filled up the position of the slide area.
        /// Frist, we will calculate how many item that we need to recycle according to our slider current position,
        /// then we will use Tail trim if slider position is been changed upper than the last time,
        /// Or use Head trim if slider position is been changed downer than the last time,
        /// In the end, according to item's type, we will place target back to the targeted cache placeholder/pool.
        /// </summary>
        protected override void UpdateRecycle()
        {
            // Skipped when there are no items, the list fits the viewport, or no item is active.
            // The peeks below need a non-empty deque.
            if (baseAdapter == null || baseAdapter.GetCount() <= 0 || listHeight <= viewportHeight || activeDeque.Count <= 0)
            {
                return;
            }

            currSliderPosition = contentRoot.anchoredPosition.y;

            if (currSliderPosition > lastSliderPosition)
            {
                RecycleItem itemTail = activeDeque.PeekTail();

                // Items are appended while the tail is not the final item and it starts above the
                // viewport's bottom edge.
                if (itemTail.itemIndex < baseAdapter.GetCount() - 1
                    && placeholderList[itemTail.itemIndex].itemOffset < currSliderPosition + viewportHeight)
                {
                    int updateTillIndex = FindIndexByPosition(currSliderPosition + viewportHeight);
                    // One buffer item below the visible edge, clamped to the last index.
                    updateTillIndex = Mathf.Min(updateTillIndex + 1, baseAdapter.GetCount() - 1);

                    // Scroll Up
                    for (int i = itemTail.itemIndex + 1; i <= updateTillIndex; i++)
                    {
                        GetSingleItemByIndex(i, false);
                    }
                }

                RecycleItem itemHead = activeDeque.PeekHead();

                // The head is off screen once the item after it starts above the viewport's top
                // edge.
                if (itemHead.itemIndex >= 0
                    && placeholderList[itemHead.itemIndex + 1].itemOffset < currSliderPosition)
                {
                    int updateTillIndex = FindIndexByPosition(currSliderPosition);
                    // One item above the visible top is kept as a buffer.
                    updateTillIndex = Mathf.Max(updateTillIndex - 1, 0);

                    for (int i = itemHead.itemIndex; i < updateTillIndex; i++)
                    {
                        PutItemIntoCache(activeDeque.DequeueHead());
                    }

                    // The layout stacks from the slider's top, so the slider moves to the first
                    // remaining item's offset.
                    PutSliderIntoPosition(placeholderList[updateTillIndex].itemOffset);
                }
            }
            else if (currSliderPosition < lastSliderPosition)
            {
                RecycleItem itemHead = activeDeque.PeekHead();

                // Items can only be added above when the head is not already item 0.
                if (itemHead.itemIndex > 0
                    && placeholderList[itemHead.itemIndex + 1].itemOffset > currSliderPosition)
                {
                    int updateTillIndex = FindIndexByPosition(currSliderPosition);
                    updateTillIndex = Mathf.Max(updateTillIndex - 1, 0);

                    // Scroll Down
                    for (int i = itemHead.itemIndex - 1; i >= updateTillIndex; i--)
                    {
                        // Indexes descend while being pushed onto the head, so the deque stays in
                        // ascending order.
                        GetSingleItemByIndex(i, true);
                    }

                    PutSliderIntoPosition(placeholderList[updateTillIndex].itemOffset);
                }

                RecycleItem itemTail = activeDeque.PeekTail();

                // The tail is dropped once it starts below the viewport's bottom edge.
                if (itemTail.itemIndex < baseAdapter.GetCount() && placeholderList[itemTail.itemIndex].itemOffset > currSliderPosition + viewportHeight)
                {
                    int updateTillIndex = FindIndexByPosition(currSliderPosition + viewportHeight);
                    updateTillIndex = Mathf.Min(updateTillIndex + 1, baseAdapter.GetCount() - 1);

                    // Removes itemTail.itemIndex minus updateTillIndex items from the tail,
                    // leaving one buffer item below the view.
                    for (int i = updateTillIndex + 1; i <= itemTail.itemIndex; i++)
                    {
                        PutItemIntoCache(activeDeque.DequeueTail());
                    }
                }
            }

            lastSliderPosition = currSliderPosition;
        }

        /// <summary>
        /// Fill the slider when scroller go out of the RecycleScroller
        /// This method will place initial item automaticlly by caculate the X & Y offset of the sldier.
        /// 1) update the slider
        /// 2) recalculate the offset of slider according to the current scrooling position.
        /// </summary>
        protected override void UpdateSlider()
        {
            // Active items before updateTillIndex kept their type, so they can be rebound in place
            // instead of being recycled and recreated.
            int updateTillIndex = ResetSlider();

            if (baseAdapter != null && baseAdapter.GetCount() > 0)
            {
                // The stored position lies past the new end, for example after the list shrank.
                // The last viewport height of items is shown and the slider is snapped there.
                if (lastSliderPosition > listHeight - viewportHeight)
                {
                    int initialPosition = FindIndexByPosition(listHeight - viewportHeight);
                    //Recycle Items simple add and remove
                    // Keeps only the active items that will be rebound, those below updateTillIndex.
                    for (int i = activeDeque.Count; i > Mathf.Max(updateTillIndex - initialPosition, 0); i--)
                    {
                        PutItemIntoCache(activeDeque.DequeueTail());
                    }

                    // Trims the tail until every remaining active item maps to an index below the
                    // item count.
                    for (int i = initialPosition + activeDeque.Count; i >= baseAdapter.GetCount(); i--)
                    {
                        //To fix the size change issues
                        PutItemIntoCache(activeDeque.DequeueTail());
                    }

                    // Fill in front of the recycle scroll slider
                    for (int i = initialPosition; i < baseAdapter.GetCount(); i++)
                    {
                        // An active item is reused in place only if its kind is unchanged and a
                        // deque slot exists for it. Any other index gets a fresh item.
                        if (i < updateTillIndex && i - initialPosition < activeDeque.Count)
                        {
                            RecycleItem item = activeDeque[i - initialPosition];
                            item.itemIndex = i;
                            item.itemObject = baseAdapter.GetObject(item.itemObject, i);
                        }
                        else
                        {
                            GetSingleItemByIndex(i, false);
                        }
                    }

                    PutSliderIntoPosition(placeholderList[initialPosition].itemOffset);

                    return;
                }

                int updateTopIndex = FindIndexByPosition(lastSliderPosition);
                int updateBottomIndex = FindIndexByPosition(lastSliderPosition + viewportHeight);

                updateTopIndex = Mathf.Max(updateTopIndex - 1, 0);
                updateBottomIndex = Mathf.Min(updateBottomIndex + 1, baseAdapter.GetCount() - 1);

                //Recycle Items simple add and remove
                // Keeps only the active items that will be rebound, those below updateTillIndex
                // and within the new range.
                for (int i = activeDeque.Count; i > Mathf.Max(Mathf.Min(updateTillIndex, updateBottomIndex + 1) - updateTopIndex, 0); i--)
                {
                    //To fix the size change issues
                    PutItemIntoCache(activeDeque.DequeueTail());
                }

                // Fill in the recycle scroll slider
                for (int i = updateTopIndex; i <= updateBottomIndex; i++)
                {
                    if (i < updateTillIndex && i - updateTopIndex < activeDeque.Count)
                    {
                        RecycleItem item = activeDeque[i - updateTopIndex];
                        item.itemIndex = i;
                        item.itemObject = baseAdapter.GetObject(item.itemObject, i);
                    }
                    else
                    {
                        GetSingleItemByIndex(i, false);
                    }

                }

                PutSliderIntoPosition(placeholderList[updateTopIndex].itemOffset);

                return;
            }
            else
            {
                // Clear all active cell into cache
                for (int i = activeDeque.Count, j = 0; j < i; j++)
                {
                    PutItemIntoCache(activeDeque.DequeueTail());
                }

                PutSliderIntoPosition(paddingOffset.top);
                lastSliderPosition = 0;
            }

        }

        protected virtual void GetSingleItemByIndex(int index, bool head)
        {
            int itemType = baseAdapter.GetObjectType(index);
            RecycleItem item = TakeItemFromCache(itemType);

            item.itemIndex = index;
            item.itemObject = baseAdapter.GetObject(item.itemObject, item.itemIndex);

            PutItemIntoSlider(item, head);

            if (head)
            {
                activeDeque.EnqueueHead(item);
            }
            else
            {
                activeDeque.EnqueueTail(item);
            }
        }

        /// <summary>
        /// Rebuilds one placeholder per item and returns the first index whose type differs from
        /// the previous layout. If none of the shared indexes differ, it returns the new count. For
        /// example, old types [0,0,1] and new [0,1,1,0] give 1.
        /// </summary>
        protected virtual int ResetSlider()
        {
            int updateIndex = -1;
            List<RecycleItemPlaceHolder> newPlaceholderList = new List<RecycleItemPlaceHolder>();

            listHeight = 0;

            // Reset Placeholders of List Items
            if (baseAdapter != null)
            {
                listHeight += paddingOffset.top;

                for (int i = 0; i < baseAdapter.GetCount(); i++)
                {
                    RecycleItemPlaceHolder placeholder = new RecycleItemPlaceHolder();
                    placeholder.itemType = baseAdapter.GetObjectType(i);
                    placeholder.itemSize = baseAdapter.GetObjectSize(i);
                    placeholder.itemOffset = listHeight;

                    // Only indexes present in the old layout can be compared, and only the first
                    // difference is recorded.
                    if (i < placeholderList.Count
                        && updateIndex < 0
                        && placeholderList[i].itemType != placeholder.itemType)
                    {
                        // Update item bound from updateIndex for reusing
                        updateIndex = i;
                    }

                    listHeight += placeholder.itemSize;
                    listHeight += spacing;

                    newPlaceholderList.Add(placeholder);
                }

                listHeight += paddingOffset.bottom;

                if (updateIndex < 0)
                {
                    updateIndex = newPlaceholderList.Count;
                }
            }

            // Recaculate real list size.
            Vector2 containerSize = contentRoot.sizeDelta;
            containerSize.x = 0;
            containerSize.y = listHeight;

            contentRoot.sizeDelta = containerSize;

            // Swapped in last because the comparison above reads the old list.
            placeholderList = newPlaceholderList;

            return updateIndex;
        }

        protected override void PutSliderIntoPosition(float targetOffset)
        {
            Vector2 currSliderPos = sliderRoot.anchoredPosition;
            // The pivot is at the top and UI y points up, so a downward offset becomes a negative
            // anchored y.
            currSliderPos.y = -targetOffset;
            sliderRoot.anchoredPosition = currSliderPos;
        }
    }
}
