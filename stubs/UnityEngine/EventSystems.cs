// Stand-in for the Unity engine, which is not rebuilt here: event system, pointer data and handlers.
namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components.</summary>
    public class UIBehaviour : MonoBehaviour
    {
    }

    /// <summary>Receives pointer presses.</summary>
    public interface IPointerDownHandler
    {
        /// <summary>Called when a pointer is pressed on the object.</summary>
        void OnPointerDown(PointerEventData eventData);
    }

    /// <summary>Receives pointer releases.</summary>
    public interface IPointerUpHandler
    {
        /// <summary>Called when a pointer pressed on the object is released.</summary>
        void OnPointerUp(PointerEventData eventData);
    }

    /// <summary>Receives drags.</summary>
    public interface IDragHandler
    {
        /// <summary>Called while a pointer pressed on the object moves.</summary>
        void OnDrag(PointerEventData eventData);
    }

    /// <summary>Data of an input event.</summary>
    public class BaseEventData
    {
        /// <summary>Creates event data for the event system.</summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    /// <summary>Data of a pointer event; the host fills it when it calls a handler.</summary>
    public class PointerEventData : BaseEventData
    {
        /// <summary>Creates pointer data for the event system.</summary>
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        /// <summary>Current screen position.</summary>
        public Vector2 position { get; set; }

        /// <summary>Movement since the last event.</summary>
        public Vector2 delta { get; set; }

        /// <summary>Camera of the press (null for an overlay canvas).</summary>
        public Camera pressEventCamera { get; set; }
    }

    /// <summary>Tracks the selected UI object; the last enabled one is current.</summary>
    public class EventSystem : UIBehaviour
    {
        /// <summary>The event system in use, or null when the scene has none.</summary>
        public static EventSystem current { get; set; }

        /// <summary>The selected object, or null.</summary>
        public GameObject currentSelectedGameObject { get; private set; }

        /// <summary>Selects an object (null clears the selection).</summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }

        private void OnEnable()
        {
            current = this;
        }
    }
}
