/*
 * Shows a vertically scrolling grid of one item kind in a fixed number of columns. PreLoad reads
 * the cell size from the prefab's LayoutElement and checks for BaseItem. InitializeContainer
 * replaces the cell width so colCount columns fill the viewport. GetCurrentPosition turns the
 * vertical scroll offset into the index of the first item in the top visible row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SeldaDex.Widgets
{
    /// <summary>
    /// This is a general list view implementation - Simple.
    /// Simple represent that this recyclelist only contains one kind of items,
    /// with one kind of cache, and one kind of item size.
    /// </summary>
    public class SimpleVerticalGridView : Basics.BaseSimpleListView
    {
        // Sub Lists col count in each row
        public int colCount = 4;
        // Size of viewport
        protected float viewSize;
        // Size of item
        protected Vector2 itemSize;
        // Spacing between each items
        public Vector2 spacing;

        /// <summary>
        /// A missing prefab only logs and returns, while missing components throw; both set
        /// exceptionFlag.
        /// </summary>
        protected override void PreLoad()
        {
            if (itemPrefab == null)
            {
                exceptionFlag = true;
                Utils.LogUtils.LogError("No Item Prefab Set for List Object - " + gameObject.name);
                return;
            }

            LayoutElement styleElement = itemPrefab.GetComponent<LayoutElement>();

            if (styleElement != null)
            {
                // Only the height stays as read; the width is recomputed in InitializeContainer.
                itemSize = new Vector2(styleElement.preferredWidth, styleElement.preferredHeight);
            }
            else
            {
                exceptionFlag = true;
                throw new NotSupportedException("Item need LayoutElement Component!");
            }

            if (itemPrefab.GetComponent<Basics.BaseItem>() == null)
            {
                exceptionFlag = true;
                throw new NotSupportedException("Item need BaseItem Component!");
            }
        }

        protected override void InitializeContainer()
        {
            float itemWidth = scrollRect.viewport.rect.width - paddingOffset.left - paddingOffset.right - spacing.x * (colCount - 1);
            // For example, width 500 with padding 10 + 10, spacing.x 8 and colCount 4 gives (500 -
            // 20 - 24) / 4 = 114.
            itemSize.x = itemWidth / colCount;

            var defaultPivot = new Vector2(0, 1);

            // The content stretches across the top edge with a top-left pivot, so its rows grow
            // downward.
            contentRoot.anchorMin = defaultPivot;
            contentRoot.anchorMax = Vector2.one;
            contentRoot.pivot = defaultPivot;
            contentRoot.sizeDelta = Vector2.zero;

            scrollRect.horizontal = false;
            scrollRect.vertical = true;

            // Add Layout Group Component
            GridLayoutGroup gridLayout = contentRoot.gameObject.AddComponent<GridLayoutGroup>();

            gridLayout.cellSize = itemSize;
            gridLayout.padding = paddingOffset;
            gridLayout.spacing = spacing;
            gridLayout.startAxis = GridLayoutGroup.Axis.Horizontal;
            gridLayout.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            gridLayout.constraintCount = colCount;

            // The content's height grows with its rows so the scroll range covers every item.
            contentRoot.gameObject.AddComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.PreferredSize;
            
            viewSize = scrollRect.viewport.rect.height;
        }

        protected override int GetCurrentPosition()
        {
            // For example, y = 260 with itemSize.y 80 and spacing.y 10 gives row 2, and times
            // colCount 4 gives item 8.
            return ((int)(Mathf.Abs(contentRoot.localPosition.y) / (itemSize.y + spacing.y)) * colCount);
        }
    }
}
