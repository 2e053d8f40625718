/*
 * Moves moveRect from its Awake position by moveDistance along one axis at moveSpeed units per
 * second. It then holds for StopTime seconds, jumps back and repeats.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// 将物体缓慢移动到固定位置
/// 一般可以在元素出现时，使元素具有动态感
/// 该脚本可以设置移动距离和移动速度。

public class UIMove : MonoBehaviour
{
    public enum MoveDirection
    {
        Vertical,
        Horizontal
    }
    public RectTransform moveRect;
    public MoveDirection moveDirection;

    Vector2 originalPos;
    public float moveDistance;
    public float moveSpeed;
    public float StopTime;

    private bool isStop;
    void Awake()
    {
        if (moveRect != null)
            originalPos = moveRect.anchoredPosition;
    }

    void OnDisable()
    {
        gameObject.SetActive(false);
    }
    void Start()
    {

    }

    void Update()
    {
        if (moveRect == null)
            return;

        if (isStop)
            return;

        var temp = moveRect.anchoredPosition;

        var temp1 = moveDirection == MoveDirection.Vertical ? temp.y : temp.x;
        var temp2 = moveDirection == MoveDirection.Vertical ? originalPos.y + moveDistance : originalPos.x + moveDistance;

        // The sign of moveDistance picks the direction; Min/Max stop exactly on the target so the
        // equality check below fires, e.g. distance 50 at speed 100 arrives in half a second.
        temp1 = moveDistance > 0 ? Mathf.Min(temp1 + Time.deltaTime * moveSpeed, temp2) : Mathf.Max(temp1 - Time.deltaTime * moveSpeed, temp2);

        if (moveDirection == MoveDirection.Vertical)
            temp.y = temp1;
        else
            temp.x = temp1;

        moveRect.anchoredPosition = temp;
        if (temp1 == temp2)
        {
            isStop = true;
            // Invoked by name, so renaming ResetPos breaks the loop.
            Invoke("ResetPos", StopTime);

        }
    }

    void ResetPos()
    {
        isStop = false;
        moveRect.anchoredPosition = originalPos;
    }
}
