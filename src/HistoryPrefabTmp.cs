/*
 * A BaseVideoTmp item with two extra texts for viewing times.
 */
using UnityEngine;
using UnityEngine.UI;

public class HistoryPrefabTmp : BaseVideoTmp
{
    // 预览
    public Text time_Pass;
    // 上次观看 播放
    public Text time_LastWatch;
}
