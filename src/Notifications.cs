/*
 * Name-based publish/subscribe hub backed by one static dictionary. Listeners register under their
 * Name. SendNotification walks every registered listener and calls HandleNotifications once for
 * each entry in its notificationNames that matches the sent name. The constants are the shared
 * message names, and matching is by exact value, so senders and listeners should use the same
 * constant.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// 管理各种观察者监听，增删
/// </summary>
public class Notifications : MonoBehaviour
{
    public const string HeadInfoUpdate = "HeadInfoUpdate";          // 更新头部信息
    public const string VideoDataUpdate = "VideoDataUpdate";        // 影片数据更新
    public const string MovieInfoUpdate = "MovieInfoUpdate";        // 影片数据更新
    public const string NormalVideoUpdate = "NormalVideoUpdate";    // 源数据更新
    public const string Normal_NewVideoUpdate = "Normal_NewVideoUpdate";    // 合作院线源数据更新
    public const string AuthologyDataUpdate = "AuthologyDataUpdate";// 影片列表数据更新
    public const string V3DTreeDataUpdate = "V3DTreeDataUpdate";    // 列表树数据更新
    public const string WeekRankDataUpdate = "WeekRankDataUpdate";  // 周排行更新
    public const string LoveRankDataUpdate = "LoveRankDataUpdate";  // 最爱排行更新
    public const string SearchListUpdate = "SearchListUpdate";      // 搜索列表更新
    public const string LabelListUpdate = "LabelListUpdate";        // 标签列表更新
    public const string OTTCombineSuccess = "OTTCombineSuccess";    // ott绑定成功
    public const string CurrentRateUpdate = "CurrentRateUpdate";    // 当前比例改变
    public const string FinishedPlaying = "FinishedPlaying";        // 播放完毕
    public const string CurrentPlayUpdate = "CurrentPlayUpdate";    // 当前播放进度
    public const string CurrentViewUpdate = "CurrentViewUpdate";    // 当前观看时间
    public const string ChangeNet = "ChangeNet";
    public const string AppButtonClick = "AppButtonClick ";
    public const string EnterVR = "EnterVR";
    public const string LeaveVR = "LeaveVR";
    public const string WebrequestError = "WebrequestError";
    public const string WebrequestOK = "WebrequestOK";
    public const string RePlayVideo = "RePlayVideo";
    public const string PlayInfoUpdate = "PlayInfoUpdate";
    public const string MoiveInfoUpdate = "MoiveInfoUpdate";
    public const string SetTips = "SetTips";
    public const string SetMaskView = "SetMaskView";
    public const string CloseMaskView = "CloseMaskView";
    public const string PlayerPlayPuaseChange = "PlayerPlayPuaseChange";
    public const string CombineTips = "CombineTips";
    public const string FreeCombine = "FreeCombine";        // 免费激活
    public const string VideoStalled = "VideoStalled";      // 卡顿
    public const string TestPlayEnd = "TestPlayEnd";        // 试看结束
    public const string ChangeFlag = "ChangeFlag";          //影片更换
    public const string JumpFlag = "JumpFlag";              //影片跳转
    public const string TouchMove = "TouchMove";            // 触屏移动
    public const string TitieFrameTopView = "TitieFrameTopView";    // 列表上方提示
    public const string TitieFrameBottomView = "TitieFrameBottomView";// 列表下方提示
    public const string LoginSuccess = "LoginSuccess";      // 登陆成功
    public const string ImageBGMPlay = "ImageBGMPlay";      // 图片BGM
    public const string GetPermissionBack = "GetPermissionBack";      // 错误还回

    /// <summary>
    /// Keyed by Listener.Name, so two listeners with the same name cannot both be registered.
    /// </summary>
    public static Dictionary<string, Listener> listeners = new Dictionary<string, Listener>();

    public static void AddListener(Listener listener)
    {
        // A second listener with a name already taken is ignored, and the first stays registered.
        if (!listeners.ContainsKey(listener.Name))
        {
            listeners.Add(listener.Name, listener);
        }
    }

    public static void RemoveListener(Listener listener)
    {
        // Removal goes by name, so it removes whichever listener holds that name, even a different
        // object.
        if (listeners.ContainsKey(listener.Name))
        {
            listeners.Remove(listener.Name);
        }
    }

    /// <summary>
    /// 发送消息
    /// </summary>
    /// <param name="notificationName"></param>
    /// <param name="data"></param>
    public static void SendNotification(string notificationName, params object[] data)
    {
        // Handlers must not add or remove listeners during this loop, because changing a
        // Dictionary inside foreach throws InvalidOperationException. data is passed through
        // unchanged.
        foreach (var item in listeners)
        {
            Listener listener = item.Value;
            for (int i = 0; i < listener.notificationNames.Length; i++)
            {
                // CompareTo returning 0 means the strings are equal under culture-sensitive
                // comparison. A name a listener lists twice triggers two calls.
                if (listener.notificationNames[i].CompareTo(notificationName) == 0)
                {
                    // 调用观察者的方法
                    listener.HandleNotifications(notificationName, data);
                }
            }
        }
    }
}
