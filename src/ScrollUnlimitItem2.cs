/*
 * Relays pointer input from this object's UIEventListener to a ScrollUnlimit2. In None mode a
 * press starts dragging at once. In other modes it waits until the pointer leaves the click
 * radius, then drags only if the motion runs along mode's axis, leaving other gestures alone.
 * While dragging it sets scroll.press every frame, and release calls scroll.MouseUp.
 */
using UnityEngine;

/// <summary>
/// 无限滑动容器2
/// </summary>
public class ScrollUnlimitItem2 : MonoBehaviour
{
    public enum MoveMode
    {
        None,
        Vertical,
        Horizontal,
    }
    public ScrollUnlimit2 scroll;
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
            scroll.press = false;
            last = null;
        };

        btn.onDown += (go) =>
        {
            up = false;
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
        if (needChooseForword == false)
            return;

        if (Vector2.SqrMagnitude(last.Value - (Vector2)Input.mousePosition) < UIEventListener.ClickDistance * UIEventListener.ClickDistance)
            return;

        needChooseForword = false;
        var temp = last.Value - (Vector2)Input.mousePosition;
        // On a tie, equal x and y movement counts as horizontal.
        if ((mode == MoveMode.Vertical && Mathf.Abs(temp.y) > Mathf.Abs(temp.x))
            || (mode == MoveMode.Horizontal && (Mathf.Abs(temp.y) <= Mathf.Abs(temp.x))))
        {
            press = true;
        }
    }

    void Update()
    {
        // After release nothing runs, so scroll.press is not set again until the next press.
        if (up)
            return;
        SelectForward();
        if (press)
        {
            scroll.press = true;
        }
    }
}
