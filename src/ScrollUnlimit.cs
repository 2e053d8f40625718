/*
 * Pages a horizontal strip of three recycled page objects held under one offset object. It
 * supports dragging, flicks, snapping, a timed auto-advance and multi-page jumps. An input relay
 * sets press every frame while a drag lasts, so Update calls Drag, and Drag moves offset by the
 * pointer's movement. On release, MouseUp turns the last movement into a one-page step, or snaps
 * to the nearest page, and sets targetX for Update to ease toward. Each step shifts offsetCount by
 * one, moves the page object that left view to the far side, and calls UpdateNext so the owner can
 * refill it.
 */
using UnityEngine;

/// <summary>
/// 无限滑动1
/// offset  连锁子物体 调整连锁子物体的层级
/// listeners 连锁子物体
/// </summary>
public class ScrollUnlimit : MonoBehaviour
{
    public GameObject offset;
    /// <summary>
    /// Indexed modulo 3, so it is expected to hold three page objects; when empty, steps skip
    /// repositioning.
    /// </summary>
    public GameObject[] listeners;
    [HideInInspector]
    public float dis;
    public float delta;
    /// <summary>
    /// Pointer x from the previous Drag frame; while null, the next Drag only records a start
    /// point.
    /// </summary>
    private float? lastPosX;
    /// <summary>
    /// Pages shifted so far: offset rests at offsetCount * dis and the page in view is
    /// -offsetCount, so a rightward step raises it.
    /// </summary>
    [HideInInspector]
    public int offsetCount;
    // 切换数据
    // true 下一个数据 false返回上一个数据
    public System.Action<bool> UpdateNext;
    public System.Action MoveEnd;

    public bool press;
    /// <summary>
    ///  <0 不能左滑 >0不能右滑
    /// </summary>
    public int CannotDragForward;
    /// <summary>
    /// 自动移动标示
    /// </summary>
    public bool isAuToMove;
    private float? targetX;

    /// <summary>
    /// 当前显示的数据下标
    /// </summary>
    public int CurrentViewDataIdx
    {
        get
        {
            // Wraps the page number into the data range, e.g. offsetCount 2 with DataCount 5 gives
            // Repeat(-2, 5) = 3.
            return (int)Mathf.Repeat(-offsetCount, DataCount);
        }
    }

    /// <summary>
    /// 当前显示obj下标
    /// </summary>
    public int CurrentViewObjIdx
    {
        get
        {
            return (int)Mathf.Repeat(-offsetCount, 3);
        }
    }

    /// <summary>
    /// 需要被替换的obj下标
    /// </summary>
    public int CurrentUpdateObjIdx
    {
        get
        {
            // After a step with forword +1 to offsetCount 1, this gives Repeat(-2, 3) = 1, the
            // object to move next.
            return (int)Mathf.Repeat(-offsetCount - (forword > 0 ? 1 : -1), 3);
        }
    }

    /// <summary>
    /// 需要被替换进去的数据下标
    /// </summary>
    public int CurrentUpdateDataIdx
    {
        get
        {
            return -offsetCount + (UpdateNextData ? 1 : -1);
        }
    }

    /// <summary>
    /// 用来替换的数据是否是下一个数据
    /// </summary>
    public bool UpdateNextData
    {
        get
        {
            return forword < 0;
        }
    }

    [HideInInspector]
    public int DataCount = 999;
    private void UpdatePosition()
    {
        if (listeners.Length == 0)
            return;
        // Local x is (-offsetCount ± 1) * dis while offset rests at offsetCount * dis, so the
        // object lands one page beside the view, on the side the strip moves in from.
        listeners[CurrentUpdateObjIdx].transform.localPosition = new Vector3(CurrentUpdateDataIdx * dis, 0);
    }

    void Start()
    {
        dis = 1145f;
    }

    public void ResetPos()
    {
        targetX = 0;
        offsetCount = 0;
        offset.transform.localPosition = Vector3.zero;
    }

    private void OnEnable()
    {
        time = 0;
    }

    public void Tween(int startIdx, int endIdx)
    {
        // Reassigns MoveEnd so each forced step re-runs Tween from the new page until delta
        // reaches zero or a step is blocked, and the chain stops.
        MoveEnd = () =>
        {
            delta = 0;
            startIdx = -offsetCount;
            Tween(startIdx, endIdx);
        };

        // Only the sign reaches MouseUp; doubling keeps a one-page move above the 1-unit flick
        // threshold, e.g. start 0, end 3 gives -6 and a first step to offsetCount -1.
        delta = (endIdx - startIdx) * -2;
        if (delta == 0)
        {
            return;
        }
        MouseUp(true);
    }
    
    public void MouseUp(bool mustMove = false)
    {
        press = false;
        lastPosX = null;
        if (Mathf.Abs(delta) > 1f)
        {
            forword = (int)(delta / Mathf.Abs(delta));
            int offsetBefore = offsetCount;
            offsetCount += forword;
            bool canTween = true;
            // Outside Tween, a step is undone when offset already lies more than a page right of
            // the new page position.
            if (!mustMove && offset.transform.localPosition.x - offsetCount * dis > dis)
            {
                canTween = false;
                offsetCount -= forword;
            }

            // A step whose delta has the same sign as CannotDragForward is refused, e.g.
            // CannotDegDrag.Left (1) refuses a positive delta.
            if (CannotDragForward != 0 && CannotDragForward * delta > 0)
            {
                canTween = false;
                offsetCount = offsetBefore;
            }

            UpdatePosition();
            if (UpdateNext != null && canTween)
            {
                UpdateNext(forword > 0);
            }

            if (mustMove && canTween)
            {
                // Runs synchronously, so a Tween chain takes every step before this returns, and
                // targetX below is the final page.
                MoveEnd?.Invoke();
            }
        }
        else
        {
            var delta = offset.transform.localPosition.x - offsetCount * dis;
            // Snaps only past half a page: with dis 1145, 600 units off moves a page, 500 slides
            // back.
            if (Mathf.Abs(delta) > dis * 0.5f)
            {
                forword = (int)(delta / Mathf.Abs(delta));
                offsetCount += forword;
                UpdatePosition();
                if (UpdateNext != null)
                    UpdateNext(forword > 0);
            }
        }
        targetX = offsetCount * dis;
    }
    public void Drag()
    {
        if (lastPosX != null)
        {
            delta = Input.mousePosition.x - (float)lastPosX;
            // Dragging toward a blocked direction moves the strip at 30 percent as resistance.
            if (CannotDragForward * delta > 0)
            {
                delta *= 0.3f;
            }

            offset.transform.localPosition += new Vector3(delta, 0);
        }
        lastPosX = Input.mousePosition.x;
    }
    void Update()
    {
        if (press == false)
        {
            time += Time.deltaTime;
            if (time > 4 && !isAuToMove)
            {
                AutoMove();
                time = 0;
            }
        }

        if (press)
        {
            time = 0;
            targetX = null;
            Drag();
        }
        if (targetX != null)
        {
            // Each frame closes 20 percent of the gap and snaps within 2 units; delta holds the
            // remaining gap meanwhile.
            var temp = Mathf.Lerp(offset.transform.localPosition.x, (float)targetX, 0.2f);
            delta = temp - (float)targetX;
            if (Mathf.Abs(temp - (float)targetX) < 2)
            {
                temp = (float)targetX;
                targetX = null;
                delta = 0;
            }
            offset.transform.localPosition = new Vector3(temp, 0);
        }
    }

    private int forword;
    private float time;

    private void ResetPosition()
    {
        if (listeners.Length == 0)
            return;
        if (Mathf.Abs(offsetCount) == DataCount * listeners.Length)
        {
            ResetPos();
            listeners[0].transform.localPosition = Vector3.zero;
            listeners[1].transform.localPosition = new Vector3(dis, 0);
            listeners[2].transform.localPosition = new Vector3(-dis, 0);
        }
    }

    private void AutoMove()
    {
        // Same path as a leftward flick: one page, recycle, then UpdateNext(false).
        offsetCount--;
        targetX = offsetCount * dis;
        forword = -1;
        UpdatePosition();
        if (UpdateNext != null)
            UpdateNext(false);
    }
}

/// <summary>
/// ScrollUnlimit.CannotDragForward 的取值: 首页 Left, 末页 Right
/// </summary>
public static class CannotDegDrag
{
    public const int Left = 1;
    public const int Right = -1;
    public const int None = 0;
}
