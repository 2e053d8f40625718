/*
 * Per-instance mouse dragging: while CanDrag is true, horizontal mouse movement rotates rotateObj
 * about its forward axis. Reset zeroes that rotation.
 */
using UnityEngine;

/// <summary>
/// 鼠标移动VR世界
/// </summary>
public class ImageDragView : MonoBehaviour
{

    /// <summary>
    /// 是否可以拖动 
    /// </summary>
    public bool CanDrag
    {
        get
        {
            return canDrag;
        }
        set
        {
            if (canDrag == value)
            {
                return;
            }
            canDrag = value;
            if (canDrag)
            {
                // Captured when dragging starts, so the first delta is zero and Update always
                // finds a value.
                lastPostition = Input.mousePosition;
            }
            else
            {
                lastPostition = null;
            }
        }
    }
    /// <summary>
    /// 鼠标上一次位置
    /// </summary>
    private Vector2? lastPostition;
    private bool canDrag;
    /// <summary>
    /// 旋转的物体
    /// </summary>
    public Transform rotateObj;
    public static bool left;
    /// <summary>
    /// 重置状态
    /// </summary>
    public void Reset()
    {
        rotateObj.localEulerAngles = Vector3.zero;
    }

    void Update()
    {
        if (CanDrag)
        {
            var dx = Input.mousePosition.x - lastPostition.Value.x;
            lastPostition = Input.mousePosition;
            // A full-screen-width drag turns 90 degrees, negated so that moving right gives a
            // negative angle.
            rotateObj.Rotate(Vector3.forward, dx * -90 / Screen.width);
        }
    }
}
