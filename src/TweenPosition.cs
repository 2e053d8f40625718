/*
 * Moves an object back along local -Z by moveDis when a pointer enters and returns it when the
 * pointer exits, over during seconds. It listens through a UIEventListener on this object or on
 * its parent. OnEnter and OnExit set start and end and turn the current position into elapsed
 * time, so a reversal mid-move continues from where the object is. A time of -2 means resting at
 * the original spot, -1 means resting at the destination, and any value above -1 means a move is
 * running.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class TweenPosition : MonoBehaviour
{
    public bool rotate;
    public float during;
    public int moveDis;
    float time = -2;
    Vector3 start;
    Vector3 end;
    Vector3 orignal;
    Vector3 destination;
    public Action End;
    public UIEventListener rel;
    /// <summary>
    /// Guards OnExit, so an exit with no matching enter does nothing.
    /// </summary>
    bool enter = false;
    GameObject rotateObj;
    const float xmax = 160;
    const float ymax = 90;
    const float angleMax = 10;
    private void Awake()
    {
        if (this.transform.childCount != 0)
        {
            // The first child, if present, is the object whose rotation OnExit resets.
            rotateObj = transform.GetChild(0).gameObject;
        }
    }
    public void ResetTween()
    {
        enter = false;
    }
    public void AddEvent()
    {
        if (rel == null)
        {
            rel = UIEventListener.Get(gameObject);
        }
        if (rel == null)
        {
            return;
        }
        // Handlers are added, not replaced, so each call of AddEvent or AddEventInParent adds
        // another pair.
        rel.onEnter += (x) =>
        {
            OnEnter();
        };
        rel.onExit += (x) =>
        {
            OnExit();
        };
    }
    public void AddEventInParent()
    {
        if (rel == null)
        {
            rel = transform.parent.GetComponent<UIEventListener>();
        }
        if (rel == null)
        {
            return;
        }
        rel.onEnter += (x) =>
        {
            OnEnter();
        };
        rel.onExit += (x) =>
        {
            OnExit();
        };
    }

    public void OnEnter()
    {
        enter = true;
        // The origin is captured only when resting at the original spot, so a mid-move position
        // never becomes the new origin.
        if (time == -2)
        {
            orignal = transform.localPosition;
            transform.InverseTransformPoint(Vector3.zero);
            destination = orignal + Vector3.back * moveDis;
        }
        start = orignal;
        end = destination;
        // Elapsed time from progress: halfway to the destination with during 0.4 gives 0.2 s, and
        // the Lerp carries on from there.
        time = Vector3.Distance(transform.localPosition, orignal) / Vector3.Distance(end, orignal) * during;
    }

    public void OnExit()
    {
        if (!enter)
        {
            return;
        }
        enter = false;
        start = destination;
        end = orignal;
        // Same conversion for the way back; halfway back with during 0.4 also starts at 0.2 s.
        time = Vector3.Distance(transform.localPosition, destination) / Vector3.Distance(orignal, destination) * during;
        if (rotate)
        {
            if (rotateObj != null)
            {
                rotateObj.transform.localEulerAngles = Vector3.zero;
            }
        }
    }
    private void Update()
    {
        if (time > -1)
        {
            time += Time.deltaTime;
            transform.localPosition = Vector3.Lerp(start, end, time / during);
            if (time > during)
            {
                // Ending while entered rests at -1 and keeps the stored origin. Ending after an
                // exit returns to -2, so the next enter captures the origin again.
                time = enter ? -1 : -2;
                transform.localPosition = end;
                // End fires after moves in both directions.
                End?.Invoke();
            }
        }
    }
}
