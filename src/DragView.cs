/*
 * Turns this object about the vertical axis as the mouse moves horizontally while dragging is on.
 * The drag state and the last mouse position are static, so all instances share them. lockDrag
 * freezes CanDrag at its current value.
 */
using UnityEngine;

/// <summary>
/// 鼠标移动VR世界
/// </summary>
public class DragView : MonoBehaviour
{
    public EulerLock eulerLock;
    public static bool lockDrag = false;
    public static DragView Ins;
    void Awake() { Ins = this; }

    /// <summary>
    /// 是否可以拖动 
    /// </summary>
    public static bool CanDrag
    {
        get
        {
            return canDrag;
        }
        set
        {
            if (lockDrag)
            {
                return;
            }
            if (canDrag == value)
            {
                return;
            }
            canDrag = value;
            if (canDrag)
            {
                // Sampling the position when dragging starts makes the first delta zero and keeps
                // lastPostition non-null whenever Update reads it.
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
    private static Vector2? lastPostition;
    private static bool canDrag;
    public static bool left;
    /// <summary>
    /// 重置状态
    /// </summary>
    public void Reset()
    {
        transform.localEulerAngles = Vector3.zero;
    }

    void Update()
    {
        if (CanDrag)
        {
            var dx = Input.mousePosition.x - lastPostition.Value.x;
            lastPostition = Input.mousePosition;
            // A drag across the full screen width turns the object 90 degrees.
            transform.Rotate(Vector3.down, dx * 90 / Screen.width);
        }
    }
}
