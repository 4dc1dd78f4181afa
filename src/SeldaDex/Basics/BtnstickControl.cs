using UnityEngine;
using UnityEngine.EventSystems;

namespace SeldaDex.Basics
{
    /// <summary>
    /// A stick that is centred where the finger presses. The axis is the finger's offset from the
    /// press point divided by half the stick's width, clamped to the unit circle. The component
    /// sits on the stick's root object; its owner moves and shows it and passes the pointer on.
    /// </summary>
    public class BtnstickControl : MonoBehaviour
    {
        /// <summary>
        /// The current deflection, with a magnitude of at most 1.
        /// </summary>
        public Vector2 stickAxis { get; private set; }

        private Vector2 centerPosition;

        /// <summary>
        /// The object that is shown while the stick is in use.
        /// </summary>
        public GameObject GetRootObject()
        {
            return gameObject;
        }

        /// <summary>
        /// The rect that is placed under the finger.
        /// </summary>
        public RectTransform GetRootRect()
        {
            return GetComponent<RectTransform>();
        }

        /// <summary>
        /// A press centres the stick on the pointer, so the axis starts at zero.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            centerPosition = eventData.position;
            stickAxis = Vector2.zero;
        }

        /// <summary>
        /// For example, with a stick 200 wide, a drag 50 to the right of the press gives (0.5, 0).
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            Vector2 axis = (eventData.position - centerPosition) * (2f / GetRootRect().rect.width);
            stickAxis = axis.magnitude > 1f ? axis.normalized : axis;
        }
    }
}
