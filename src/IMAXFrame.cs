/*
 * Drives a screen with two modes: a catalogue of 3D videos grouped by tree node, shown as
 * swipeable pages with title tabs, and a live mode that plays normal-video channels picked from a
 * carousel. Start wires the buttons and callbacks. Loaded builds the tabs, the first two catalogue
 * pages and the channel list, then forces catalogue mode. The shared state is bigFlag for the mode
 * and currentFlag for the selected node, which the tabs, the scroll callback and the play handlers
 * all read and write. Pages and items are pooled objects that are refilled rather than rebuilt.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IMAXFrame : BaseFrame
{
    public Button live_btn;
    public Button imax_btn;
    public Button search_btn;
    public Graphic g_live_btn;
    public Graphic g_imax_btn;

    /// <summary>
    /// Parallel pools indexed by node index; the image entry is the tab's first child, shown as its
    /// selected marker.
    /// </summary>
    List<Button> btns = new();
    List<GameObject> btnsImage = new();
    /// <summary>
    /// Mode: 0 is the catalogue, 1 is live. It starts at 1 so that the first ChangeBigFlag(0) is
    /// not skipped by its equality guard.
    /// </summary>
    int bigFlag = 1;

    /// <summary>
    /// Node index of the visible page and highlighted tab; currentObjIdx is the scroll slot showing
    /// it.
    /// </summary>
    int currentFlag = 0;
    int currentObjIdx = 0;
    public GameObject btnPrefab;
    
    public GameObject imaxObj;
    public GameObject titleObj;
    public RawImage normalTex;
    
    /// <summary>
    /// One reusable template list per scroll slot, indexed by the same objIdx as zscrollViews.
    /// </summary>
    List<List<IMAXTmp>> iMAXTmps = new();
    public GameObject videoPrefab;
    public ZScrollView[] zscrollViews;
    public ScrollUnlimit scrollUnlimit;

    //普通视频区
    public UIEventListener btnTex; 
    public GameObject normalMaskObj;
    public GameObject normalTopObj;
    public GameObject normalBottomObj;
    /// <summary>
    /// viewUI says whether the live overlays are shown; normalPlay is true only in live mode and
    /// gates the rotation in Update.
    /// </summary>
    bool viewUI = false;
    bool normalPlay = false;
    public GameObject normalVideoObj;
    public GameObject normalPrefab;
    public GameObject normalGrid;
    public ZScrollView normalScoll;//单边滑动
    public UIEventListener btnBack;
    public UIEventListener btnEye;
    public UIEventListener btnResetView;
    public CanvasGroup btnGroup;
    public GameObject resetCenter;
    public Text normalName;
    public MoveAndScale moveAndScale;
    List<IMAX_NormalTmp> normalTmps = new();
    int normalCurrentIdx;

    /// <summary> 沉浸互动学习 </summary>
    public UIEventListener btnTeaching;
    /// <summary>
    /// Screen x at press and at release on the teaching overlay, used to detect a leftward swipe.
    /// </summary>
    private float dragBegin;
    private float dragEnd;
    bool haveInit;

    void Start()
    {
        // Three lists are added before any TShowPrefab call, since that method indexes iMAXTmps by
        // objIdx.
        iMAXTmps.Add(new List<IMAXTmp>());
        iMAXTmps.Add(new List<IMAXTmp>());
        iMAXTmps.Add(new List<IMAXTmp>());

        BaseStart();

        imax_btn.onClick.AddListener(() =>
        {
            ChangeBigFlag(0);
        });

        // The teaching overlay shows only while the PlayerPrefs key is absent, and the key is
        // written at once, so it appears on the first live visit only.
        live_btn.onClick.AddListener(() =>
        {
            ChangeBigFlag(1);
            viewUI = true;
            normalMaskObj.SetActive(true);
            normalTopObj.SetActive(true);
            normalBottomObj.SetActive(true);
            btnGroup.alpha = 1f;


            if (!PlayerPrefs.HasKey("TeachLive"))
            {
                btnTeaching.gameObject.SetActive(true);
                btnTeaching.onClick = (eventData) =>
                {
                    btnTeaching.gameObject.SetActive(false);
                };
                btnTeaching.onDown = (eventData) => { dragBegin = Input.mousePosition.x; };
                btnTeaching.onUp = (eventData) =>
                {
                    dragEnd = Input.mousePosition.x;
                    // Example: a press at x=800 and release at 550 gives -250, which is below -200
                    // and hides it; a 150-pixel swipe does not.
                    if (dragEnd - dragBegin < -200) btnTeaching.gameObject.SetActive(false);
                };
                PlayerPrefs.SetString("TeachLive", "TeachLive");
            }
        });

        search_btn.onClick.AddListener(() =>
        {
            FrameMgr.ActiveFrame("Searchs", true);
        });

        btnBack.onClick = (eventData)=>{
            ChangeBigFlag(0);
        };

        btnEye.onClick = (eventData)=>{
            VRMgr.EnterVR(VRMgr.EnterMode.IMAXPlay);
        };
        btnResetView.onClick = (eventData)=>{
            CameraController.Ins.ResetCameraRotation();
        };

        // Called when scrollUnlimit fills a slot after a swipe: it fills that slot, syncs
        // currentFlag and currentObjIdx from the view and restyles the tabs. The first node blocks
        // dragging Left and the last blocks Right. With 3 nodes, index 2 gets Right; with one
        // node, index 0 hits the first branch and gets Left.
        scrollUnlimit.UpdateNext = (b) =>
        {
            TShowPrefab(scrollUnlimit.CurrentUpdateObjIdx, scrollUnlimit.CurrentUpdateDataIdx);
            int last = currentFlag;
            currentFlag = scrollUnlimit.CurrentViewDataIdx;
            currentObjIdx = scrollUnlimit.CurrentViewObjIdx;
            SetbtnView(last, currentFlag);
            if (currentFlag == 0)
            {
                scrollUnlimit.CannotDragForward = CannotDegDrag.Left;
            }
            else if (currentFlag == V3DTreeProxy.nodes.Count - 1)
            {
                scrollUnlimit.CannotDragForward = CannotDegDrag.Right;

            }
            else
            {
                scrollUnlimit.CannotDragForward = CannotDegDrag.None;
            }
        };


        // A carousel target change is what actually starts a channel.
        moveAndScale.OnTargetChange = (idx)=>{
            PlayNormalVideo(idx);
        };

        // Tapping the video toggles the overlays; the button group drops to half alpha while they
        // are hidden.
        btnTex.onClick = (evenData) =>
        {
            viewUI = !viewUI;
            normalMaskObj.SetActive(viewUI);
            normalTopObj.SetActive(viewUI);
            normalBottomObj.SetActive(viewUI);
            btnGroup.alpha = viewUI ? 1f : 0.5f;

        };
        // DragView.CanDrag is on only while the texture is being dragged.
        btnTex.onDrag = (eventData) =>
        {
            DragView.CanDrag = true;
        };

        btnTex.onDragEnd = (eventData) =>
        {
            DragView.CanDrag = false;
        };


    }

    /// <summary>
    /// Does nothing if already in the requested mode. Catalogue mode resets the camera, shows the
    /// catalogue, closes the player and shows the bottom bar. Live mode plays channel 0. bigFlag is
    /// written last, after the switch.
    /// </summary>
    void ChangeBigFlag(int flag)
    {
        print(flag);
        print(bigFlag);
        if (bigFlag == flag)
        {
            return;
        }
        var isImax = flag == 0;
        normalPlay = !isImax;
        if(isImax)
        {
            CameraController.Ins.ResetCameraRotation();
        }

        imaxObj.SetActive(isImax);
        titleObj.SetActive(isImax);

        normalVideoObj.SetActive(!isImax);

        if (isImax)
        {
            DevideScreenPlayer.Ins.Close();
            TitleFrame.Ins.BottomView(true);
        }
        else
        {
            PlayNormalVideo(0);
        }


        bigFlag = flag;

    }

    public override string[] Listeners()
    {
        return new string[]{
            "V3DTreeDataUpdate",
            "LeaveVR"
        };
    }

    public override void HandleNotifications(string notificationName, params object[] data)
    {
        if(notificationName == "V3DTreeDataUpdate")
        {
            // Tabs are rebuilt on tree updates only while this frame is active.
            if (gameObject.activeSelf)
            {
                SetTitle();
            }
        }else if(notificationName == "LeaveVR")
        {
            // Leaving VR in catalogue mode closes the player started by a 3D video click.
            if (gameObject.activeSelf && bigFlag == 0)
            {
                DevideScreenPlayer.Ins.Close();
            }
        }
    }


    /// <summary>
    /// SetNormalVideo fills the carousel before the mode switch. Setting bigFlag to 1 makes
    /// ChangeBigFlag(0) run in full even if the frame was already in catalogue mode, which leaves
    /// bigFlag at 0 for the check below.
    /// </summary>
    public override void Loaded()
    {
        SetTitle();

        Init();

        SetNormalVideo();
        bigFlag = 1;
        ChangeBigFlag(0);

        TitleFrame.Ins.TopView(false);
        TitleFrame.Ins.BottomView(true);
        if(bigFlag == 0 && DevideScreenPlayer.Ins.IsPlay){
            DevideScreenPlayer.Ins.Close();
        }
    }
    public override void Close()
    {
        
        // In live mode the player stops. Back (which has taken the frame off the open list) puts
        // it back, so the catalogue shows again; any other close hides it as in catalogue mode.
        if(bigFlag == 1){
            DevideScreenPlayer.Ins.Close();
            if(!FrameMgr.OpenFrame.Contains(this)){
                FrameMgr.OpenFrame.Add(this);
                return;
            }
        }
        base.Close();
    }

    /// <summary>
    /// Node 0 goes into slot 0, and node 1 into slot 1 when present. With no nodes, TShowPrefab
    /// hides slot 0. The drag limits follow the same rule as UpdateNext.
    /// </summary>
    public void Init(){
        haveInit = true;
        TShowPrefab(0, 0);
        if (V3DTreeProxy.nodes.Count > 1)
        {
            TShowPrefab(1, 1);
        }
        if (currentFlag == 0)
        {
            scrollUnlimit.CannotDragForward = CannotDegDrag.Left;
        }
        else if (currentFlag == V3DTreeProxy.nodes.Count - 1)
        {
            scrollUnlimit.CannotDragForward = CannotDegDrag.Right;
        }
        else
        {
            scrollUnlimit.CannotDragForward = CannotDegDrag.None;
        }
    }

    /// <summary>
    /// Hides all pooled cards, then shows or creates one per channel key and sets its poster, name
    /// and click. Scroll extent example: 5 channels give (int)(7.2)=7, and 7*440-195=2885.
    /// </summary>
    void SetNormalVideo(){
        normalTex.texture = CameraController.Ins.CameraTexure;
        normalTmps.ForEach(i => i.gameObject.SetActive(false));
        var len = DataMgr.GetProxy("NormalVideo_New").keys.Count;
        for (int i = 0; i < len; i++)
        {
            if(i >= normalTmps.Count){
                var go = Instantiate(normalPrefab,normalGrid.transform);
                normalTmps.Add(go.GetComponent<IMAX_NormalTmp>());
            }
            normalTmps[i].gameObject.SetActive(true);
            var data = DataMgr.GetDatas("NormalVideo_New",i);
            LoadImage.Ins.ImageLoad(normalTmps[i].tex,data.GetPoster(),true);
            normalTmps[i].videoName.text = data.GetName();
            SelectNormalVideo(i);
        }
        moveAndScale.Init();
        normalScoll.Init(1125,0,0,0,(int)(len+2.2f)*440-195);
    }

    /// <summary>
    /// Clicking a card only moves the carousel; playback follows through OnTargetChange.
    /// </summary>
    void SelectNormalVideo(int idx) =>  normalTmps[idx].listener.onClick = (eventData) => {
        moveAndScale.SetTargetIdx(idx);
    };

    /// <summary>
    /// An index past the last channel shows a tip and the screen model and returns without
    /// requesting a URL. Otherwise it records the play node and index and requests the live URL for
    /// the channel code.
    /// </summary>
    void PlayNormalVideo(int i){

        CameraController.Ins.PlayVideo();
        TitleFrame.Ins.BottomView(false);
        var proxy = DataMgr.GetProxy("NormalVideo_New");
        if (i >= proxy.keys.Count)
        {
            TipsFrame.Ins.SetFlowTips("暂无直播",null,null,0);
            DevideScreenPlayer.Ins.SceenModel.SetActive(true);
            return;
        }
        var data = DataMgr.GetDatas("NormalVideo_New",i);
        normalName.text = data.GetName();
        DataMgr.CurrentPlayNodeIdx = "NormalVideo_New";
        DataMgr.CurrentPlayIdx = i;
        DevideScreenPlayer.Ins.CurrentVideoType = DevideScreenPlayer.VideoType.ASSET_TYPE_NORMAL_VIDEO;
        ClientCommond.GetLiveVideoURL($"{ClientCommond.Host}json_play_channel&user_code={DataMgr.userInfo.UserCode}&channel_code={data.GetChannelCode()}&service_code=OTT&channel_type=1");
    }

    public void ResetUI()
    {
        haveInit = false;
    }


    /// <summary>
    /// A dataIdx outside the node range, such as -1 before the first page, hides the slot.
    /// Otherwise templates are reused two per row at 420 each, so 5 items give ceil(2.5)=3 rows and
    /// 1260 of content height.
    /// </summary>
    void TShowPrefab(int objIdx, int dataIdx)
    {
        if(dataIdx < 0 || dataIdx >= V3DTreeProxy.nodes.Count){
            zscrollViews[objIdx].gameObject.SetActive(false);
            return;
        };
        iMAXTmps[objIdx].ForEach(i => i.gameObject.SetActive(false));
        zscrollViews[objIdx].gameObject.SetActive(true);
        var key = V3DTreeProxy.nodes[dataIdx];
        var len = DataMgr.GetDatas(key).Keys.Count;
        zscrollViews[objIdx].Init(0, -1 * (AdjustScreen.CurrentHeight - AdjustScreen.BottomButtonHieght - AdjustScreen.BottomHeight - AdjustScreen.TopHeight - 300), 0, -20, Mathf.CeilToInt(DataMgr.GetDatas(key).Count*1.0f/2)*420);
        for (int i = 0; i < len; i++)
        {
            var k = DataMgr.GetProxy(key).keys[i];
            var data = DataMgr.GetDatas(key)[k];
            // New templates hand this slot's scroll view to their drag items, so drags on an item
            // scroll the page.
            if (i >= iMAXTmps[objIdx].Count)
            {
                var go = Instantiate(videoPrefab, zscrollViews[objIdx].transform);
                iMAXTmps[objIdx].Add(go.GetComponent<IMAXTmp>());
                for (int j = 0; j < iMAXTmps[objIdx][i].zDragItems.Length; j++)
                {
                    iMAXTmps[objIdx][i].zDragItems[j].scroll = zscrollViews[objIdx];
                }
            }
            iMAXTmps[objIdx][i].gameObject.SetActive(true);

            Select3DVideo(objIdx, i, data);
            iMAXTmps[objIdx][i].SetData(data);
        }
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// The node is read from currentFlag when clicked, not when bound; selectIdx and data are
    /// captured at binding.
    /// </summary>
    void Select3DVideo(int objIdx, int selectIdx, BaseData data)
    {
        iMAXTmps[objIdx][selectIdx].btn.onClick = (eventData) =>
        {
            DataMgr.CurrentPlayNodeIdx = V3DTreeProxy.nodes[currentFlag];
            DataMgr.CurrentPlayIdx = selectIdx;
            DevideScreenPlayer.Ins.CurrentVideoType = data.GetVideoType();
            ClientCommond.GetVideoURL(data.GetAssetId(), data.GetPoid());
            CameraController.Ins.PlayVideo();
            VRMgr.EnterVR(VRMgr.EnterMode.IMAXPlay);
        };
    }

    /// <summary>
    /// With no nodes it returns after hiding every tab. Otherwise it shows or creates one tab per
    /// node and highlights currentFlag in blue (0,131,239).
    /// </summary>
    public void SetTitle()
    {
        TitleFrame.Ins.TopView(false);
        btns.ForEach(i => i.gameObject.SetActive(false));
        var len = V3DTreeProxy.nodes.Count;
        if (len == 0) return;//引导没有数据时不添加title
        btns.ForEach(btn => btn.gameObject.SetActive(false));
        for (int i = 0; i < len; i++)
        {
            if (i >= btns.Count)
            {
                var btn = Instantiate(btnPrefab, btnPrefab.transform.parent);
                btns.Add(btn.transform.GetComponent<Button>());
                btnsImage.Add(btn.transform.GetChild(0).gameObject);
                SetTitlBtnAction(i);
            }
            btns[i].gameObject.SetActive(true);
            btns[i].transform.GetComponent<Text>().text = V3DTreeProxy.headTitleInfo[V3DTreeProxy.nodes[i]].name;
        }
        btns[currentFlag].transform.GetComponent<Text>().color = new Color(0,131.0f/255,239.0f/255,1);
        btnsImage[currentFlag].SetActive(true);
    }


    /// <summary>
    /// Each listener captures its own idx. A tap on the current tab is ignored; the tween starts
    /// from the old currentFlag before that is updated.
    /// </summary>
    void SetTitlBtnAction(int idx)
    {
        btns[idx].onClick.AddListener(() =>
        {
            if(idx == currentFlag)return;
            SetbtnView(currentFlag,idx);
            scrollUnlimit.Tween(currentFlag, idx);
            currentFlag = idx;
        });
    }

    /// <summary>
    /// last is styled before current, so when both are equal the tab ends up highlighted.
    /// </summary>
    void SetbtnView(int last,int current)
    {
        btns[last].transform.GetComponent<Text>().color = new Color(0,0,0,1);
        btnsImage[last].SetActive(false);
        btns[current].transform.GetComponent<Text>().color = new Color(0,131.0f/255,239.0f/255,1);
        btnsImage[current].SetActive(true);
    }

    void Update()
    {
        // In live mode resetCenter spins about z to follow the main camera's yaw each frame.
        if(normalPlay){
            resetCenter.transform.localEulerAngles = new Vector3(0,0,Camera.main.transform.eulerAngles.y);
        }
    }
}
