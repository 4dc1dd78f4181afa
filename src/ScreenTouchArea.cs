/*
 * Turns a screen region into a floating stick: a press shows the assigned BtnstickControl and
 * moves it to the touch point, and drags are passed on to it. isTouch and touchPosition are kept
 * for other code to poll. SetupButtonStick has to be called before any pointer event arrives,
 * because each handler uses the stick without a null check.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using SeldaDex.Basics;

/// <summary>
/// 屏幕可操作区域，以当前区域的操作为中心替换控件
/// </summary>
public class ScreenTouchArea : BaseObject, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    #region 成员变量
    public bool isTouch { get; private set; }
    public Vector2 touchPosition { get; private set; }

    /// <summary>
    /// The RectTransform of this area is the space in which screen points are converted, so the
    /// stick's anchoredPosition is expected to live in this same space.
    /// </summary>
    private RectTransform areaRect;
    private BtnstickControl activeButtonStick;

    #endregion

    #region 基础函数
    protected override void OnAwake()
    {
        base.OnAwake();
        areaRect = GetComponent<RectTransform>();
    }
    #endregion

    public void SetupButtonStick(BtnstickControl bs)
    {
        activeButtonStick = bs;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        touchPosition = eventData.position;
        isTouch = true;
        // The stick's root is shown before the point is converted, so it becomes visible even when
        // the conversion fails and the press is not passed on.
        activeButtonStick.GetRootObject().SetActive(true);

        Vector2 localTouchPosition;
        // The conversion succeeds when the screen ray hits the area's plane, using the press
        // camera. Only then is the stick moved to the touch point and handed the press.
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(areaRect, touchPosition, eventData.pressEventCamera, out localTouchPosition))
        {
            activeButtonStick.GetRootRect().anchoredPosition = localTouchPosition;
            activeButtonStick.OnPointerDown(eventData);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isTouch = false;
        // Release only clears the flag and hides the stick's root; the release event is not passed
        // on to the stick.
        activeButtonStick.GetRootObject().SetActive(false);

    }

    public void OnDrag(PointerEventData eventData)
    {
        touchPosition = eventData.position;

        Vector2 localTouchPosition;
        // A drag is converted with the press camera, and on success the raw event is passed on;
        // the stick is not moved during the drag.
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(areaRect, touchPosition, eventData.pressEventCamera, out localTouchPosition))
        {
            activeButtonStick.OnDrag(eventData);
        }
    }
}
