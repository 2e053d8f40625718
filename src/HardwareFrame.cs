using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 硬件检测: shows the CPU check that start-up asked the server for (json_cpu_validate).
/// </summary>
public class HardwareFrame : BaseFrame
{
    /// <summary>
    /// Set by ClientInvoked.CpuCalidate from the server's reply.
    /// </summary>
    public static bool CPUOK;

    public Button Back;
    public Text CpuResult;

    void Start()
    {
        BaseStart();
        Back.onClick.AddListener(() =>
        {
            FrameMgr.DeactiveFrame();
        });
    }

    public override void Loaded()
    {
        base.Loaded();
        TitleFrame.Ins.BottomView(false);
        CpuResult.text = CPUOK ? "CPU支持播放" : "CPU不支持播放";
    }
}
