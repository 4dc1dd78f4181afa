/*
 * Shows a horizontally scrolling list of one item kind. PreLoad takes the item width from the
 * prefab's LayoutElement and checks for BaseItem. InitializeContainer pins the content to the left
 * edge with a HorizontalLayoutGroup and a width-fitting ContentSizeFitter. GetCurrentPosition
 * turns the scroll offset into the index of the first visible item.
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
    public class SimpleHorizontalListView : Basics.BaseSimpleListView
    {
        // Spacing between each items
        public float spacing;
        // Size of viewport
        protected float viewSize;
        // Size of each item
        protected float itemSize;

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
                // The preferred width, together with spacing, is the step used by
                // GetCurrentPosition.
                itemSize = styleElement.preferredWidth;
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
            scrollRect.horizontal = true;
            scrollRect.vertical = false;

            var defaultPivot = new Vector2(0, 1);

            // The content spans the viewport's height along its left edge, with its pivot at the
            // top-left corner.
            contentRoot.anchorMin = Vector2.zero;
            contentRoot.anchorMax = defaultPivot;
            contentRoot.pivot = defaultPivot;
            contentRoot.sizeDelta = Vector2.zero;

            scrollRect.horizontal = true;
            scrollRect.vertical = false;
            // Add Layout Group Component
            HorizontalLayoutGroup horizontalLayout = contentRoot.gameObject.AddComponent<HorizontalLayoutGroup>();
            horizontalLayout.padding = paddingOffset;
            horizontalLayout.spacing = spacing;
            horizontalLayout.childForceExpandHeight = true;
            horizontalLayout.childControlHeight = true;
            horizontalLayout.childControlWidth = true;

            // The content's width grows with its children so the scroll range covers every item.
            contentRoot.gameObject.AddComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;

            viewSize = scrollRect.viewport.rect.width;
        }

        protected override int GetCurrentPosition()
        {
            // For example, x = -530 with itemSize 100 and spacing 6 gives 530 / 106 = 5.
            return ((int)(Mathf.Abs(contentRoot.anchoredPosition.x) / (itemSize + spacing)));
        }
    }
}
