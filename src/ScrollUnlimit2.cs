/*
 * Drags, flicks, snaps and timed auto-advances a strip one page width dis at a time by moving the
 * offset object, without repositioning page objects. Drag moves offset while press is set, MouseUp
 * turns the last movement into a page step and sets targetX, and Update eases offset there;
 * UpdateNext reports each step.
 */
using UnityEngine;

/// <summary>
/// 无限滑动1
/// offset 连锁子物体的父物体 调整该物体方便操作
/// listeners 连锁子物体
/// </summary>
public class ScrollUnlimit2 : MonoBehaviour
{
    public GameObject offset;
    public UIEventListener[] listeners;
    [HideInInspector]
    public float dis;
    private float delta;
    private float? lastPosX;
    [HideInInspector]
    public int offsetCount;
    // 切换数据
    // true 下一个数据 false返回上一个数据
    public System.Action<bool> UpdateNext;
    public bool press;
    public bool selfMove = true;
    public bool limitMove;
    public float min;
    public float max;
    private float? targetX;
    private float time;
    private void Start()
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

    public void MouseUp()
    {
        press = false;
        lastPosX = null;
        int forword = 0;
        if (Mathf.Abs(delta) > 1f)
        {
            forword = (int)(delta / Mathf.Abs(delta));
            // The flick is used once, so a later tap without a drag does not page again.
            delta = 0;
            offsetCount += forword;
            bool canTween = true;
            // The step is undone when offset already sits more than a page right of the new page
            // position.
            if (offset.transform.localPosition.x - offsetCount * dis > dis)
            {
                canTween = false;
                offsetCount -= forword;
            }
            if (UpdateNext != null && canTween)
            {
                UpdateNext(forword > 0);
            }
        }
        else
        {
            var delta = offset.transform.localPosition.x - offsetCount * dis;
            // Without a flick, moves to a neighbour page only past half a page, e.g. 600 of 1145
            // units.
            if (Mathf.Abs(delta) > dis * 0.5f)
            {
                forword = (int)(delta / Mathf.Abs(delta));
                offsetCount += forword;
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

            if (limitMove)
            {
                // With limitMove, dragging keeps offset x between min and max.
                offset.transform.localPosition = new Vector3(Mathf.Clamp(offset.transform.localPosition.x+delta, min, max), 0);
            }
            else
            {
                offset.transform.localPosition += new Vector3(delta, 0);
            }
        }
        lastPosX = Input.mousePosition.x;
    }
    void Update()
    {
        // With selfMove false there is no four-second auto-advance; a press resets the timer.
        if (selfMove && press == false)
        {
            time += Time.deltaTime;
            if (time > 4)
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
            // Closes half the gap per frame and snaps within 2 units: 100 units away goes 50, 25,
            // 12.5, 6.25, 3.1, then snaps on the sixth frame.
            var temp = Mathf.Lerp(offset.transform.localPosition.x, (float)targetX, 0.5f);
            if (Mathf.Abs(temp - (float)targetX) < 2)
            {
                temp = (float)targetX;
                targetX = null;
            }
            offset.transform.localPosition = new Vector3(temp, 0);
        }
    }

    private void AutoMove()
    {
        // Steps one page left and reports UpdateNext(false).
        offsetCount--;
        targetX = offsetCount * dis;
        if (UpdateNext != null)
            UpdateNext(false);
    }
}
