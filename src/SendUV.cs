/*
 * While a projection session is sending, works out where the main camera's view meets the current
 * sphere and sends that point to the box. About every 0.1 s a coroutine passes the latest point
 * string to VideoControl at the end of the frame; it is sent as a Point message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SendUV : MonoBehaviour
{

    private string newImageString;
    private string path;
    private string uv_x;
    private string uv_y;
    private string pointxyz;
	public static SendUV ActiveSender;


    public string TestStr;

    private void Awake()
    {
        ActiveSender = this;
    }

    private float time;
    private float VideoCurrentTime;

    // Update is called once per frame
    void Update()
    {
        // UdpClient sets this after the box answers the handshake, and VideoClose clears it.
        if (UdpClient.IsSend)
        {
            if (DevideScreenPlayer.Ins.CurrentSphere == null)
                return;
            // The ray starts 1000 units ahead of the camera and points back toward it, so it meets
            // the sphere from outside along the view direction.
            Vector3 origin = Camera.main.transform.TransformPoint(Vector3.forward * 1000);
            Ray ray = new Ray(origin, (Camera.main.transform.position - origin));
            //默认渲染物体有MeshCollider，如果没有需要添加
            if (DevideScreenPlayer.Ins.CurrentSphere.GetComponent<MeshCollider>() == null)
            {
                // Physics.Raycast needs a collider, so one is added the first time it is missing.
                DevideScreenPlayer.Ins.CurrentSphere.AddComponent<MeshCollider>();

            }

            if (Physics.Raycast(ray, out RaycastHit hit))
            {
                if (DevideScreenPlayer.Ins.CurrentVideoType == DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE)
                {
                    // Coordinates are scaled down by 100, so a hit at (250, -50, 0) is sent as
                    // "2.5_-0.5_0". Other video types send no point.
                    pointxyz = string.Format("{0}_{1}_{2}", hit.point.x / 100, hit.point.y / 100, hit.point.z / 100);
                }
                else if(DevideScreenPlayer.Ins.CurrentVideoType == DevideScreenPlayer.VideoType.ASSET_TYPE_VR_VIDEO 
                    || DevideScreenPlayer.Ins.CurrentVideoType == DevideScreenPlayer.VideoType.ASSET_TYPE_VR_VIDEO_UP_DOWN_3D)
                {
                    VideoCurrentTime = DevideScreenPlayer.Ins.player.Control.GetCurrentTimeMs();
                    // Videos also send the playback time in milliseconds, cut to a whole number.
                    pointxyz = string.Format("{0}_{1}_{2}_{3}", hit.point.x / 100, hit.point.y / 100, hit.point.z / 100, (long)VideoCurrentTime);
                }
                else
                    return;


                // Time only adds up on frames that hit and build a point, and it resets after each
                // send.
                time += Time.deltaTime;
                if (time >= 0.1f)
                {

                    StartCoroutine(Sendstr());
                    time = 0;
                }

            }
        }
    }

    IEnumerator Sendstr()
    {
        yield return new WaitForEndOfFrame();
        VideoControl.ActiveController.VideoCurrentPoint(pointxyz);
    }

    void restart()
    {
        float duration = DevideScreenPlayer.Ins.player.Info.GetDurationMs();
        float CurrentTime = VideoCurrentTime;

    }



    /// <summary>
    /// Returns seconds by default, or milliseconds when inSeconds is false. Counted from the Unix epoch
    /// in UTC and rounded to the nearest whole number.
    /// </summary>
    public static long GetTimeStamp(bool inSeconds = true)
    {
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        long ret;
        if (inSeconds)
            ret = Convert.ToInt64(ts.TotalSeconds);
        else
            ret = Convert.ToInt64(ts.TotalMilliseconds);
        return ret;
    }

    private void OnDisable()
    {
        
    }

}
