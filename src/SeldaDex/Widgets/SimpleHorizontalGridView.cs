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
    public class SimpleHorizontalGridView : Basics.BaseSimpleListView
    {
        // Item rows count of the grid
        public int rowCount = 4;
        // Size of viewport
        protected float viewSize;
        // Size of item
        protected Vector2 itemSize;
        // Spacing between each items
        public Vector2 spacing;

        /// <summary>
        /// The item prefab needs a LayoutElement, whose preferred size sets the cell size, and a
        /// BaseItem. A missing prefab is only logged, while the other two cases throw. Each case
        /// sets exceptionFlag.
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
            // itemHeight is the height left for the rows. For example, a viewport 400 high
            // with padding 10 + 10, spacing.y 5 and rowCount 4 gives (400 - 20 - 15) / 4 = 91.25.
            float itemHeight = scrollRect.viewport.rect.height - paddingOffset.top - paddingOffset.bottom - spacing.y * (rowCount - 1);
            itemSize.y = itemHeight / rowCount;

            var defaultPivot = new Vector2(0, 1);

            // Anchored to the left edge and stretched vertically, so a zero sizeDelta makes the
            // height match the parent.
            contentRoot.anchorMin = Vector2.zero;
            contentRoot.anchorMax = defaultPivot;
            contentRoot.pivot = defaultPivot;
            contentRoot.sizeDelta = Vector2.zero;

            scrollRect.horizontal = true;
            scrollRect.vertical = false;

            // Add Layout Group Component
            GridLayoutGroup gridLayout = contentRoot.gameObject.AddComponent<GridLayoutGroup>();

            gridLayout.cellSize = itemSize;
            gridLayout.padding = paddingOffset;
            gridLayout.spacing = spacing;
            // Cells fill each column top to bottom before moving right, which matches the
            // column-based position below.
            gridLayout.startAxis = GridLayoutGroup.Axis.Vertical;
            gridLayout.constraint = GridLayoutGroup.Constraint.FixedRowCount;
            gridLayout.constraintCount = rowCount;

            contentRoot.gameObject.AddComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;

            viewSize = scrollRect.viewport.rect.width;
        }

        protected override int GetCurrentPosition()
        {
            // First visible item index: whole columns scrolled past times rowCount. For example, x
            // = -250 with width 100 and spacing 20 gives 2 columns, which is index 8 with 4 rows.
            return ((int)(Mathf.Abs(contentRoot.localPosition.x) / (itemSize.x + spacing.x)) * rowCount);
        }
    }
}
