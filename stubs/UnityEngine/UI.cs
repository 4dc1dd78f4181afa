// Stand-in for the Unity engine, which is not rebuilt here: UI components as plain value holders.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>Screen/world/local conversions as plain 2D math: a screen point is the world x/y relative to the camera.</summary>
    public static class RectTransformUtility
    {
        /// <summary>World point to screen point (world x/y minus the camera's x/y; identity without a camera).</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            Vector2 p = worldPoint;
            return cam != null ? p - (Vector2)cam.transform.position : p;
        }

        /// <summary>Screen point to the rectangle's local space; always succeeds here.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector2 world = cam != null ? screenPoint + (Vector2)cam.transform.position : screenPoint;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>Base of drawn UI elements; holds a colour.</summary>
    public class Graphic : UIBehaviour
    {
        /// <summary>Tint colour.</summary>
        public Color color { get; set; } = Color.white;
    }

    /// <summary>A graphic that a mask can clip.</summary>
    public class MaskableGraphic : Graphic
    {
    }

    /// <summary>A text label.</summary>
    public class Text : MaskableGraphic
    {
        /// <summary>The shown text.</summary>
        public string text { get; set; } = "";
    }

    /// <summary>An image.</summary>
    public class Image : MaskableGraphic
    {
        /// <summary>The shown sprite.</summary>
        public Sprite sprite { get; set; }

        /// <summary>Filled part in [0, 1] for a filled image.</summary>
        public float fillAmount { get; set; } = 1f;
    }

    /// <summary>Keyboard/gamepad navigation settings of a selectable.</summary>
    public struct Navigation
    {
        /// <summary>Navigation mode.</summary>
        [System.Flags]
        public enum Mode
        {
            /// <summary>No navigation.</summary>
            None = 0,
            /// <summary>Left/right.</summary>
            Horizontal = 1,
            /// <summary>Up/down.</summary>
            Vertical = 2,
            /// <summary>Both directions, found automatically.</summary>
            Automatic = 3,
            /// <summary>Explicit neighbours.</summary>
            Explicit = 4
        }

        /// <summary>Navigation mode.</summary>
        public Mode mode { get; set; }
    }

    /// <summary>Base of interactive UI elements.</summary>
    public class Selectable : UIBehaviour
    {
        /// <summary>Whether it accepts input.</summary>
        public bool interactable { get; set; } = true;

        /// <summary>Navigation settings.</summary>
        public Navigation navigation { get; set; } = new Navigation { mode = Navigation.Mode.Automatic };

        /// <summary>Makes this the event system's selected object (no-op without an event system).</summary>
        public virtual void Select()
        {
            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
        }
    }

    /// <summary>A clickable button.</summary>
    public class Button : Selectable
    {
        /// <summary>Event of a click.</summary>
        public class ButtonClickedEvent : UnityEvent
        {
        }

        /// <summary>Raised on click (the host invokes it).</summary>
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    /// <summary>An on/off switch.</summary>
    public class Toggle : Selectable
    {
        /// <summary>Event of a changed state.</summary>
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool on;

        /// <summary>Raised when isOn changes.</summary>
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        /// <summary>Whether the toggle is on; setting a different value raises onValueChanged.</summary>
        public bool isOn
        {
            get => on;
            set
            {
                if (on != value)
                {
                    on = value;
                    onValueChanged.Invoke(on);
                }
            }
        }

        /// <summary>Sets isOn without raising onValueChanged.</summary>
        public void SetIsOnWithoutNotify(bool value)
        {
            on = value;
        }
    }

    /// <summary>A drop-down list of options.</summary>
    public class Dropdown : Selectable
    {
        /// <summary>One option.</summary>
        public class OptionData
        {
            /// <summary>Creates an option with a label.</summary>
            public OptionData(string text)
            {
                this.text = text;
            }

            /// <summary>Label.</summary>
            public string text { get; set; }
        }

        /// <summary>Event of a changed value.</summary>
        public class DropdownEvent : UnityEvent<int>
        {
        }

        private int selected;

        /// <summary>The options.</summary>
        public List<OptionData> options { get; set; } = new List<OptionData>();

        /// <summary>Label showing the chosen option (set by the host, as the inspector would).</summary>
        public Text captionText { get; set; }

        /// <summary>Raised when value changes.</summary>
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        /// <summary>Index of the chosen option; setting a different one shows it and raises onValueChanged.</summary>
        public int value
        {
            get => selected;
            set
            {
                int v = options.Count > 0 ? Mathf.Clamp(value, 0, options.Count - 1) : value;
                if (v == selected)
                {
                    return;
                }
                selected = v;
                RefreshShownValue();
                onValueChanged.Invoke(selected);
            }
        }

        /// <summary>Shows the chosen option's label in captionText.</summary>
        private void RefreshShownValue()
        {
            if (captionText != null && selected >= 0 && selected < options.Count)
            {
                captionText.text = options[selected].text;
            }
        }
    }

    /// <summary>A scroll view: content moves inside the viewport.</summary>
    public class ScrollRect : UIBehaviour
    {
        /// <summary>The scrolled content.</summary>
        public RectTransform content { get; set; }

        /// <summary>The visible area.</summary>
        public RectTransform viewport { get; set; }

        /// <summary>Whether it scrolls horizontally.</summary>
        public bool horizontal { get; set; } = true;

        /// <summary>Whether it scrolls vertically.</summary>
        public bool vertical { get; set; } = true;
    }

    /// <summary>Base of the layout groups.</summary>
    public abstract class LayoutGroup : UIBehaviour
    {
        /// <summary>Padding inside the group.</summary>
        public RectOffset padding { get; set; } = new RectOffset();
    }

    /// <summary>Lays children out in a grid (values only).</summary>
    public class GridLayoutGroup : LayoutGroup
    {
        /// <summary>Which axis is filled first.</summary>
        public enum Axis
        {
            /// <summary>Rows first.</summary>
            Horizontal = 0,
            /// <summary>Columns first.</summary>
            Vertical = 1
        }

        /// <summary>How the column or row count is fixed.</summary>
        public enum Constraint
        {
            /// <summary>As many as fit.</summary>
            Flexible = 0,
            /// <summary>Fixed number of columns.</summary>
            FixedColumnCount = 1,
            /// <summary>Fixed number of rows.</summary>
            FixedRowCount = 2
        }

        /// <summary>Size of each cell.</summary>
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);

        /// <summary>Space between cells.</summary>
        public Vector2 spacing { get; set; }

        /// <summary>Which axis is filled first.</summary>
        public Axis startAxis { get; set; }

        /// <summary>How the count is fixed.</summary>
        public Constraint constraint { get; set; }

        /// <summary>The fixed count.</summary>
        public int constraintCount { get; set; } = 2;
    }

    /// <summary>Base of the single-row and single-column layout groups (values only).</summary>
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        /// <summary>Space between children.</summary>
        public float spacing { get; set; }

        /// <summary>Whether children stretch in width.</summary>
        public bool childForceExpandWidth { get; set; } = true;

        /// <summary>Whether children stretch in height.</summary>
        public bool childForceExpandHeight { get; set; } = true;

        /// <summary>Whether the group sets the children's width.</summary>
        public bool childControlWidth { get; set; } = true;

        /// <summary>Whether the group sets the children's height.</summary>
        public bool childControlHeight { get; set; } = true;
    }

    /// <summary>Lays children out in a column (values only).</summary>
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    /// <summary>Lays children out in a row (values only).</summary>
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    /// <summary>Sizes a RectTransform to its content (values only).</summary>
    public class ContentSizeFitter : UIBehaviour
    {
        /// <summary>How a size is fitted.</summary>
        public enum FitMode
        {
            /// <summary>Not changed.</summary>
            Unconstrained = 0,
            /// <summary>Minimum size.</summary>
            MinSize = 1,
            /// <summary>Preferred size.</summary>
            PreferredSize = 2
        }

        /// <summary>How the width is fitted.</summary>
        public FitMode horizontalFit { get; set; }

        /// <summary>How the height is fitted.</summary>
        public FitMode verticalFit { get; set; }
    }

    /// <summary>Layout sizes of an element (values only).</summary>
    public class LayoutElement : UIBehaviour
    {
        /// <summary>Preferred width (-1 when unset).</summary>
        public float preferredWidth { get; set; } = -1f;

        /// <summary>Preferred height (-1 when unset).</summary>
        public float preferredHeight { get; set; } = -1f;
    }
}
