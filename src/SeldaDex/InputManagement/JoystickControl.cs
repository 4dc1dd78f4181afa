using UnityEngine;
using UnityEngine.EventSystems;

namespace SeldaDex.InputManagement
{
    /// <summary>
    /// A fixed on-screen joystick. While pressed, the axis is the pointer's offset from the
    /// centre of its rect divided by half the rect's width, clamped to the unit circle; release
    /// resets it.
    /// </summary>
    public class JoystickControl : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        /// <summary>
        /// The current deflection, with a magnitude of at most 1.
        /// </summary>
        public Vector2 stickAxis { get; private set; }

        /// <summary>
        /// A press already moves the stick to the pointer.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            OnDrag(eventData);
        }

        /// <summary>
        /// For example, on a joystick 200 wide, a pointer 100 above the centre gives (0, 1).
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            RectTransform stickRect = GetComponent<RectTransform>();
            Vector2 localPoint;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(stickRect, eventData.position, eventData.pressEventCamera, out localPoint))
            {
                Vector2 axis = localPoint * (2f / stickRect.rect.width);
                stickAxis = axis.magnitude > 1f ? axis.normalized : axis;
            }
        }

        /// <summary>
        /// Release returns the stick to the centre.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            stickAxis = Vector2.zero;
        }
    }
}
