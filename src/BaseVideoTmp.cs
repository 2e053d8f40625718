using UnityEngine;
using UnityEngine.UI;

// 作用，抽象出预设体封装为一个类，可以使用借口简化
// 可操作的按钮如下：
// btn_Play
// btn_More

/// <summary>
/// 搜索页，单集视频，标签视频
/// </summary>
public class BaseVideoTmp : MonoBehaviour
{
    public Text title;

    public Text own;

    public RawImage poster;

    public Image style;

    public Text flag;

    /// <summary>
    /// 温馨提示
    /// </summary>
    public Text message;

    public Text time_Total;

    // 付费
    public GameObject obj_Pay;

    // 排行
    public GameObject obj_Rank;
    /// <summary>
    /// 当前预设体,展示的播放视频
    /// </summary>
    public UIEventListener btn_Play;
    
    /// <summary>
    /// 当前预设体，展示的视频信息详情
    /// </summary>
    public UIEventListener btn_More;
}
