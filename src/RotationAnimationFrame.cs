/*
 * Plays looping hint animations on the rotate object and reports when the device has been moved
 * enough. StartAnimation stores the gyro attitude and loops a Y-axis swing until the attitude
 * differs by more than 30 degrees, then invokes CloseAnimation and stops. StartOrentationRotation
 * loops a 90-degree Z turn and, in LandscapeLeft, invokes OrentationRotateEnd and stops once
 * gravity points nearly straight down. time and orentationTime each hold -1 while their animation
 * is off.
 */
using System;
using UnityEngine;

public class RotationAnimationFrame : BaseFrame
{
    static RotationAnimationFrame ins;
    public static RotationAnimationFrame Ins { get {
            // Fetched once from FrameMgr and cached.
            if (ins == null)
                ins = (RotationAnimationFrame)FrameMgr.GetFrame("RotationAnimationFrame");
            return ins;
        } }
    public RenderTexture renderTexture;
    public GameObject rotate;
    public Camera mCamera;
    public GameObject arrow;
    // Start is called before the first frame update
    void Start()
    {
        // The canvas renders through this frame's own camera.
        transform.GetComponent<Canvas>().worldCamera = mCamera;
        BaseStart();
    }
    public override void Active(params object[] data)
    {
        base.Active(data);
        if (transform.parent != null)
        {
            // Detaching to the scene root keeps the former parent's transforms from moving it.
            transform.SetParent(null);
        }

    }
    public Action CloseAnimation;
    Quaternion last;
    public void StartAnimation()
    {
        // Baseline for the 30-degree change that ends the swing.
        last = Input.gyro.attitude;
        time = 0;
        orentationTime = -1;
        arrow.SetActive(true);
        Active();
        
    }
    public float time = -1;
    public float orentationTime = -1;
    // Update is called once per frame
    void Update()
    {
        if (time != -1)
        {
            time += Time.deltaTime;
            rotate.transform.localEulerAngles = new Vector3(0, GetRotation(time), 0);
            // The swing loops every 3 seconds.
            if (time > 3)
                time = 0;
            if (Quaternion.Angle(last, Input.gyro.attitude) > 30)
            {
                CloseAnimation?.Invoke();
                time = -1;
            }
        }

        if (orentationTime != -1)
        {
            if (Screen.orientation == ScreenOrientation.LandscapeLeft)
            {
                // 0.866 is the cosine of 30 degrees, so this holds when gravity is within 30
                // degrees of straight down.
                if (Vector3.Dot(Input.gyro.gravity.normalized, Vector3.down) > 0.866f)
                {
                  
                    OrentationRotateEnd?.Invoke();
                    orentationTime = -1;
                    return;
                }
            }
            orentationTime += Time.deltaTime;
            rotate.transform.localEulerAngles = new Vector3(0, 0, GetRotationForOrientation(orentationTime));
            if (orentationTime > 2)
                orentationTime = 0;
        }
    }
    /// <summary>
    /// Maps a 3-second cycle to a Y angle: 0 to 45 over the first third of a second, a hold at 45,
    /// back to about 0 by 1s (t = 0.825 gives 22.5), rest until 2s, then the same swing on the
    /// negative side to -45 and back near 0 by 3s.
    /// </summary>
    public float GetRotation(float t)
    {
        if (t < 0.33f)
        {
            return t / 0.33f * 45;
        }
        else if (t < 0.66f)
        {
            return 45;
        }
        else if (t < 1)
        {
            return -(t) / 0.33f * 45 + 135;
        }
        else if (t< 2)
            return 0;
        else if (t < 2.33f)
        {
            return -(t-2) / 0.33f * 45 ;
        }
        else if (t < 2.66f)
        {
            return -45;
        }
        else if (t < 3)
        {
            return (t-2) / 0.33f * 45 - 135;
        }
        return 0;
    }
    public Action OrentationRotateEnd;
    public void StartOrentationRotation()
    {
        // Setting time to -1 stops the swing, so only the orientation hint runs.
        time = -1;
        orentationTime = 0;
        arrow.SetActive(false);
        Active();
    }
    /// <summary>
    /// Holds 0 for the first second, then turns from 0 to 90 over the next, e.g. t = 1.5 gives 45.
    /// </summary>
    public float GetRotationForOrientation(float t)
    {
        if (t < 1)
        {
            return 0;
        }
        else if (t < 2)
        {
            return (t - 1) * 90;
        }
        return 0;
    }
}
