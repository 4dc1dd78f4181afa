/*
 * Attaches localization to a Unity Text. The component registers itself with LocalizationManager
 * in Start and unregisters in OnDestroy, and its text property reads and writes the Text component
 * it requires.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SeldaDex.LocalizationSystem
{
    [RequireComponent(typeof(Text))]
    public class LocalizationText : MonoBehaviour
    {
        public string textIdentifier = "Default";
        protected Text contentText;
        public string text
        {
            get
            {
                return contentText.text;
            }
            set
            {
                contentText.text = value;
            }
        }

        /// <summary>
        /// Caches the Text in Awake so it is set before Start registers with the manager.
        /// </summary>
        private void Awake()
        {
            contentText = GetComponent<Text>();
        }

        private void Start()
        {

            LocalizationManager.instance.RegisterText(this);
        }

        private void OnDestroy()
        {
            LocalizationManager.instance.UnregisterText(this);
        }
    }
}
