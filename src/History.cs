/*
 * Shows the signed-in user's watch history as a scrolling list of rows. Loaded hides the title
 * bar's top and bottom, hides the row template, sends the json_myplay request through
 * ClientCommond.Getmyplay, and then fills the rows from whatever the "History" proxy holds at that
 * moment. A later VideoDataUpdate notification for "History" refills the list while the frame is
 * active. Tapping a row stores "History" and the row's index in DataMgr, then opens
 * DetailVideoFrame with that item's info.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 观看历史: lists HistoryProxy ("History", filled by json_myplay) with HistoryPrefabTmp rows,
/// the way MyFavorite lists bookmarks.
/// </summary>
public class History : BaseFrame
{
    public UIEventListener btn_Back;
    public Text Count;
    public ZScrollView ZScroll;
    public HistoryPrefabTmp prefab;

    /// <summary>
    /// Rows are reused by index and are never destroyed, so the pool only grows to the longest list
    /// shown; a shorter list leaves the extra rows hidden.
    /// </summary>
    private List<HistoryPrefabTmp> GoPool = new List<HistoryPrefabTmp>();

    private void Start()
    {
        base.BaseStart();
        btn_Back.onClick = (UnityEngine.EventSystems.PointerEventData eventData) =>
        {
            FrameMgr.DeactiveFrame();
        };
    }

    public override void Loaded()
    {
        TitleFrame.Ins.BottomView(false);
        TitleFrame.Ins.TopView(false);
        prefab.gameObject.SetActive(false);
        ClientCommond.Getmyplay(1, null, DataMgr.userInfo.UserCode, "OTT");
        GetHistoryMassage();
    }

    void GetHistoryMassage()
    {
        // Every pooled row is hidden first, and the loop below shows only the first len again.
        GoPool.ForEach((go) =>
        {
            go.gameObject.SetActive(false);
        });
        BaseProxy proxy = DataMgr.GetProxy("History");
        int len = proxy.keys.Count;
        Count.text = len.ToString();
        for (int i = 0; i < len; i++)
        {
            HistoryData history = (HistoryData)proxy.vidoDatas[proxy.keys[i]];
            // A new row is created under the scroll view's first child, and its play button's
            // ZDragItem is given ZScroll.
            if (i >= GoPool.Count)
            {
                GoPool.Add(Instantiate(prefab, ZScroll.transform.GetChild(0)));
                GoPool[i].btn_Play.GetComponent<ZDragItem>().scroll = ZScroll;
            }
            HistoryPrefabTmp tmp = GoPool[i];
            // idx copies i because all the click closures share the one loop variable; without the
            // copy, every row would report the loop's final value.
            int idx = i;
            tmp.gameObject.SetActive(true);
            tmp.title.text = history.GetName();
            LoadImage.Ins.ImageLoad(tmp.poster, history.GetPoster());
            tmp.time_Pass.text = "观看至" + CommonFunc.FormatTimeCN(history.GetResumePoint());
            tmp.time_LastWatch.text = history.ModifyTime();
            tmp.btn_Play.onClick = (eventData) =>
            {
                // The detail opens with the item's movie info once it has arrived.
                BaseData info = history.GetInfo();
                if (info == null)
                    return;
                DataMgr.CurrentPlayNodeIdx = "History";
                DataMgr.CurrentPlayIdx = idx;
                FrameMgr.ActiveFrame("DetailVideoFrame", true, info, 0, true);
            };
        }
        // For example, with a screen height of 1920 and top and bottom bars of 150 each,
        // targetHeight is 1920 - 460 = 1460, and five rows give a content length of 1500.
        int targetHeight = AdjustScreen.CurrentHeight - (AdjustScreen.BottomHeight + AdjustScreen.TopHeight + 160);
        ZScroll.Init(0, -targetHeight, 0, -20, (300) * len);
    }

    public override string[] Listeners()
    {
        return new string[] { "VideoDataUpdate" };
    }

    public override void HandleNotifications(string notificationName, params object[] data)
    {
        if (notificationName == "VideoDataUpdate")
        {
            // Updates for any other proxy, or that arrive while the frame is inactive, are
            // ignored.
            if (gameObject.activeSelf && data[0].ToString().CompareTo("History") == 0)
                GetHistoryMassage();
        }
    }
}
