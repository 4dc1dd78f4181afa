using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SeldaDex.Basics;

namespace SeldaDex.Views
{
    /// <summary>
    /// A strip of item icons that scrolls sideways; the item at the centre is the selected one and
    /// its title is shown in "Title". Item i sits at i * itemWidth inside "Content", so a content
    /// offset of -i * itemWidth centres it. Each icon is the sprite at the Resources path
    /// identifier + number, e.g. "ElementIcon_2".
    /// </summary>
    public class HorizontalScrollerSelector : BaseWidget, IDragHandler
    {
        /// <summary>
        /// Distance between neighbouring items.
        /// </summary>
        public float itemWidth = 100f;

        /// <summary>
        /// Called with the item's number when scrolling brings another item to the centre.
        /// </summary>
        public event Action<int> itemSelectListener;

        private RectTransform contentRoot;
        private Text titleText;
        private List<BaseItemData> itemData;
        private float contentOffset;
        private int currentIndex;

        /// <summary>
        /// Finds the content root and the title.
        /// </summary>
        protected override void LoadViews()
        {
            base.LoadViews();

            contentRoot = FindComponent<RectTransform>("Content");
            titleText = FindComponent<Text>("Title");
        }

        /// <summary>
        /// Keeps the item list; the icons are made on the next UpdateViews.
        /// </summary>
        public void SetupData(List<BaseItemData> data)
        {
            itemData = data;
        }

        /// <summary>
        /// Makes an icon, with its sprite, for every item that has none yet.
        /// </summary>
        public override void UpdateViews()
        {
            base.UpdateViews();

            for (int i = contentRoot.childCount; i < itemData.Count; i++)
            {
                RectTransform item = new GameObject("Item").AddComponent<RectTransform>();
                item.SetParent(contentRoot);
                item.anchoredPosition = new Vector2(i * itemWidth, 0f);
                item.gameObject.AddComponent<Image>().sprite = Resources.Load<Sprite>(itemData[i].identifier + itemData[i].number);
            }
            PlaceContent();
        }

        /// <summary>
        /// Centres the item with this number without calling the listener.
        /// </summary>
        public void SetupCurrentSelect(int number)
        {
            currentIndex = itemData.FindIndex(data => data.number == number);
            contentOffset = -currentIndex * itemWidth;
            PlaceContent();
        }

        /// <summary>
        /// Scrolls the content by delta, between the first and the last item. A negative delta
        /// brings later items to the centre. Once another item is nearest the centre it becomes
        /// the selected one and the listener is called with its number.
        /// </summary>
        public void MoveContent(float delta)
        {
            contentOffset = Math.Clamp(contentOffset + delta, -(itemData.Count - 1) * itemWidth, 0f);
            int index = (int)Math.Round(-contentOffset / itemWidth);
            bool changed = index != currentIndex;
            currentIndex = index;
            PlaceContent();
            if (changed)
            {
                itemSelectListener?.Invoke(itemData[index].number);
            }
        }

        /// <summary>
        /// Dragging scrolls the content with the pointer.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            MoveContent(eventData.delta.x);
        }

        private void PlaceContent()
        {
            contentRoot.anchoredPosition = new Vector2(contentOffset, 0f);
            titleText.text = itemData[currentIndex].title;
        }
    }
}
