/*
 * Scrolls a grid along one axis within computed bounds, with dragging, inertia and spring-back. A
 * relay calls MouseDown, then Drag every frame, then MouseUp. Drag moves the grid by the pointer's
 * movement. After release, Update lets delta decay as inertia, damped harder outside the bounds,
 * then eases the grid back to the bound it passed. Init sets the bounds and places the grid at its
 * start edge.
 */
using UnityEngine;

/// <summary>
/// 可自由滑动的scrollview
/// 可以修复scrollview多余的滑动
/// grid 挂载此脚本上
/// </summary>
public class ZScrollView : MonoBehaviour
{
    public enum MoveDirction
    {
        Vertical,
        Horizontal,
    }
    public GameObject grid;
    
    /// <summary>
    /// When false, both dragging and inertia clamp the grid to the bounds, leaving nothing to
    /// spring back from.
    /// </summary>
    public bool canOutRange;
    public MoveDirction moveDirction;
    public float max;
    public float min;
    public float height;

    [HideInInspector]
    public Vector3 OrginalPosition;
    public float offsetStart;
    public float offsetEnd;

    private float _delta;
    private Vector3? lastPosition;

    /// <summary>
    /// Movement per frame along the axis; values under 2 are zeroed, which ends inertia and also
    /// drops drag steps under 2 units.
    /// </summary>
    private float delta
    {
        get
        {
            return _delta;
        }
        set
        {
            _delta = value;

            if (Mathf.Abs(_delta) < 2)
                _delta = 0;
        }
    }

    /// <summary>
    /// Vertical example: max 100, min -300, offsets 0, height 600 gives span 400 &lt; 600, so
    /// trueMax is 300 and trueMin 100; a span of at least height makes both equal max -
    /// offsetStart.
    /// </summary>
    private float trueMax
    {
        get
        {
            if (moveDirction == MoveDirction.Vertical)
            {
                if (max-offsetStart- (min - offsetEnd) < height)
                    return min + height- offsetEnd;
                return max - offsetStart;
            }
            else
                return min + offsetStart;
        }
    }

    private float trueMin
    {
        get
        {
            if (moveDirction == MoveDirction.Vertical)
                return max - offsetStart;
            else
            {
                // Horizontal example: min 0, max 400, offsets 0, height 1000 gives 400 < 1000, so
                // trueMin is -600 and trueMax 0; otherwise both equal min + offsetStart.
                if (max+offsetEnd - (min + offsetStart) < height)
                    return max - height + offsetEnd;
                return min + offsetStart;
            }
        }
    }
    public void Init(int max, int min, int offsetStart,int offsetEnd, int height)
    {
        this.max = max;
        this.min = min;
        this.offsetStart = offsetStart;
        this.offsetEnd = offsetEnd;
        this.height = height;
        var pos = grid.transform.localPosition;
        // Starts at the start edge, trueMin vertically or trueMax horizontally; OrginalPosition is
        // the reference for MoveDistance.
        var tempPos = moveDirction == MoveDirction.Vertical ? trueMin : trueMax;
        grid.transform.localPosition = moveDirction == MoveDirction.Vertical ? new Vector3(pos.x, tempPos, pos.z) : new Vector3(tempPos, pos.y, pos.z);
        OrginalPosition = grid.transform.localPosition;
    }

    public void ResetPosition()
    {
        var pos = grid.transform.localPosition;
        var tempPos = moveDirction == MoveDirction.Vertical ? trueMin : trueMax;
        grid.transform.localPosition = moveDirction == MoveDirction.Vertical ? new Vector3(pos.x, tempPos, pos.z) : new Vector3(tempPos, pos.y, pos.z);
    }

    /// <summary>
    /// True when the grid is past the start edge: below trueMin vertically, beyond trueMax
    /// horizontally.
    /// </summary>
    private bool StartNeedBack()
    {
        if (moveDirction == MoveDirction.Vertical)
        {
            return grid.transform.localPosition.y < trueMin; 
        }
        else
        {
            return grid.transform.localPosition.x > trueMax;
        }
    }

    private bool EndNeedBack(bool startNeedBack = false)
    {
        if (startNeedBack)
            return false;

        if (moveDirction == MoveDirction.Vertical)
        {
            return grid.transform.localPosition.y > trueMax;
        }
        else
        {
            return grid.transform.localPosition.x < trueMin;
        }
    }

    private void StartBack()
    {
        var temp = grid.transform.localPosition;

        if (moveDirction == MoveDirction.Vertical)
        {
            // Closes 30 percent of the gap per frame and snaps within 1 unit.
            var temp1 = Mathf.Lerp(temp.y, trueMin, 0.3f);
            if (Mathf.Abs(temp1 - trueMin) < 1)
                temp1 = trueMin;
            grid.transform.localPosition = new Vector3(temp.x, temp1, temp.z);
        }
        else
        {
            var temp2 = Mathf.Lerp(temp.x, trueMax, 0.3f);
            if (Mathf.Abs(temp2 - trueMax) < 1)
                temp2 = trueMax;
            grid.transform.localPosition = new Vector3(temp2, temp.y, temp.z);
        }
    }

    private void EndBack()
    {
        var temp = grid.transform.localPosition;

        if (moveDirction == MoveDirction.Vertical)
        {
            var temp1 = Mathf.Lerp(temp.y, trueMax, 0.3f);
            if (Mathf.Abs(temp1 - trueMax) < 1)
                temp1 = trueMax;
            grid.transform.localPosition = new Vector3(temp.x, temp1, temp.z);
        }
        else
        {
            var temp2 = Mathf.Lerp(temp.x, trueMin, 0.3f);
            if (Mathf.Abs(temp2 - trueMin) < 1)
                temp2 = trueMin;
            grid.transform.localPosition = new Vector3(temp2, temp.y, temp.z);
        }
    }

    private void SelfMove(bool back)
    {
        var temp = moveDirction == MoveDirction.Horizontal ? grid.transform.localPosition.x : grid.transform.localPosition.y;
        var pos = grid.transform.localPosition;
        // While moving toward room inside the bounds, delta keeps 90 percent per frame: 20 becomes
        // 18, 16.2, and so on, falling under 2 and to zero after about 22 frames.
        if (delta > 0 && temp < trueMax || delta < 0 && temp > trueMin)
        {
            delta = delta * (back ? 0.3f : 0.9f);
            if (canOutRange == false)
            {
                temp = Mathf.Clamp(temp + delta, trueMin, trueMax);
            }
            else
            {
                temp = temp + delta;
            }
            grid.transform.localPosition = moveDirction == MoveDirction.Horizontal ? new Vector3(temp, pos.y, pos.z) : new Vector3(pos.x, temp, pos.z);
        }
        else
        {
            // Otherwise delta keeps 80 percent; back, meaning out of bounds, cuts it to 30 percent
            // so the glide stops quickly before spring-back.
            delta = delta * (back ? 0.3f : 0.8f);
            temp += delta;
            if (canOutRange == false)
            {
                temp = Mathf.Clamp(temp, trueMin, trueMax);
            }
            grid.transform.localPosition = moveDirction == MoveDirction.Horizontal ? new Vector3(temp, pos.y, pos.z) : new Vector3(pos.x, temp, pos.z);
        }
    }

    private void Update()
    {
        // Runs only while not dragging; Drag sets lastPosition and MouseUp clears it.
        if (lastPosition == null)
        {
            // Springs back once inertia is spent; both checks run, and the second sees the
            // position the first left.
            if (delta == 0)
            {
                if (StartNeedBack())
                    StartBack();
                if (EndNeedBack())
                    EndBack();
            }
            else
            {
                if (StartNeedBack() || EndNeedBack())
                    SelfMove(true);
                else
                    SelfMove(false);
            }
        }
    }

    [HideInInspector]
    public Vector2 deltaPosition;

    public void Drag()
    {
        if (lastPosition == null)
        {
            lastPosition = Input.mousePosition;
            return;
        }
        deltaPosition = Input.mousePosition - lastPosition.Value;
        delta = moveDirction == MoveDirction.Vertical ? (Input.mousePosition - lastPosition.Value).y : (Input.mousePosition - lastPosition.Value).x;

        // Out of bounds, each drag step moves only 30 percent.
        if (StartNeedBack() || EndNeedBack())
            delta = delta * 0.3f;

        grid.transform.localPosition += moveDirction == MoveDirction.Vertical ? new Vector3(0, delta, 0) : new Vector3(delta, 0, 0);

        if (canOutRange == false)
        {
            SetInRange();
        }
        lastPosition = Input.mousePosition;
    }

    private void SetInRange()
    {
        var pos = grid.transform.localPosition;
        var temp = (moveDirction == MoveDirction.Vertical) ? grid.transform.localPosition.y : grid.transform.localPosition.x;
        temp = Mathf.Clamp(temp, trueMin, trueMax);
        grid.transform.localPosition = (moveDirction == MoveDirction.Vertical) ? new Vector3(pos.x, temp, pos.z) : new Vector3(temp, pos.y, pos.z);
    }

    public void MouseUp()
    {
        lastPosition = null;
        AppConst.Delay(() =>
        {
            // Cleared through AppConst.Delay rather than here, so deltaPosition keeps the last
            // drag step until that callback runs.
            deltaPosition = Vector2.zero;
        }, 1, null);
    }

    public void MouseDown()
    {
        // Zeroing delta stops a glide as soon as the grid is touched.
        delta = 0;
    }

    public Vector3 MoveDistance()
    {
        // Offset from the position Init recorded.
        return grid.transform.localPosition-OrginalPosition;
    }
}
