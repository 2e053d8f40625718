using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 硬件检测: shows the CPU check that start-up asked the server for (json_cpu_validate) and the
/// device facts.
/// </summary>
public class HardwareFrame : BaseFrame
{
    /// <summary>
    /// Set by ClientInvoked.CpuCalidate from the server's reply.
    /// </summary>
    public static bool CPUOK;

    public Button Back;
    public Text CpuResult;
    public Text DeviceModel;
    public Text GyroResult;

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
        DeviceModel.text = SystemInfo.deviceModel;
        GyroResult.text = SystemInfo.supportsGyroscope ? "支持陀螺仪" : "不支持陀螺仪";
    }
}
