/*
 * Relays pointer input from this object's UIEventListener to a ZScrollView. A press calls
 * scroll.MouseDown, which stops any glide. In None mode dragging starts at once; in other modes it
 * starts only after the pointer leaves the click radius along mode's axis. While dragging,
 * scroll.Drag runs every frame, and release calls scroll.MouseUp.
 */
using UnityEngine;
public class ZDragItem : MonoBehaviour
{
    public enum MoveMode
    {
        None,
        Vertical,
        Horizontal,
    }
    public ZScrollView scroll;
    public MoveMode mode;
    private UIEventListener btn;
    private bool press;
    private Vector2? last;
    private bool needChooseForword;
    private bool up;

    private void Start()
    {
        btn = transform.GetComponent<UIEventListener>();
        btn.onUp += (go) =>
        {
            up = true;
            scroll.MouseUp();
            press = false;
            last = null;
        };

        btn.onDown += (go) =>
        {
            up = false;
            scroll.MouseDown();
            if (mode == MoveMode.None)
                press = true;
            else
            {
                needChooseForword = true;
                last = Input.mousePosition;
            }
        };
    }

    private void SelectForward()
    {
        if (needChooseForword == false || last == null)
            return;

        if (Vector2.SqrMagnitude(last.Value - (Vector2)Input.mousePosition) < UIEventListener.ClickDistance * UIEventListener.ClickDistance)
            return;

        needChooseForword = false;
        var temp = last.Value - (Vector2)Input.mousePosition;
        if ((mode == MoveMode.Vertical && Mathf.Abs(temp.y) > Mathf.Abs(temp.x))
            || (mode == MoveMode.Horizontal && (Mathf.Abs(temp.y) <= Mathf.Abs(temp.x))))
        {
            press = true;
        }
    }

    void Update()
    {
        if (up)
            return;
        // Once SelectForward sets press, the first scroll.Drag call only records the pointer
        // position.
        SelectForward();
        if (press)
        {
            scroll.Drag();
        }
    }
}
