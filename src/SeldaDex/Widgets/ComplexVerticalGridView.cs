/*
 * Shows a vertically scrolling grid in which only the rows near the viewport hold live item
 * objects, and those items are reused by type as rows scroll in and out. InitializeContainer
 * builds a cache root beside the content and a slider RectTransform inside it, and the slider
 * carries a GridLayoutGroup. ResetSlider builds one placeholder per row, holding its top offset
 * and height, and sizes the content to the total height. UpdateSlider fills the slider for the
 * saved scroll position. UpdateRecycle compares the content's y with lastSliderPosition to add
 * rows at one end of activeDeque and return rows at the other end to the cache. After either
 * change the slider is moved to the top row's offset. activeDeque keeps items in ascending index
 * order, with the lowest index at the head.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SeldaDex.Basics;

namespace SeldaDex.Widgets
{
    /// <summary>
    /// This item recycle list can display both vertical 2/3/... grid list with multi column 
    /// </summary>
    public class ComplexVerticalGridView : BaseComplexListView
    {
        // Sub Lists col count in each row
        public int colCount = 4;
        // Spacing between each items
        public Vector2 spacing;

        // Cell size shared by all grid items; the height is the average row height
        protected Vector2 cellSize = Vector2.zero;
        // A simple way to determine how many rows have to be created inside a scrollview
        protected int rowCount;
        // The height of the sub list
        protected float gridHeight;
        // A reference of the scrollview viewport's height
        protected float viewportHeight;
        // The last position of grid slider
        protected float lastSliderPosition;
        // The current position of grid slider
        protected float currSliderPosition;

        protected override void InitializeContainer()
        {
            var defaultPivot = new Vector2(0, 1);

            viewportHeight = scrollRect.viewport.rect.height;

            // Divides the width left after padding and gaps evenly. For example, a viewport 500
            // wide with padding 10 + 10, spacing.x 8 and colCount 4 gives (500 - 20 - 24) / 4 =
            // 114.
            cellSize.x = (scrollRect.viewport.rect.width - paddingOffset.left - paddingOffset.right - spacing.x * (colCount - 1)) / colCount;

            // The content stretches across the top edge with a top-left pivot, so its sizeDelta.x
            // of 0 means full width and its anchoredPosition.y grows as later rows scroll into
            // view.
            contentRoot.anchorMin = defaultPivot;
            contentRoot.anchorMax = Vector2.one;
            contentRoot.pivot = defaultPivot;

            GameObject tempCacheRoot = new GameObject("ObjectCacheRoot");

            cacheRoot = tempCacheRoot.transform;
            // Cached items sit under the viewport rather than the slider, so the grid layout never
            // places them.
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
            GridLayoutGroup gridLayout = sliderRoot.gameObject.AddComponent<GridLayoutGroup>();

            // Top and bottom padding are left out here because the vertical place of the slider
            // comes from the placeholder offsets, which already include paddingOffset.top.
            gridLayout.padding = new RectOffset(paddingOffset.left, paddingOffset.right, 0, 0);
            gridLayout.spacing = spacing;
            gridLayout.startAxis = GridLayoutGroup.Axis.Horizontal;
            gridLayout.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            gridLayout.constraintCount = colCount;

            // The slider's height follows only its live rows; the full scroll height is set on
            // contentRoot in ResetSlider.
            sliderRoot.gameObject.AddComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.PreferredSize;
      
            // Matches the offset of row 0, which starts after the top padding.
            PutSliderIntoPosition(paddingOffset.top);

            lastSliderPosition = 0;
        }

        protected override void UpdateRecycle()
        {
            // Nothing is recycled when there are no items, when the whole grid fits in the
            // viewport (every row stays live) or when no item is active.
            if (baseAdapter == null || baseAdapter.GetCount() <= 0 || gridHeight <= viewportHeight || activeDeque.Count <= 0)
            {
                return;
            }

            currSliderPosition = contentRoot.anchoredPosition.y;

            // The content has moved up since the last call, so later rows may need adding below
            // and early rows removing above.
            if (currSliderPosition > lastSliderPosition)
            {
                RecycleItem itemTail = activeDeque.PeekTail();
                // Rows are derived from item indexes; for example, index 13 with colCount 4 is row
                // 3.
                int itemTailRow = itemTail.itemIndex / colCount;

                // Rows are added only if items remain past the tail and the tail row's top is
                // already above the viewport bottom.
                if (itemTail.itemIndex < baseAdapter.GetCount() - 1
                    && placeholderList[itemTailRow].itemOffset < currSliderPosition + viewportHeight)
                {
                    int updateTillIndex = FindIndexByPosition(currSliderPosition + viewportHeight);
                    // Keeps one extra row below the viewport as a margin, clamped to the last row.
                    updateTillIndex = Mathf.Min(updateTillIndex + 1, rowCount - 1);

                    // Scroll Up
                    for (int i = itemTailRow + 1; i <= updateTillIndex; i++)
                    {
                        for (int j = 0; j < colCount; j++)
                        {
                            int itemIndex = i * colCount + j;
                            // A partial last row stops by itself because GetSingleItemByIndex
                            // returns for indexes past the count; with 10 items and 4 columns, row
                            // 2 binds only 8 and 9.
                            GetSingleItemByIndex(itemIndex, false);
                        }
                    }
                }

                RecycleItem itemHead = activeDeque.PeekHead();
                int itemHeadRow = itemHead.itemIndex / colCount;

                // Removal starts once the row after the head row begins above the viewport top,
                // meaning the head row has scrolled fully out.
                if (itemHead.itemIndex >= 0
                    && placeholderList[itemHeadRow + 1].itemOffset < currSliderPosition)
                {
                    int updateTillIndex = FindIndexByPosition(currSliderPosition);
                    // Keeps one row above the viewport as a margin.
                    updateTillIndex = Mathf.Max(updateTillIndex - 1, 0);

                    for (int i = itemHeadRow; i < updateTillIndex; i++)
                    {
                        for (int j = 0; j < colCount; j++)
                        {
                            // Each removed row takes colCount items off the head.
                            PutItemIntoCache(activeDeque.DequeueHead());
                        }
                    }

                    // The grid layout packs rows from the slider top, so the slider must drop to
                    // the new first row's offset or the remaining rows would jump up.
                    PutSliderIntoPosition(placeholderList[updateTillIndex].itemOffset);
                }
            }
            else if (currSliderPosition < lastSliderPosition)
            {
                RecycleItem itemHead = activeDeque.PeekHead();
                int itemHeadRow = itemHead.itemIndex / colCount;
                
                // Rows are added above only when the head is not item 0 and the head row's lower
                // neighbour still starts below the viewport top.
                if (itemHead.itemIndex > 0
                    && placeholderList[itemHeadRow + 1].itemOffset > currSliderPosition)
                {
                    int updateTillIndex = FindIndexByPosition(currSliderPosition);
                    updateTillIndex = Mathf.Max(updateTillIndex - 1, 0);

                    // Scroll Down
                    for (int i = itemHeadRow - 1; i >= updateTillIndex; i--)
                    {
                        // Columns run right to left because each item goes onto the head; this
                        // keeps the deque in ascending index order.
                        for (int j = colCount - 1; j >= 0; j--)
                        {
                            int itemIndex = i * colCount + j;
                            GetSingleItemByIndex(itemIndex, true);
                        }
                    }

                    // Lifts the slider to the new first row so the added rows appear above the
                    // ones already shown.
                    PutSliderIntoPosition(placeholderList[updateTillIndex].itemOffset);
                }

                RecycleItem itemTail = activeDeque.PeekTail();
                int itemTailRow = itemTail.itemIndex / colCount;

                // Rows are removed when the tail row's top lies below the viewport bottom.
                if (itemTail.itemIndex < baseAdapter.GetCount() && placeholderList[itemTailRow].itemOffset > currSliderPosition + viewportHeight)
                {
                    int updateTillIndex = FindIndexByPosition(currSliderPosition + viewportHeight);
                    // Keeps one row below the viewport as a margin.
                    updateTillIndex = Mathf.Min(updateTillIndex + 1, rowCount - 1);

                    for (int i = itemTailRow; i >= updateTillIndex + 1; i--)
                    {
                        for (int j = colCount - 1; j >= 0; j--)
                        {
                            // Skips the empty slots of a partial last row, so only real items are
                            // dequeued; with 10 items and 4 columns, row 2 removes two items.
                            if (i * colCount + j < baseAdapter.GetCount())
                            {
                                PutItemIntoCache(activeDeque.DequeueTail());
                            }
                        }
                    }
                }
            }
              
            // Stores the position so the next call can tell the scroll direction.
            lastSliderPosition = currSliderPosition;
        }

        protected override void UpdateSlider()
        {
            // ResetSlider also returns every active item to the cache, so each branch below fills
            // the slider from nothing.
            ResetSlider();

            if (baseAdapter != null && baseAdapter.GetCount() > 0)
            {
                // The saved position is past the new maximum scroll, for example after the list
                // shrank. With gridHeight 1000 and a viewport of 400, a position of 700 is past
                // 600, so filling starts from the row at 600 and runs to the end.
                if (lastSliderPosition > gridHeight - viewportHeight)
                {
                    int initialPosition = FindIndexByPosition(gridHeight - viewportHeight);

                    // Fill in front of the recycle scroll slider
                    for (int i = initialPosition; i < rowCount; i++)
                    {
                        for (int j = 0; j < colCount; j++)
                        {
                            int itemIndex = i * colCount + j;

                            // Stops at the item count inside a partial last row.
                            if (itemIndex >= baseAdapter.GetCount())
                            {
                                break;
                            }

                            GetSingleItemByIndex(itemIndex, false);
                        }
                    }

                    PutSliderIntoPosition(placeholderList[initialPosition].itemOffset);

                    return;
                }
                
                int updateTopIndex = FindIndexByPosition(lastSliderPosition);
                int updateBottomIndex = FindIndexByPosition(lastSliderPosition+viewportHeight);

                // Widens the range by one row above and one row below the viewport.
                updateTopIndex = Mathf.Max(updateTopIndex - 1, 0);
                updateBottomIndex = Mathf.Min(updateBottomIndex + 1, baseAdapter.GetCount() - 1);

                for (int i = updateTopIndex; i <= updateBottomIndex; i++)
                {
                    for (int j = 0; j < colCount; j++)
                    {
                        int itemIndex = i * colCount + j;

                        if (itemIndex >= baseAdapter.GetCount())
                        {
                            break;
                        }

                        GetSingleItemByIndex(itemIndex, false);
                    }
                }

                PutSliderIntoPosition(placeholderList[updateTopIndex].itemOffset);

                return;
            }

            
            // With no adapter or no items, the slider returns to the top and the saved position is
            // cleared.
            PutSliderIntoPosition(paddingOffset.top);
            lastSliderPosition = 0;
        }

        /// <summary>
        /// Takes a pooled item for the index's type and binds it through the adapter, passing in
        /// the old object for reuse. It then places the item in the slider and adds it to the head
        /// or tail of activeDeque. Indexes at or past the count are ignored.
        /// </summary>
        protected virtual void GetSingleItemByIndex(int index, bool head)
        {
            if (index >= baseAdapter.GetCount())
            {
                return;
            }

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
        /// Offsets accumulate from the top padding. For example, with padding top 10, spacing.y 5
        /// and rows of 100 and 140, the offsets are 10 and 115, and gridHeight is 10 + 105 + 145
        /// plus the bottom padding.
        /// </summary>
        protected virtual void ResetSlider()
        {
            placeholderList.Clear();

            gridHeight = 0;
            cellSize.y = 0;

            // Reset Grid
            if (baseAdapter != null)
            {
                gridHeight += paddingOffset.top;

                for (int i = 0; i < baseAdapter.GetCount(); i++)
                {
                    // Each row uses the size of its first item
                    if (i % colCount == 0)
                    {
                        RecycleItemPlaceHolder placeholder = new RecycleItemPlaceHolder();
                        placeholder.itemSize = baseAdapter.GetObjectSize(i);
                        placeholder.itemOffset = gridHeight;
                        gridHeight += placeholder.itemSize;
                        gridHeight += spacing.y;

                        cellSize.y += placeholder.itemSize;

                        placeholderList.Add(placeholder);
                    }
                }

                // Rounds up so a partial row counts; 10 items with 4 columns give 2 + 1 = 3.
                rowCount = baseAdapter.GetCount() / colCount + (baseAdapter.GetCount() % colCount == 0 ? 0 : 1);

                gridHeight += paddingOffset.bottom;
            }

            Vector2 containerSize = contentRoot.sizeDelta;
            containerSize.x = 0;
            containerSize.y = gridHeight;

            // Sets the scrollable height to the full grid, while the slider itself only spans the
            // live rows.
            contentRoot.sizeDelta = containerSize;

            // Every active item goes back to its cache before the grid is refilled.
            while (activeDeque.Count > 0)
            {
                PutItemIntoCache(activeDeque.DequeueTail());
            }

            // A grid layout has one cell size, so every row is drawn at the average height. For
            // example, rows of 100 and 140 give a height of 120. With no rows the height stays 0.
            cellSize.y /= Mathf.Max(placeholderList.Count, 1);

            // The GridLayoutGroup is the one added in InitializeContainer, so this must run after
            // it.
            sliderRoot.GetComponent<GridLayoutGroup>().cellSize = cellSize;

        }

        /// <summary>
        /// Offsets are measured downward from the content top, while the anchored y axis points up,
        /// so the offset is negated.
        /// </summary>
        protected override void PutSliderIntoPosition(float targetOffset)
        {
            Vector2 currSliderPos = sliderRoot.anchoredPosition;
            currSliderPos.y = -targetOffset;
            sliderRoot.anchoredPosition = currSliderPos;
        }

    }
}
