using UnityEngine;
using UnityEngine.UI;

namespace SeldaDex.Basics
{
    /// <summary>
    /// Base of the simple list views: one kind of item of one size, laid out by a layout group
    /// in the ScrollRect's content. PreLoad checks the item prefab and sets exceptionFlag when it
    /// lacks something; otherwise the container is set up right after PreLoad.
    /// </summary>
    public abstract class BaseSimpleListView : BaseView
    {
        /// <summary>
        /// The item prefab; it carries a LayoutElement with the item size and a BaseItem.
        /// </summary>
        public GameObject itemPrefab;

        /// <summary>
        /// Padding around the items.
        /// </summary>
        public RectOffset paddingOffset = new RectOffset();

        /// <summary>
        /// Set by PreLoad when the item prefab is unusable; the container is then not set up.
        /// </summary>
        protected bool exceptionFlag;

        /// <summary>
        /// The ScrollRect on this object.
        /// </summary>
        protected ScrollRect scrollRect;

        /// <summary>
        /// The ScrollRect's content, which holds the items.
        /// </summary>
        protected RectTransform contentRoot;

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
        /// Sets up the container after PreLoad, unless PreLoad set exceptionFlag.
        /// </summary>
        protected override void LoadViews()
        {
            base.LoadViews();
            if (!exceptionFlag)
            {
                InitializeContainer();
            }
        }

        /// <summary>
        /// Sets up the content and its layout for the item size read in PreLoad.
        /// </summary>
        protected abstract void InitializeContainer();

        /// <summary>
        /// Index of the first visible item at the current scroll position.
        /// </summary>
        protected abstract int GetCurrentPosition();
    }
}
