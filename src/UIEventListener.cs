/*
 * Forwards EventSystem pointer, selection, drag and move callbacks to optional delegates, in one
 * of two modes chosen by listenerFocus. In normal mode, a press that moves ClickDistance pixels or
 * more before release is not reported as a click. In gaze mode, switched on by AddBoxCllider,
 * enter and exit come from the RayEventMgr ray with null data. A click then fires only after
 * focusTime seconds of hover, through Update calling OnPointerClick(null). Get returns the
 * component on a GameObject and adds one if it is absent.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIEventListener : MonoBehaviour,
    IPointerClickHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler,
    ISelectHandler, IUpdateSelectedHandler, IDeselectHandler,
    IDragHandler, IEndDragHandler,
    IDropHandler, IScrollHandler,
    IMoveHandler
{
    /// <summary>
    /// The distance is compared squared, so 12 pixels means a squared distance of 144.
    /// </summary>
    public static int ClickDistance = 12;

    public delegate void VoidDelegate(PointerEventData data);
    public delegate void VoidDelegate2(BaseEventData data);
    public delegate void VoidDelegate3(AxisEventData data);
    public VoidDelegate onClick;
    public VoidDelegate onDown;
    public VoidDelegate onEnter;
    public VoidDelegate onExit;
    public VoidDelegate onUp;
    public VoidDelegate2 onSelect;
    public VoidDelegate2 onUpdateSelect;
    public VoidDelegate2 onDeSelect;
    public VoidDelegate onDrag;
    public VoidDelegate onDragEnd;
    public VoidDelegate onDrop;
    public VoidDelegate onScroll;
    public VoidDelegate3 onMove;
    private Vector2 lastPosition = Vector2.zero;

    public object parameter;

    private bool isOver = false;
    public bool IsOver
    {
        set { isOver = value; }
        get { return isOver; }
    }
    public RayEventListener.BoolDelegate onOver;

    public const float focusTime = 1;
    private bool havefocus;
    private bool down;
    private bool haveMove;

    public bool listenerFocus;
    public void OnPointerClick(PointerEventData eventData)
    {
        // In normal mode, down is cleared and the click is dropped if the pointer moved past
        // ClickDistance after the press.
        if (!listenerFocus)
        {
            down = false;
            if (onClick != null&&!haveMove)
                onClick(eventData);
        }
        else
        {
            // In gaze mode, real pointer clicks carry event data and are ignored; only the
            // null-data call from the dwell timer reaches onClick.
            if (eventData != null)
                return;
            if (onClick != null)
                onClick(eventData);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!listenerFocus)
        {
            // Only normal mode records the press position for the move test in Update.
            down = true;
            haveMove = false;
            lastPosition = Input.mousePosition;
        }

        if (onDown != null)
            onDown(eventData);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!listenerFocus)
        {
            if (onEnter != null)
                onEnter(eventData);
            return;
        }

        // Gaze mode treats entering as a press as well, so onDown runs before onEnter. The focus
        // ring starts only for elements that have onClick.
        VRMgr.StopViewTimeAdd(true);

        if (onDown != null)
            onDown(eventData);
        if (onEnter != null)
            onEnter(eventData);
        if (onOver != null)
            onOver(true);
        IsOver = true;

        _focusTime = 0;

        if (onClick != null)
            FocusPoint.Ins.StartFocus();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!listenerFocus)
        {
            if (onExit != null)
                onExit(eventData);
            return;
        }

        VRMgr.StopViewTimeAdd(false);
        if (onExit != null)
            onExit(eventData);
        if (onOver != null)
            onOver(false);
        havefocus = false;
        IsOver = false;

        _focusTime = -1;

        if (onClick != null)
            FocusPoint.Ins.EndFocus();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (onUp != null)
            onUp(eventData);
    }

    public void OnSelect(BaseEventData eventData)
    {
        if (onSelect != null)
            onSelect(eventData);
    }

    public void OnUpdateSelected(BaseEventData eventData)
    {
        if (onUpdateSelect != null)
            onUpdateSelect(eventData);
    }

    public void OnDeselect(BaseEventData eventData)
    {
        if (onDeSelect != null)
            onDeSelect(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (onDrag != null)
            onDrag(eventData);
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        if (onDragEnd != null)
            onDragEnd(eventData);
    }

    public void OnDrop(PointerEventData eventData)
    {
        if (onDrop != null)
            onDrop(eventData);
    }

    public void OnScroll(PointerEventData eventData)
    {
        if (onScroll != null)
            onScroll(eventData);
    }

    public void OnMove(AxisEventData eventData)
    {
        if (onMove != null)
            onMove(eventData);
    }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
            listener = go.AddComponent<UIEventListener>();
        return listener;
    }
    private float _focusTime = -1;

    void Update()
    {
        if (down && !haveMove)
        {
            // Example: a press at (100,100) with the pointer now at (108,109) gives a squared
            // distance of 64+81 = 145, which is at least 144. The press then counts as moved and
            // the click is dropped.
            if (((Vector2)Input.mousePosition - lastPosition).sqrMagnitude >= ClickDistance * ClickDistance)
            {
                haveMove = true;
            }
        }

        if (IsOver)
        {
            if (onOver != null)
            {
                onOver(true);
            }
        }

        //如果此UI非注视UI，则只通过透传执行
        if (onClick == null)
            return;

        //如果本次注视点击后未眼睛未离开UI，则屏蔽点击
        if (havefocus)
            return;

        //进行注视事件
        if (_focusTime >= 0)
        {
            _focusTime += Time.deltaTime;
            if (_focusTime > focusTime)
            {
                havefocus = true;
                // _focusTime leaves -1 only in a gaze-mode enter, so this dwell click runs only in
                // gaze mode. With focusTime 1 it fires on the first frame past one second, once
                // per hover.
                OnPointerClick(null);
            }
        }
    }

    void OnDisable()
    {
        // An exit with null data is reported whenever the component is disabled, even if the
        // pointer never entered.
        if (onExit != null)
            onExit(null);
    }

    public void AddBoxCllider()
    {
        // Gaze mode is switched on before the checks below, so it stays on even when no collider
        // is added.
        listenerFocus = true;
        RectTransform rectTransform = transform.GetComponent<RectTransform>();
        if (rectTransform == null)
            return;
        Graphic g = transform.GetComponent<Graphic>();
        if (g != null && !g.raycastTarget)
            return;
        // An existing BoxCollider is kept as it is and is not resized.
        box = transform.GetComponent<BoxCollider>();
        if (box == null)
        {
            box = gameObject.AddComponent<BoxCollider>();
        }
        else
        {
            return;
        }

        // sizeDelta is a Vector2, so the box gets zero depth. The centre offsets the pivot:
        // sizeDelta (200,100) with pivot (0,1) gives a centre of (100,-50), which is the middle of
        // the rect.
        box.size = rectTransform.sizeDelta;
        box.center = new Vector2(rectTransform.sizeDelta.x * (0.5f - rectTransform.pivot.x), rectTransform.sizeDelta.y * (0.5f - rectTransform.pivot.y));
    }

    private BoxCollider box;
}
