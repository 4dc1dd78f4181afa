using System;
using UnityEngine;
using SeldaDex.Services.Events;

namespace SeldaDex.Basics
{
    /// <summary>
    /// Base of UI views. During Awake it registers with the event service under its tag, wakes its
    /// child views, then runs LoadMembers, PreLoad, LoadViews and PostLoad. It shows and hides itself
    /// through a CanvasGroup with a short fade in unscaled time, so it keeps updating while hidden.
    /// </summary>
    public class BaseView : BaseObject
    {
        // Length of the show and hide fade, in unscaled seconds
        private const float AnimationTime = 0.2f;

        private CanvasGroup canvasGroup;
        // Fade time left; above zero while animating
        private float animationLeft;
        // Alpha at the start of the running fade
        private float animationFrom;
        // Runs once the running fade ends
        private Action animationDone;

        /// <summary>
        /// Whether the view is shown or being shown.
        /// </summary>
        public bool isVisible { get; private set; }

        /// <summary>
        /// Whether a show or hide fade is running.
        /// </summary>
        public bool IsAnimating
        {
            get { return animationLeft > 0f; }
        }

        /// <summary>
        /// Frame time in unscaled seconds, so view timers keep running while the game is paused.
        /// </summary>
        protected float activeDeltaTime
        {
            get { return Time.unscaledDeltaTime; }
        }

        /// <summary>
        /// The view's own RectTransform.
        /// </summary>
        protected RectTransform viewTransform { get; private set; }

        /// <summary>
        /// Sets up the view, registers it for events, then runs the load hooks in order.
        /// </summary>
        private protected override void LoadObject()
        {
            viewTransform = GetComponent<RectTransform>();
            canvasGroup = GetComponent<CanvasGroup>();
            if (canvasGroup == null)
            {
                canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }
            isVisible = true;
            EventService.Instance.RegisterHandler(identifier.TagName, HandleEvent);
            RegisterUpdateFunction(int.MinValue, UpdateAnimation);

            // The engine wakes a scene's objects in no set order: the child views load first, so
            // the load hooks may use them.
            foreach (BaseView child in GetComponentsInChildren<BaseView>())
            {
                child.WakeEarly();
            }

            LoadMembers();
            PreLoad();
            LoadViews();
            PostLoad();
        }

        /// <summary>
        /// Also removes the view from the event service.
        /// </summary>
        protected override void Release()
        {
            EventService.Instance.UnregisterHandler(identifier.TagName);
            base.Release();
        }

        /// <summary>
        /// First load step: create members such as collections, timers and processors.
        /// </summary>
        protected virtual void LoadMembers()
        {
        }

        /// <summary>
        /// Second load step: objects that the views need.
        /// </summary>
        protected virtual void PreLoad()
        {
        }

        /// <summary>
        /// Third load step: find the child views and wire their listeners.
        /// </summary>
        protected virtual void LoadViews()
        {
        }

        /// <summary>
        /// Last load step: work that needs members and views, such as receivers and the start state.
        /// </summary>
        protected virtual void PostLoad()
        {
        }

        /// <summary>
        /// Refreshes the view: BeforeUpdate rebuilds the data, then UpdateViews shows it.
        /// </summary>
        public void NotifyUpdate()
        {
            BeforeUpdate();
            UpdateViews();
        }

        /// <summary>
        /// Rebuilds the view's data before UpdateViews.
        /// </summary>
        protected virtual void BeforeUpdate()
        {
        }

        /// <summary>
        /// Pushes the data into the child views.
        /// </summary>
        public virtual void UpdateViews()
        {
        }

        /// <summary>
        /// Receives the events sent to this view's tag.
        /// </summary>
        protected virtual void HandleEvent(EventMessage e)
        {
        }

        /// <summary>
        /// Shows the view, with a short fade unless instant.
        /// </summary>
        public void ShowView(bool instant = false)
        {
            ChangeVisible(true, instant, null);
        }

        /// <summary>
        /// Hides the view, with a short fade unless instant.
        /// </summary>
        public void HideView(bool instant = false)
        {
            ChangeVisible(false, instant, null);
        }

        /// <summary>
        /// Shows or hides the view and runs done once the fade ends (at once when instant).
        /// </summary>
        private protected void ChangeVisible(bool visible, bool instant, Action done)
        {
            isVisible = visible;
            canvasGroup.interactable = visible;
            canvasGroup.blocksRaycasts = visible;
            animationFrom = canvasGroup.alpha;
            animationLeft = instant ? 0f : AnimationTime;
            animationDone = done;
            if (instant)
            {
                FinishAnimation();
            }
        }

        // Advances the running fade; registered first among the update functions.
        private void UpdateAnimation()
        {
            if (!IsAnimating)
            {
                return;
            }

            animationLeft -= activeDeltaTime;
            if (IsAnimating)
            {
                canvasGroup.alpha = Mathf.Lerp(animationFrom, isVisible ? 1f : 0f, 1f - animationLeft / AnimationTime);
            }
            else
            {
                FinishAnimation();
            }
        }

        private void FinishAnimation()
        {
            animationLeft = 0f;
            canvasGroup.alpha = isVisible ? 1f : 0f;
            Action done = animationDone;
            animationDone = null;
            done?.Invoke();
        }
    }
}
