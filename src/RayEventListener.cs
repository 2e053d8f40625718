/*
 * Raises hover and gaze events for an object hit by a ray. OnEnter and OnExit are called from
 * outside, or by mouse events in the Windows editor. While hovered, Update repeats onOver(true).
 * When onFocus is set, Update fires it once after focusTime seconds of continuous hover.
 * FocusPoint.Ins shows the matching progress ring, so it must exist whenever onFocus is set.
 */
using UnityEngine;

public class RayEventListener : MonoBehaviour
{
    public delegate void VoidDelegate();
    public delegate void BoolDelegate(bool state);
    public VoidDelegate onEnter;
    public BoolDelegate onOver;
    public VoidDelegate onExit;
    public VoidDelegate onFocus;

    public const float focusTime = 1;
    private bool havefocus;

    [HideInInspector]
    public Vector3 hitPoint;
    public void SetHitPoint(Vector3 point)
    {
        hitPoint = point;
    }
    public virtual void OnEnter()
    {
        if (onEnter != null)
            onEnter();
        if (onOver != null)
            onOver(true);
        IsOver = true;

        // Starting at 0 arms the gaze count in Update; -1 means not counting.
        _focusTime = 0;

        if (onFocus != null)
            FocusPoint.Ins.StartFocus();
    }

    public virtual void OnExit()
    {
        if (onExit != null)
            onExit();
        if (onOver != null)
            onOver(false);
        // Clearing havefocus on exit lets the next hover trigger onFocus again.
        havefocus = false;
        IsOver = false;

        _focusTime = -1;

        if (onFocus != null)
            FocusPoint.Ins.EndFocus();
    }

    private float _focusTime = -1;

    private bool isOver = false;
    public bool IsOver
    {
        set { isOver = value; }
        get { return isOver; }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (IsOver)
        {
            if (onOver != null)
            {
                onOver(true);
            }
        }

        //如果此UI非注视UI，则只在后处理中执行
        if (onFocus == null)
            return;

        //如果本次注视点击后未眼睛未离开UI，则屏蔽点击
        if (havefocus)
            return;

        //进行注视事件
        if (_focusTime >= 0)
        {
            _focusTime += Time.deltaTime;
            if (_focusTime > focusTime)
            {
                havefocus = true;
                onFocus();
            }
        }
    }

    void OnMouseEnter()
    {
        // Mouse events stand in for the ray only in the Windows editor.
        if (Application.platform == RuntimePlatform.WindowsEditor)
            OnEnter();
    }
    void OnMouseExit()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
            OnExit();
    }
}
