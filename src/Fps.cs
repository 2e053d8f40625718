/*
 * Measures the frame rate over windows of just over one second of real time and draws it near the
 * top-right corner. Update counts frames and recalculates at the end of each window; OnGUI shows
 * the latest values.
 */
using System;
using UnityEngine;

public class Fps : MonoBehaviour
{
    public double fps = 60;
    private double ms = 0;
    private double lastInterval;
    private int frames = 0;
    private double updateInterval = 1;

    GameObject UIROOT;
    GameObject OrientationFixer;

    // Use this for initialization
    void Start()
    {
        UIROOT = GameObject.Find("UI_Root");
        OrientationFixer = GameObject.Find("OrientationFixer");
        lastInterval = Time.realtimeSinceStartup;
        frames = 0;
    }

    // Update is called once per frame
    void Update()
    {
        ++frames;
        float timeNow = Time.realtimeSinceStartup;
        if (timeNow > lastInterval + updateInterval)
        {
            // For example, 58 frames in 1.02 s give about 56.86 FPS and 17.6 ms. Math.Max guards
            // against division by zero.
            fps = frames / (timeNow - lastInterval);
            ms = 1000.0 / Math.Max(fps, 0.00001f);
            frames = 0;
            lastInterval = timeNow;
        }
    }

    void OnGUI()
    {
        GUILayout.BeginArea(new Rect(Screen.width - 100, 150, 100, 200));
        GUILayout.Label(ms.ToString("f1") + "ms " + fps.ToString("f2") + "FPS");
        GUILayout.EndArea();
    }
}
