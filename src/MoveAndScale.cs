/*
 * Runs a horizontal carousel: grid slides so that one child sits on the center line, that child
 * grows and its neighbours spread apart. Init must run first, and Update does nothing until it
 * has. SetTargetIdx, or EndDrag when grid stops between steps, sets a target. Update eases grid
 * toward that target and re-lays out the children whenever grid's x changed since the previous
 * frame. OnTargetChange fires for every target set, even when the index is unchanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 移动与缩放坐标 
/// </summary>
public class MoveAndScale : MonoBehaviour
{
    /// <summary>
    /// 移动组件父级  为centerFrame  的父级frame
    /// </summary>
    public BaseFrame parent;

    /// <summary>
    /// 移动的组
    /// </summary>
    public GameObject grid;

    /// <summary>
    /// 移动组的子节点
    /// </summary>
    private List<Transform> child;

    /// <summary>
    /// 组的中线定位
    /// </summary>
    private float x;

    /// <summary>
    /// 上一帧的位置
    /// </summary>
    private float lastX = -1;

    /// <summary>
    /// 每个的间隔  子节点大小440
    /// </summary>
    public int step = 440;

    /// <summary>
    /// 子节点中线距离
    /// </summary>
    public int CenterLine;

    /// <summary>
    /// 是否已经初始化
    /// </summary>
    private bool init;

    /// <summary>
    /// 目标
    /// </summary>
    private int targetIdx = 0;

    private float? targetPosX;
    /// <summary>
    /// 目标变更状态
    /// </summary>
    public Action<int> OnTargetChange;

    /// <summary>
    /// 初始化 在关键Frame的Awake中初始化
    /// </summary>
    public void Init()
    {
        init = true;

        //定位grid到中线
        Vector3 point = parent.transform.InverseTransformPoint(grid.transform.parent.position);
        grid.transform.localPosition = Vector3.zero;
        lastX = -1;
        x = point.x;
        child = new List<Transform>();

        for (int i = 0; i < grid.transform.childCount; i++)
        {
            Transform itemT = grid.transform.GetChild(i);
            if (itemT.gameObject.activeSelf)
            {
                child.Add(itemT);
            }
        }
    }

    /// <summary>
    ///  设置目标坐标
    /// </summary>
    /// <param name="targetIdx"></param>
    public void SetTargetIdx(int targetIdx)
    {
        this.targetIdx = targetIdx;
        // For example, index 2 with a step of 440 puts grid at -880, bringing that child onto the
        // center line.
        targetPosX = -targetIdx * step;
        if (OnTargetChange != null)
        {
            OnTargetChange(targetIdx);
        }
    }

    public int GetIdx()
    {
        return targetIdx;
    }

    /// <summary>
    /// EventTrigger 关联的end 方法   指定当前target
    /// </summary>
    public void EndDrag()
    {
        float tempStep = step;
        int targetIndex = 0;
        // Keeps the child nearest the center line within one step; 0 if none is.
        for (int i = 0; i < child.Count; i++)
        {
            // Distances use the laid-out child positions. Only children within one step count, and
            // a tie keeps the lower index.
            float dis = Mathf.Abs(child[i].transform.localPosition.x + grid.transform.localPosition.x + x);
            if (dis < tempStep)
            {
                tempStep = dis;
                targetIndex = i;
            }
        }
        SetTargetIdx(targetIndex);
    }

    void Update()
    {
        if (!init)
        {
            return;
        }

        if (targetPosX != null
        && targetPosX != grid.transform.localPosition.x)
        {
            // Each frame covers 20% of the remaining gap. Once the gap is under 2 units, grid
            // snaps to the target and the target is cleared so later frames stop pulling.
            if (Mathf.Abs(targetPosX.Value - grid.transform.localPosition.x) < 2)
            {
                grid.transform.localPosition = new Vector3(targetPosX.Value, 0, 0);
                targetPosX = null;
            }
            else
            {
                float px = Mathf.Lerp(grid.transform.localPosition.x, targetPosX.Value, 0.2f);
                grid.transform.localPosition = new Vector3(px, 0, 0);
            }
        }

        // Layout runs only when grid moved. A resting grid off a multiple of step calls EndDrag to
        // snap to the nearest child. lastX starts at -1 so that the first frame lays out.
        if (lastX == grid.transform.localPosition.x)
        {
            if (grid.transform.localPosition.x % step != 0)
            {
                EndDrag();
            }
            return;
        }

        float currentPos = grid.transform.localPosition.x + x; //当前位置
        for (int i = 0; i < child.Count; i++)
        {
            // localPos is slot i's offset from the center line. Within one step of the center,
            // scale rises linearly to 1.2 at 0, and children right of center get up to 0.2 step of
            // extra spacing. After the common -0.1 step shift, with a step of 440, the centered
            // child sits at 440i scaled 1.2 and each neighbour lies 44 further out.
            float localPos = currentPos + i * step;
            if (localPos < -step)
            {
                child[i].localPosition = new Vector3(step * i, 0, 0);
                child[i].localScale = Vector3.one;
            }
            else if (localPos < 0)
            {
                float adapt = 0.2f - (localPos * -1) / step * 0.2f;
                child[i].localPosition = new Vector3(step * i + adapt * 0.5f * step, 0, 0);
                child[i].localScale = Vector3.one * (1 + adapt);
            }
            else if (localPos < step)
            {
                float adapt = 0.2f - (localPos) / step * 0.2f;
                child[i].localPosition = new Vector3(step * i + (0.2f - adapt * 0.5f) * step, 0, 0);
                child[i].localScale = Vector3.one * (1 + adapt);
            }
            else
            {
                child[i].localPosition = new Vector3(step * (i + 0.2f), 0, 0);
                child[i].localScale = Vector3.one;
            }
            child[i].localPosition -= new Vector3(step * 0.1f, 0, 0);
        }

        lastX = grid.transform.localPosition.x;
    }
}
