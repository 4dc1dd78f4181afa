using UnityEngine;
using UnityEngine.EventSystems;

namespace SeldaDex.InputManagement
{
    /// <summary>
    /// An on-screen button that reports whether it is held.
    /// </summary>
    public class VirtualButtonControl : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// True from the press until the release.
        /// </summary>
        public bool isPressed { get; private set; }

        /// <summary>
        /// Starts holding the button.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            isPressed = true;
        }

        /// <summary>
        /// Stops holding the button.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            isPressed = false;
        }
    }
}
