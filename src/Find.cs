/*
 * Drives a discovery page: a horizontal strip of subject cards above three tabbed lists (weekly
 * rank, collect rank and tags) that share one scrolling header object, parent. LoadRank builds the
 * subject strip once, together with the current tab's list, from DataMgr and TagProxy data.
 * Data-update notifications re-render the lists, and network notifications retry loading. Each
 * list reuses pooled item objects and creates more only when the data outgrows the pool.
 * OnRankClick switches tabs, and Update passes vertical scrolling between the parent header and
 * the active list, so the header collapses to part1Y before the list itself scrolls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Find: BaseFrame
{
    public Button Btn_History, SearchImage, WeeksClick, CollectsClick, LabelsClick;

    public GameObject parent;

    public ZDragItem zDrag;

    ZScrollView CurrentZScroll;

    public ZScrollView SubZScroll,WeekZScroll,ColZScroll,LabelZScroll;
    public GameObject SubPrefab;
    public GameObject labelPrefab;

    public List<GameObject> RankSelects = new List<GameObject>();
    public List<GameObject> RankPanels = new List<GameObject>();

    /// <summary>
    /// rankAreaHeight is the height left for the list once the bars and both fixed parts are
    /// subtracted from the screen; rankBaseHeight adds part1Y back. Both are set in Init.
    /// </summary>
    int rankAreaHeight;
    int rankBaseHeight;

    /// <summary>
    /// part1Y is how far the parent header scrolls before Update pins it; part2Y is used only in
    /// the height calculation.
    /// </summary>
    readonly int part1Y = 585, part2Y = 180;
    readonly int subWidth = 570;

    List<SubPrefabTmp> SubPrefabTmp = new List<SubPrefabTmp>();

    /// <summary>
    /// Height given to each rank or label row when sizing a list.
    /// </summary>
    readonly int tmpHeight = 300;

    List<BasePlayTmp> WeeksClicksTmp = new List<BasePlayTmp>();
    List<BasePlayTmp> CollectsTmp = new List<BasePlayTmp>();
    List<LabelsTmp> LabelsTmp = new List<LabelsTmp>();

    public GameObject None1, None2, None3;

    /// <summary>
    /// Active tab: 0 weekly, 1 collect, 2 tags; it also indexes RankSelects and RankPanels.
    /// </summary>
    int CurListIdx;
    /// <summary>
    /// Set to false when LoadRank finds no network; this blocks tab switching until a ChangeNet
    /// notification.
    /// </summary>
    private bool isWebReachable = true;

    void Start()
    {
        Init();
        BaseStart();

        SetButtons();
    }

    void Init()
    {
        // Example: CurrentHeight 1920 with bars summing to 300 gives 1920 - (300 + 585 + 180) =
        // 855, and rankBaseHeight = 855 + 585 = 1440.
        rankAreaHeight = AdjustScreen.CurrentHeight - (AdjustScreen.BottomHeight + AdjustScreen.TopHeight + AdjustScreen.BottomButtonHieght + part1Y + part2Y);

        rankBaseHeight = rankAreaHeight + part1Y;

        // All three lists start with min -rankAreaHeight and content height rankBaseHeight before
        // any data is shown.
        WeekZScroll.Init(0, -rankAreaHeight, 0, -20, rankBaseHeight);
        ColZScroll.Init(0, -rankAreaHeight, 0, -20, rankBaseHeight);
        LabelZScroll.Init(0, -rankAreaHeight, 0, -20, rankBaseHeight);

        CurrentZScroll = WeekZScroll;
        zDrag.scroll = WeekZScroll;

        LoadRank();

        SubPrefab.SetActive(false);
        labelPrefab.SetActive(false);
    }

    public override void Loaded()
    {
        TitleFrame.Ins.TopView(false);
        TitleFrame.Ins.BottomView(true);
    }


    void LoadRank()
    {
        // With no network nothing loads and the Gain flags stay false, so a reload after ChangeNet
        // builds everything.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            isWebReachable = false;
            Debug.Log("无网络连接");
            return;
        }
            
        // Each case loads only when its list has not been built yet; the subject strip is built
        // together with the first list loaded.
        switch (CurListIdx)
        {
            case 0:
                if (!GainWeeksTmp)
                {
                    LoadingRank = true;
                    if (!GainSubsTmp)
                        SetSubView();
                    SetWeekView();
                }
                break;
            case 1:
                if (!GainColsTmp)
                {
                    LoadingRank = true;
                    if (!GainSubsTmp)
                        SetSubView();
                    SetCollectView();
                }
                break;
            case 2:
                if (!GainLabelsTmp)
                {
                    LoadingRank = true;
                    if (!GainSubsTmp)
                        SetSubView();
                    SetLabelView();
                }
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// LoadingRank blocks tab clicks while a list is loading; each Gain flag records that its view
    /// has been built at least once, which stops LoadRank from rebuilding it.
    /// </summary>
    bool LoadingRank, GainSubsTmp, GainWeeksTmp, GainColsTmp, GainLabelsTmp;

    public override string[] Listeners()
    {
        return new string[] { "WeekRankDataUpdate", "LoveRankDataUpdate", "ChangeNet", "WebrequestError" };
    }

    public override void HandleNotifications(string notificationName, params object[] data)
    {
        if (notificationName == "WeekRankDataUpdate")
        {
             // Data arrival rebuilds the weekly list whichever tab is shown.
             GainWeeksTmp = true;
             LoadingRank = false;
             SetWeekView();
        }
        else if (notificationName == "LoveRankDataUpdate")
        {
            GainColsTmp = true;
            LoadingRank = false;
            SetCollectView();
        }
        else if (notificationName == "ChangeNet") {
            LoadingRank = false;
            isWebReachable = true;
            LoadRank();
        }
        else if(notificationName == "WebrequestError")
        {
            // Retries after a failed request; LoadRank reloads only tabs that are not built yet.
            LoadingRank = false;
            LoadRank();
        }
    }

    void SetSubView()
    {
        None1.SetActive(false);
        // Every pooled card is hidden first, so cards beyond the current node count stay hidden;
        // the pool grows when there are more nodes than cards.
        SubPrefabTmp.ForEach(go => go.gameObject.SetActive(false));

        int count = FindProxy.nodes.Count;

        for (int i = 0; i < count; i++)
        {
            if (i >= SubPrefabTmp.Count)
            {
                var obj = Instantiate(SubPrefab, SubZScroll.transform, false);
                SubPrefabTmp.Add(obj.GetComponent<SubPrefabTmp>());
            }

            SubPrefabTmp[i].gameObject.SetActive(true);

            var tempNode = FindProxy.nodes[i];
            var datas = DataMgr.GetProxy(tempNode);

            // Each node's headTitleInfo entry needs at least one poster, because posters[0] is
            // read.
            LoadImage.Ins.ImageLoad(SubPrefabTmp[i].subTex, FindProxy.headTitleInfo[FindProxy.nodes[i]].posters[0]);
            SubPrefabTmp[i].subTitle.text = FindProxy.headTitleInfo[FindProxy.nodes[i]].name;
            SubPrefabTmp[i].subNum.text = datas.keys.Count.ToString();

            BtnSubTmpActions(i, tempNode);
        }

        // Content width is one card width per node plus 30, so 4 nodes give 570 * 4 + 30 = 2310.
        SubZScroll.Init(1125, 0, 0, -60, subWidth * count + 30);

        GainSubsTmp = true;
    }

    /// <summary>
    /// 视频周上榜：返回classfid下的所有资源列表
    /// </summary>
    /// <param name="xdata"></param>
    void SetWeekView(params object[] xdata)
    {
        None2.SetActive(false);

        // The first three rows are created once with rank badge child i turned on, marking the top
        // three; rows added later get no badge.
        if (WeeksClicksTmp.Count == 0)
        {
            for (int i = 0; i < 3; i++)
            {
                var obj = Instantiate(UI_Root.Ins.videoObj, WeekZScroll.transform);
                WeeksClicksTmp.Add(obj.GetComponent<BasePlayTmp>());
                WeeksClicksTmp[i].btn_Play.GetComponent<ZDragItem>().scroll = WeekZScroll;
                WeeksClicksTmp[i].obj_Rank.transform.GetChild(i).gameObject.SetActive(true);
            }
        }

        WeeksClicksTmp.ForEach(go => go.gameObject.SetActive(false));

        // Loops by index over the proxy's key list, but a row is filled only when that key exists
        // in the data dictionary; rows for missing keys stay hidden.
        var count = DataMgr.GetDatas("WeekRank").Keys.Count;

        for (int i = 0; i < count; i++)
        {
            var key = DataMgr.GetProxy("WeekRank").keys[i];

            if (DataMgr.GetDatas("WeekRank").ContainsKey(key))
            {
                var data = DataMgr.GetDatas("WeekRank", i);

                if (i >= WeeksClicksTmp.Count)
                {
                    var obj = Instantiate(UI_Root.Ins.videoObj, WeekZScroll.transform);
                    WeeksClicksTmp.Add(obj.GetComponent<BasePlayTmp>());
                    WeeksClicksTmp[i].btn_Play.GetComponent<ZDragItem>().scroll = WeekZScroll;
                }

                WeeksClicksTmp[i].gameObject.SetActive(true);

                // The click callback records which list and index are playing before opening a
                // viewer.
                WeeksClicksTmp[i].SetData(data,  i,
                    (playIdx) => {
                        DataMgr.CurrentPlayNodeIdx = "WeekRank";
                        DataMgr.CurrentPlayIdx = playIdx;

                        // VR images open in the full-screen image frame; if the image has
                        // children, the first child's asset id is requested instead of the image's
                        // own.
                        if (data.GetVideoType() == DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE)
                        {
                            var imageData = (ImageData)data;
                            DevideScreenPlayer.Ins.CurrentVideoType = data.GetVideoType();
                            DataMgr.SetSingleImageDataToList(imageData);
                            string assetId = data.GetAssetId();
                            if (imageData.GetChildCount() != 0)
                            {
                                assetId = imageData.GetChild(0).GetAssetId();
                            }
                            ClientCommond.GetVideoURL(assetId, data.GetPoid());
                            CameraController.Ins.PlayVideo();
                            FrameMgr.ActiveFrame("ImageFullScreenFrame", true, imageData);
                        }
                        else
                        {
                            FrameMgr.ActiveFrame("DetailVideoFrame", true, data, 0, true);
                        }
                    });
            }
        }

        // Content height is rows times 300, raised to at least rankBaseHeight: 2 rows give 600,
        // which becomes 1440 with the numbers above, so a short list still fills the area.
        var height = count * tmpHeight;

        height = (rankBaseHeight > height) ? rankBaseHeight : height;

        // The shared parent's position is saved before Init and restored after it, so rebuilding
        // the list keeps the header's scroll offset.
        var cPos = parent.transform.localPosition;

        WeekZScroll.grid = parent;
        WeekZScroll.Init(0, -rankAreaHeight, 0, 0, height);

        parent.transform.localPosition = cPos;

        // The view sets these flags itself, so LoadingRank clears as soon as the view is built
        // here, not only when a notification arrives.
        GainWeeksTmp = true;
        LoadingRank = false;
    }

    /// <summary>
    /// 视频收藏排行
    /// </summary>
    /// <param name="xdata"></param>
    void SetCollectView(params object[] xdata)
    {
        None2.SetActive(false);

        if (CollectsTmp.Count == 0)
        {
            for (int i = 0; i < 3; i++)
            {
                var obj = Instantiate(UI_Root.Ins.videoObj, ColZScroll.transform);
                CollectsTmp.Add(obj.GetComponent<BasePlayTmp>());
                CollectsTmp[i].btn_Play.GetComponent<ZDragItem>().scroll = ColZScroll;

                CollectsTmp[i].obj_Rank.transform.GetChild(i).gameObject.SetActive(true);
            }
        }

        CollectsTmp.ForEach(go => go.gameObject.SetActive(false));

        var count = DataMgr.GetDatas("LoveRank").Keys.Count;

        for (int i = 0; i < count; i++)
        {
            var key = DataMgr.GetProxy("LoveRank").keys[i];
            // Unlike the weekly list, each row's item is looked up by key in the dictionary rather
            // than fetched by index.
            var data = DataMgr.GetDatas("LoveRank");

            if(data.ContainsKey(key))
            {
                var datas = data[key];

                if (i >= CollectsTmp.Count)
                {
                    var obj = Instantiate(UI_Root.Ins.videoObj, ColZScroll.transform);
                    CollectsTmp.Add(obj.GetComponent<BasePlayTmp>());

                    CollectsTmp[i].btn_Play.GetComponent<ZDragItem>().scroll = ColZScroll;
                }

                CollectsTmp[i].gameObject.SetActive(true);

                CollectsTmp[i].SetData(datas,  i,
                    (playIdx) => {
                        DataMgr.CurrentPlayNodeIdx = "LoveRank";
                        DataMgr.CurrentPlayIdx = playIdx;

                        if (datas.GetVideoType() == DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE)
                        {
                            var imageData = (ImageData)datas;
                            DevideScreenPlayer.Ins.CurrentVideoType = datas.GetVideoType();
                            DataMgr.SetSingleImageDataToList(imageData);
                            string assetId = datas.GetAssetId();
                            if (imageData.GetChildCount() != 0)
                            {
                                assetId = imageData.GetChild(0).GetAssetId();
                            }
                            ClientCommond.GetVideoURL(assetId, datas.GetPoid());
                            CameraController.Ins.PlayVideo();
                            FrameMgr.ActiveFrame("ImageFullScreenFrame",true, imageData);
                        }
                        else
                        {
                            FrameMgr.ActiveFrame("DetailVideoFrame", true, datas, 0, true);
                        }
                    });
            }
        }

        var height = count * tmpHeight;

        height = (rankBaseHeight > height) ? rankBaseHeight : height;

        var cPos = parent.transform.localPosition;

        ColZScroll.grid = parent;
        ColZScroll.Init(0, -rankAreaHeight, 0, 0, height);

        parent.transform.localPosition = cPos;

        GainColsTmp = true;
        LoadingRank = false;
    }

    /// <summary>
    /// 标签
    /// </summary>
    void SetLabelView()
    {
        None3.SetActive(false);

        if (LabelsTmp.Count == 0)
        {
            for (int i = 0; i < 3; i++)
            {
                var obj = Instantiate(labelPrefab, LabelZScroll.transform);
                LabelsTmp.Add(obj.GetComponent<LabelsTmp>());

                // The first three label rows show rank badge i and hide child 3; later rows keep
                // whatever the prefab sets.
                LabelsTmp[i].Tag_Rank.transform.GetChild(i).gameObject.SetActive(true);
                LabelsTmp[i].Tag_Rank.transform.GetChild(3).gameObject.SetActive(false);
            }
        }
        // Labels come straight from TagProxy.Tags with no dictionary check, so every tag gets a
        // row.
        var count = TagProxy.Tags.Count;

        for (int i = 0; i < count; i++)
        {
            if (i >= LabelsTmp.Count)
            {
                var obj = Instantiate(labelPrefab, LabelZScroll.transform, false);
                LabelsTmp.Add(obj.GetComponent<LabelsTmp>());
            }

            LabelsTmp[i].Tag_Label.text = TagProxy.Tags[i];

            LabelsTmp[i].gameObject.SetActive(true);

            BtnLabelTmpActions(i);
        }

        var height = count * tmpHeight;

        height = (rankBaseHeight > height) ? rankBaseHeight : height;

        var cPos = parent.transform.localPosition;

        LabelZScroll.grid = parent;
        LabelZScroll.Init(0, -rankAreaHeight, 0, 0, height);

        parent.transform.localPosition = cPos;

        GainLabelsTmp = true;
        LoadingRank = false;
    }

    void BtnSubTmpActions(int i, string data)
    {
        // The node key is captured per card, so a reused card opens the subject it was last bound
        // to.
        SubPrefabTmp[i].SubButton.onClick = (eventData) => 
        {
            FrameMgr.ActiveFrame("Subject",true, data);
        };
    }

    void BtnLabelTmpActions(int i)
    {
        // The label text is read at click time, not at bind time, so the row opens the tag it
        // currently shows; the same text is passed to ClientCommond.GetAuthology.
        LabelsTmp[i].Btn_Label.onClick = (eventData) => 
        {
            FrameMgr.ActiveFrame("Labels", true, LabelsTmp[i].Tag_Label.text);

            ClientCommond.GetAuthology(LabelsTmp[i].Tag_Label.text);
        };
    }

    void SetButtons()
    {
        Btn_History.onClick.AddListener(() => { FrameMgr.ActiveFrame("History", true); });

        SearchImage.onClick.AddListener(() => {
            FrameMgr.ActiveFrame("Searchs", true);
        });

        WeeksClick.onClick.AddListener(() => { OnRankClick(0); });
        CollectsClick.onClick.AddListener(() => { OnRankClick(1); });
        LabelsClick.onClick.AddListener(() => { OnRankClick(2); });
    }

    void OnRankClick(int listIdx)
    {
        // Clicks on the current tab, clicks without network and clicks while a list is loading are
        // all ignored; only the offline case shows a message.
        if(listIdx == CurListIdx)
        {
            return;
        }

        if(!isWebReachable)
        {
            TipsFrame.Ins.SetFlowTips("无网络连接", null, null, 3, TipsFrame.Mode.None);
            return;
        }

        if(LoadingRank)
        {
            return;
        }

        RankSelects[CurListIdx].SetActive(false);
        RankSelects[listIdx].SetActive(true);

        RankPanels[CurListIdx].SetActive(false);

        RankPanels[listIdx].SetActive(true);

        // CurListIdx has to be updated before LoadRank, because LoadRank loads the tab it names.
        CurListIdx = listIdx;

        switch(listIdx)
        {
            case 0:
                CurrentZScroll = WeekZScroll;
                zDrag.scroll = WeekZScroll;

                if(!GainSubsTmp)
                {
                    None2.SetActive(true);
                    None3.SetActive(false);

                    LoadRank();
                }
                break;
            case 1:
                CurrentZScroll = ColZScroll;
                zDrag.scroll = ColZScroll;

                if (!GainColsTmp)
                {
                    None2.SetActive(true);
                    None3.SetActive(false);

                    LoadRank();
                }
                break;
            case 2:
                CurrentZScroll = LabelZScroll;
                zDrag.scroll = LabelZScroll;

                if (!GainLabelsTmp)
                {
                    None2.SetActive(false);
                    None3.SetActive(true);

                    LoadRank();
                }
                break;
            default:
                break;
                

        }

        // Each switch resets the new list to its top, hands scrolling back to the parent header
        // and restores the unpinned lower bound.
        CurrentZScroll.transform.localPosition = Vector3.zero;
        CurrentZScroll.grid = parent;
        CurrentZScroll.min = -rankAreaHeight;
    }

    void Update()
    {
        // Once the header has scrolled past part1Y, it is pinned there and the list scrolls
        // itself; min drops by part1Y to cover the extra travel, e.g. from -855 to -1440.
        if (parent.transform.localPosition.y > part1Y)
        {
            CurrentZScroll.grid = CurrentZScroll.gameObject;
            parent.transform.localPosition = new Vector3(0, part1Y, 0);
            CurrentZScroll.min -= part1Y;
        }

        // When the list is back at its top and the drag moves downward, scrolling returns to the
        // header and min is raised by part1Y again.
        if (CurrentZScroll.transform.localPosition.y == 0 &&
            CurrentZScroll.deltaPosition.y < 0 &&
            CurrentZScroll.grid.Equals(CurrentZScroll.gameObject))
        {
            CurrentZScroll.grid = parent;
            CurrentZScroll.min += part1Y;
        }
    }
}
