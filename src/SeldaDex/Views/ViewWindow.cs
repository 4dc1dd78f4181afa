using System.Collections.Generic;
using SeldaDex.Basics;
using SeldaDex.Services.Events;

namespace SeldaDex.Views
{
    /// <summary>
    /// A window of a scene. It registers with the window service under its class name and starts
    /// hidden. When requested it reads the requester's input data, refreshes and shows itself;
    /// when dismissed it hides and answers the requester with a WindowClose event that carries
    /// the data collected with IncludeCallbackData.
    /// </summary>
    public class ViewWindow : BaseView
    {
        // Tag of the object that requested the window
        private string requesterTag;
        // Data passed in by the requester
        private Dictionary<string, object> inputData;
        // Data returned to the requester when the window closes
        private readonly Dictionary<string, object> callbackData = new Dictionary<string, object>();

        /// <summary>
        /// Loads the view, registers the window under its class name and hides it at once.
        /// </summary>
        private protected override void LoadObject()
        {
            base.LoadObject();
            WindowService.Instance.RegisterWindow(GetType().Name, this);
            HideView(true);
        }

        /// <summary>
        /// Also removes the window from the window service.
        /// </summary>
        protected override void Release()
        {
            WindowService.Instance.UnregisterWindow(GetType().Name, this);
            base.Release();
        }

        /// <summary>
        /// Opens the window for the requester: BeforeWindowShow, NotifyUpdate, OnBeforeShow, then
        /// the show fade, after which OnAfterShow runs.
        /// </summary>
        internal void OpenWindow(string requesterTag, Dictionary<string, object> inputData)
        {
            this.requesterTag = requesterTag;
            this.inputData = inputData;
            BeforeWindowShow();
            NotifyUpdate();
            OnBeforeShow();
            ChangeVisible(true, false, OnAfterShow);
        }

        /// <summary>
        /// Hides the window; once hidden, OnAfterHide runs and the requester receives the
        /// WindowClose event with the callback data.
        /// </summary>
        protected void DismissWindow()
        {
            ChangeVisible(false, false, OnWindowHidden);
        }

        /// <summary>
        /// Runs first when the window is requested; reads the input data.
        /// </summary>
        protected virtual void BeforeWindowShow()
        {
        }

        /// <summary>
        /// Runs after the refresh, before the show fade; sets focus.
        /// </summary>
        protected virtual void OnBeforeShow()
        {
        }

        /// <summary>
        /// Runs once the window is fully shown.
        /// </summary>
        protected virtual void OnAfterShow()
        {
        }

        /// <summary>
        /// Runs once the window is fully hidden, before the requester is answered.
        /// </summary>
        protected virtual void OnAfterHide()
        {
        }

        /// <summary>
        /// Reads a value the requester passed in, or default(T) when absent.
        /// </summary>
        protected T ExcludeCallbackData<T>(string key)
        {
            if (inputData != null && inputData.TryGetValue(key, out object value))
            {
                return (T)value;
            }
            return default(T);
        }

        /// <summary>
        /// Adds a value to the answer sent to the requester when the window closes.
        /// </summary>
        protected void IncludeCallbackData(string key, object value)
        {
            callbackData[key] = value;
        }

        private void OnWindowHidden()
        {
            OnAfterHide();

            EventMessage message = new EventMessage(EventType.WindowClose, "CallbackWindow");
            message.PutExtra("WindowIdentifier", GetType().Name);
            foreach (var pair in callbackData)
            {
                message.PutExtra(pair.Key, pair.Value);
            }
            callbackData.Clear();

            EventService.Instance.SendEvent(requesterTag, message);
        }
    }
}
