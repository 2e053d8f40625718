/*
 * Drives a slider from UIEventListener callbacks instead of Unity's Slider, which Awake disables
 * after taking its fill, handle and direction. Clicks and drag ends map the pointer to a 0..1
 * value along the listener's rect and set Value, which fires OnValueChange. During a drag only the
 * visuals follow the pointer, and the stored value stays unchanged. In VR UI mode the pointer is
 * the ray hit point from RayEventMgr rather than the screen position.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZSlider : MonoBehaviour
{
    public UIEventListener listener;

    public Image fill;
    public RectTransform handle;
    public Graphic bg;

    private RectTransform listenerRect;
    public Slider.Direction direction;

    [SerializeField]
    private float value;

    [System.Obsolete("直接赋值会触发OnValueChange，SetValue不会触发OnValueChange")]
    public float Value
    {
        get => value;
        set
        {
            this.value = value;
            SetSlider();

            if (OnValueChange != null)
                OnValueChange(value);
        }
    }

    public void SetValue(float value)
    {
        this.value = Mathf.Clamp01(value);
        SetSlider();
    }

    public System.Action<float> OnValueChange;
    public UIEventListener.VoidDelegate onClick;

    private void SetSlider()
    {
        SetSlider(value);
    }

    /// <summary>
    /// Does nothing, not even moving the handle, when fill is missing. Once fill is set, handle
    /// must be set too.
    /// </summary>
    private void SetSlider(float value)
    {
        if (fill == null)
            return;
        fill.fillAmount = value;
        // The handle is positioned by anchors along the direction's axis, so value 0.3 puts both
        // anchors at 0.3 of the parent from the direction's start (x = 0.7 for RightToLeft).
        float pos = direction == Slider.Direction.RightToLeft || direction == Slider.Direction.TopToBottom ? 1 - value : value;
        bool horizontal = direction == Slider.Direction.LeftToRight || direction == Slider.Direction.RightToLeft;
        handle.anchorMin = horizontal ? new Vector2(pos, 0) : new Vector2(0, pos);
        handle.anchorMax = horizontal ? new Vector2(pos, 1) : new Vector2(1, pos);
    }

    private void Awake()
    {
        if (listener == null)
            listener = GetComponent<UIEventListener>();

        if (listener == null)
        {
            // When this object has no listener, the first child becomes the hit area. Its colour
            // is made fully transparent, so it stays raycastable but invisible. This needs at
            // least one child that has a Graphic.
            var childBg = transform.GetChild(0);
            listener = UIEventListener.Get(childBg.gameObject);
            childBg.GetComponent<Graphic>().color = new Color(0, 0, 0, 0);
        }

        var slider = GetComponent<Slider>();
        if (slider != null)
        {
            // The built-in Slider is disabled so that only this component reacts to input.
            slider.enabled = false;

            if (fill == null)
                fill = slider.fillRect.GetComponent<Image>();
            if (handle == null)
                handle = slider.handleRect;

            direction = slider.direction;
        }

        // Fill and handle stop catching raycasts, so they don't take pointer events from the
        // listener.
        if (fill != null)
            fill.GetComponent<Graphic>().raycastTarget = false;
        if (handle != null)
            handle.GetComponent<Graphic>().raycastTarget = false;
        if (listener!=null)
        {
            listenerRect = listener.GetComponent<RectTransform>();
            listener.onClick = (delegate (UnityEngine.EventSystems.PointerEventData eventData)
            {
                Value = GetValue(Input.mousePosition);
            });

            listener.onDrag = (delegate (UnityEngine.EventSystems.PointerEventData eventData)
            {
                // A drag only redraws; the stored value and OnValueChange wait for the drag end.
                SetSlider(GetValue(Input.mousePosition));
            });

            listener.onDragEnd = (delegate (UnityEngine.EventSystems.PointerEventData eventData)
            {
                Value = GetValue(Input.mousePosition);
            });
        }
    }

    public float GetValue(Vector2 pressPosition)
    {
        Vector3 localPosition = Vector3.zero;
        if (AppConst.uIMode == AppConst.UIMode.VRUI)
        {
            // In VR UI mode pressPosition is ignored and the last ray hit is used instead.
            localPosition = listener.transform.InverseTransformPoint(RayEventMgr.hitPosition);
        }
        else
        {
            var posWorld = UI_Root.Ins.UICamera.ScreenToWorldPoint(pressPosition);
            localPosition = listener.transform.InverseTransformPoint(posWorld);
        }

        float value = 0;
        switch (direction)
        {
            case Slider.Direction.BottomToTop:
                // Each case maps the point to its fraction of the rect, measured from the
                // direction's start. Example with the rect's x running from -100 to 100 and local
                // x 50: LeftToRight gives 150/200 = 0.75, and RightToLeft gives (50-100)/(-200) =
                // 0.25.
                value = (localPosition.y - listenerRect.rect.min.y) / (listenerRect.rect.max.y - listenerRect.rect.min.y);
                break;
            case Slider.Direction.LeftToRight:
                value = (localPosition.x - listenerRect.rect.min.x) / (listenerRect.rect.max.x - listenerRect.rect.min.x);
                break;
            case Slider.Direction.RightToLeft:
                value = (localPosition.x - listenerRect.rect.max.x) / (listenerRect.rect.min.x - listenerRect.rect.max.x);
                break;
            case Slider.Direction.TopToBottom:
                value = (localPosition.y - listenerRect.rect.max.y) / (listenerRect.rect.min.y - listenerRect.rect.max.y);
                break;
        }

        return Mathf.Clamp01(value);
    }

    /// <summary>
    /// Uses the same mapping as GetValue, but takes a point already in the listener's local space
    /// and does not clamp. Points outside the rect therefore give values below 0 or above 1.
    /// </summary>
    public float GetValue_Brasator(Vector2 localPosition)
    {
        float value = 0;
        switch (direction)
        {
            case Slider.Direction.BottomToTop:
                value = (localPosition.y - listenerRect.rect.min.y) / (listenerRect.rect.max.y - listenerRect.rect.min.y);
                break;
            case Slider.Direction.LeftToRight:
                value = (localPosition.x - listenerRect.rect.min.x) / (listenerRect.rect.max.x - listenerRect.rect.min.x);
                break;
            case Slider.Direction.RightToLeft:
                value = (localPosition.x - listenerRect.rect.max.x) / (listenerRect.rect.min.x - listenerRect.rect.max.x);
                break;
            case Slider.Direction.TopToBottom:
                value = (localPosition.y - listenerRect.rect.max.y) / (listenerRect.rect.min.y - listenerRect.rect.max.y);
                break;
        }

        return value;
    }
}
