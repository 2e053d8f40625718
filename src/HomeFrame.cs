/*
 * Runs the home screen: a horizontal pager (bigSU) slides three reusable page objects
 * (scrollViewNodes) across data pages. Page 0 shows the MovieRootId list under a five-item
 * carousel (su over three RawImages), and page n shows HeadTitleInfo.nodes[n-1]. Start wires the
 * pager and carousel callbacks, and Loaded calls RefreshUI to fill the current page and its
 * neighbours through TShowPrefab. dataOfObj, CurrentScrollObjIdx/CurrentScrollDataIdx and key are
 * shared by all of these. Notifications redraw pages when their data arrives, jump pages or hide
 * the floating mini player.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

public class HomeFrame : BaseFrame
{
    public RawImage[] images;
    public GameObject[] scrollViewNodes;
    private Vector2 small;
    private Vector2 big;
    public int cols = 2;
    private int disX = 500;
    private int disY = 330;

    [HideInInspector] public List<HomeFrameTmp> nodes = new List<HomeFrameTmp>();

    /// <summary>
    /// One pooled item list per page slot (0..2), filled by Start. TShowPrefab grows a pool only
    /// when a page has more items than the pool already holds, and hides the rest.
    /// </summary>
    public List<List<HomeFrameTmp>> HomeFram = new List<List<HomeFrameTmp>>();

    private bool          haveInitUI = false;
    private int           mainViewCount = 5;
    private float         dis = 0;
    private bool          isAdd = true;
    private int           currentDataIdx;
    private int           currentObjIdx;
    private float         delta;
    private float?        lastPosX = null;
    private int           smallCenter;
    /// <summary>
    /// Last URL requested for each carousel image slot. LoadTexture checks it so that only the
    /// newest request may set the texture.
    /// </summary>
    private string[]      imageUrls = new string[3];
    public ScrollUnlimit  su;
    public ScrollUnlimit  bigSU;
    public GameObject     MainViews;
    public GameObject     prefab;
    public GameObject     prefab2;
    public GameObject     prefab3;
    public GameObject     smallWindow;
    public RawImage       windowImage;
    public UIEventListener btnCloseWindow;
    public UIEventListener[] ImageOnClick;
    public ZToggle[] toggles;
    /// <summary>
    /// Page slot (0..2) currently centred, and the data page shown in it (0 = root list, n =
    /// HeadTitleInfo.nodes[n-1]).
    /// </summary>
    private int CurrentScrollObjIdx;
    private int CurrentScrollDataIdx;

    public GameObject preview1;
    public GameObject preview_node1_4;
    public GameObject preview2;
    public GameObject preview3;
    private bool teachOpen = false;

    bool closeNormalVideo = true;

    //三个ScrollView 的idx --> 数据池的idx（现在指向的数据池）
    private Dictionary<int, int> dataOfObj = new Dictionary<int, int>();

    private int CountData;
    string   key;
    public ZScrollView[] scroll;
    float Count;
    private GameObject NowMore;
    private int currentID;
    private bool closeRect;

    private void Start()
    {
        HomeFram.Add(new List<HomeFrameTmp>());
        HomeFram.Add(new List<HomeFrameTmp>());
        HomeFram.Add(new List<HomeFrameTmp>());

        // Carousel slots start as items 0, 1 and 4: slot 2 is positioned left of slot 0 by
        // SetMainViewImage, so it holds the wrapped-around last of the five items.
        dataOfObj.Add(0, 0);
        dataOfObj.Add(1, 1);
        dataOfObj.Add(2, mainViewCount - 1);
        scroll[1].grid.transform.localPosition = new Vector3(1125, scroll[1].grid.transform.localPosition.y, 0);
        scroll[0].Init(AdjustScreen.CurrentHeight / 2 - AdjustScreen.TopHeight,
                       -1 * (AdjustScreen.CurrentHeight / 2 - AdjustScreen.BottomButtonHieght - AdjustScreen.BottomHeight), 1184, 570, 2789);
        scroll[1].Init(AdjustScreen.CurrentHeight / 2 - AdjustScreen.TopHeight,
                       -1 * (AdjustScreen.CurrentHeight / 2 - AdjustScreen.BottomButtonHieght - AdjustScreen.BottomHeight), 670, 570, 2789);

        // Stays off until RefreshUI finds a non-empty MovieRootId.
        su.enabled = false;
        BaseStart();
        // Closing the mini player stops playback and hides its whole container.
        btnCloseWindow.onClick = (PointerEventData eventData) =>
        {
            DevideScreenPlayer.Ins.Close();
            smallWindow.transform.parent.gameObject.SetActive(false);
        };
        var tempButton = UIEventListener.Get(smallWindow.gameObject);
        tempButton.onClick = eventData =>
        {
            VideoPlay(null);
        };
        // Dragging moves the mini window by the pointer delta, so it follows the finger.
        tempButton.onDrag = eventData =>
        {
            smallWindow.transform.localPosition += (Vector3) eventData.delta;
        };
        //给五个图片赋点击触发事件
        for (int i = 0; i < ImageOnClick.Length; i++)
            H_MoveAction(i);

        bigSU.transform.localPosition = new Vector3(0, AdjustScreen.BottomHeight / -2, 0);
        #region 详情页的事件
        // Horizontal spacing used for both the carousel images and the page slots.
        dis = 1145;

        // Called as the carousel moves one step. tempObjIdx is the step being brought in.
        // Mathf.Repeat maps it into [0,3) for the image slot and [0,5) for the item. Example:
        // offsetCount 3, b false gives tempObjIdx -2, slot 1 and item 3.
        su.UpdateNext = (b) =>
        {
            int tempObjIdx = -su.offsetCount - (b ? 1 : -1);
            int idx = (int)Mathf.Repeat(tempObjIdx, 3);
            if (idx < 0)
            {
                idx += 3;
            }

            int _offset = (int)Mathf.Repeat(tempObjIdx, mainViewCount);
            if (_offset < 0)
            {
                _offset += mainViewCount;
            }

            // The poster is loaded only when the root list has that many keys, but the slot
            // mapping is updated either way.
            if (DataMgr.GetProxy(DataMgr.loginInfo.MovieRootId).keys.Count > _offset)
            {
                bool isPay = DataMgr.GetDatas(DataMgr.loginInfo.MovieRootId, _offset).IsPay();
                LoadTexture(idx, DataMgr.GetDatas(DataMgr.loginInfo.MovieRootId, _offset).GetPoster(), isPay);
            }

            dataOfObj[idx] = _offset;

            // The centred item is -offsetCount mod 5; for offsetCount 3 that is item 2, so
            // toggles[2] is switched on.
            _offset = (int)Mathf.Repeat(-su.offsetCount, mainViewCount);

            if (_offset < 0)
            {
                _offset += mainViewCount;
            }

            toggles[_offset].value = true;
            smallCenter = _offset;
        };
        #endregion

        #region 导航块详情
        // Called as the pager moves one page. The incoming slot is prepared with data index
        // tempObjIdx; TShowPrefab hides the slot when that index is below 0 or past the last node.
        bigSU.UpdateNext = (b) =>
        {
            TitleFrame.Ins.TopView(true);
            int tempObjIdx = -bigSU.offsetCount - (b ? 1 : -1);

            int idx = (int)Mathf.Repeat(tempObjIdx, 3);
            if (idx < 0)
            {
                idx += 3;
            }

            int tempDataIdx = tempObjIdx;

            // |offsetCount| is the page now centred. Forward dragging is blocked with 1 on page 0
            // and -1 on page nodes.Count; the pager reads that field.
            int dataIdx = Mathf.Abs(-bigSU.offsetCount);
            if (dataIdx==0)
                bigSU.CannotDragForward = 1;
            else if (dataIdx == HeadTitleInfo.nodes.Count+1-1)
                bigSU.CannotDragForward = -1;
            else
                bigSU.CannotDragForward = 0;
                
            // Later clicks and VideoDataUpdate compare against this key, so it must track the
            // centred page.
            key = dataIdx == 0 ? DataMgr.loginInfo.MovieRootId : HeadTitleInfo.nodes[dataIdx - 1];
            Notifications.SendNotification("ChangeFlag", dataIdx);
            TShowPrefab(idx, tempDataIdx);

            CurrentScrollObjIdx = bigSU.CurrentViewObjIdx;
            CurrentScrollDataIdx = dataIdx;
            scroll[bigSU.CurrentViewObjIdx].ResetPosition();
        };
        #endregion
    }


    /// <summary>
    /// Positions carousel images and page slots once, until ResetUI clears the flag. The clamp
    /// covers a node list that shrank below the stored page.
    /// </summary>
    void InitUI()
    {
        if (haveInitUI) return;
        haveInitUI = true;
        if (CurrentScrollDataIdx > HeadTitleInfo.nodes.Count)
        {
            CurrentScrollDataIdx = 0;
        }

        SetMainViewImage();
        SetNodePosition();
    }

    public void ResetUI()
    {
        haveInitUI = false;
    }
    /// <summary>
    /// Redraws the centred page and its existing neighbours, and sets the same drag limits as the
    /// pager callback. On the root page with more than four items, the carousel mapping is reset to
    /// 0, 1, 4 and its three posters are reloaded.
    /// </summary>
    void RefreshUI()
    {
        InitUI();
        su.enabled = !string.IsNullOrEmpty(DataMgr.loginInfo.MovieRootId);

        
        if (CurrentScrollDataIdx == 0)
            bigSU.CannotDragForward = 1;
        else if (CurrentScrollDataIdx == HeadTitleInfo.nodes.Count + 1 - 1)
            bigSU.CannotDragForward = -1;
        else
            bigSU.CannotDragForward = 0;

        TShowPrefab(CurrentScrollObjIdx, CurrentScrollDataIdx);
        // Neighbours exist only inside 0..nodes.Count. Their slots are the centred slot ±1 mod 3.
        if (CurrentScrollDataIdx!=0)
        {
            TShowPrefab((int)Mathf.Repeat(CurrentScrollObjIdx - 1, 3), CurrentScrollDataIdx - 1);
        }
        if (CurrentScrollDataIdx != HeadTitleInfo.nodes.Count + 1- 1)
        {
            TShowPrefab((int)Mathf.Repeat(CurrentScrollObjIdx + 1, 3), CurrentScrollDataIdx + 1);
        }

        if (key == DataMgr.loginInfo.MovieRootId)
        {
            if (DataMgr.GetProxy(key).keys.Count > 4)
            {
                dataOfObj.Clear();
                dataOfObj.Add(0, 0);
                dataOfObj.Add(1, 1);
                dataOfObj.Add(2, mainViewCount - 1);
                SetMainViewImage();
                su.transform.parent.gameObject.SetActive(true);
                for (int i = 0; i < 3; i++)
                {
                    int _index = i;
                    if (i == 2)
                        _index = mainViewCount - 1;
                    bool isPay = DataMgr.GetDatas(key, _index).IsPay();
                    LoadTexture(i, DataMgr.GetDatas(key, _index).GetPoster(), isPay);
                }
            }
            else
            {
                su.transform.parent.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 详情页的Click
    /// </summary>
    void H_MoveAction(int i)
    {
        // Captures only the slot index. The item is read from dataOfObj at click time, so it
        // follows carousel movement.
        ImageOnClick[i].onClick = (PointerEventData eventData) =>
        {
            int _index = dataOfObj[i];
            string _key = DataMgr.GetProxy(DataMgr.loginInfo.MovieRootId).keys[_index];
            DataMgr.CurrentPlayNodeIdx = DataMgr.loginInfo.MovieRootId;
            DataMgr.CurrentPlayIdx = _index;
            BaseData data = DataMgr.GetDatas(DataMgr.loginInfo.MovieRootId)[_key];
            VideoPlay(data);
        };
    }


    /// <summary>
    /// Fills page slot objIdx with the items of data page dataIdx, reusing pooled items.
    /// Out-of-range pages just hide the slot. On the root page the first mainViewCount items belong
    /// to the carousel, so the list starts at item 5.
    /// </summary>
    void TShowPrefab(int objIdx, int dataIdx)
    {
        if (dataIdx < 0)//最左侧的导航块
        {
            scrollViewNodes[objIdx].SetActive(false);
            return;
        }

        if (dataIdx >= HeadTitleInfo.nodes.Count+1)
        {
            scrollViewNodes[objIdx].SetActive(false);
            return;
        }

        #region 先把所有的节点都隐藏
        
        // Pooled items from the slot's previous page are hidden before refilling.
        HomeFram[objIdx].ForEach((i) =>
        {
            i.gameObject.SetActive(false);
        });
        scrollViewNodes[objIdx].SetActive(true);

        #endregion

        string _key = "";
        
        preview_node1_4.SetActive(dataIdx >= 1);
        
        if (dataIdx < 1)
        {
            _key = DataMgr.loginInfo.MovieRootId;

            // With no root key the slot is left active but empty.
            if (string.IsNullOrEmpty(_key))
            {
                return;
            }

            // Scroll height is 890 per row and excludes the five carousel items; a list too short
            // for rows gets the default height.
            scroll[0].Init(AdjustScreen.CurrentHeight / 2 - AdjustScreen.TopHeight,
                           -1 * (AdjustScreen.CurrentHeight / 2 - AdjustScreen.BottomButtonHieght - AdjustScreen.BottomHeight), 1180, 570, (DataMgr.GetDatas(_key).Count - mainViewCount) * 890);
            if (DataMgr.GetDatas(_key).Count < mainViewCount)
            {
                scroll[0].Init(AdjustScreen.CurrentHeight / 2 - AdjustScreen.TopHeight,
                               -1 * (AdjustScreen.CurrentHeight / 2 - AdjustScreen.BottomButtonHieght - AdjustScreen.BottomHeight), 1184, 570, 2789);
            }
            // The carousel needs at least five keys. With fewer it is hidden and the poster loop
            // is skipped.
            if (DataMgr.GetProxy(_key).keys.Count > 4)
            {
                su.transform.parent.gameObject.SetActive(true);
                for (int i = 0; i < 3; i++)
                {
                    bool isPay = DataMgr.GetDatas(_key, dataOfObj[i]).IsPay();
                    LoadTexture(i, DataMgr.GetDatas(_key, dataOfObj[i]).GetPoster(), isPay);
                }
            }
            else
            {
                su.transform.parent.gameObject.SetActive(false);
            }
        }
        else
        {
            _key = HeadTitleInfo.nodes[dataIdx - 1];
            var itemCount = DataMgr.GetDatas(_key).Count;
            // Node pages size their scroll to 890 per item. An empty node falls back to the 2789
            // default height.
            scroll[objIdx].Init(AdjustScreen.CurrentHeight / 2 - AdjustScreen.TopHeight,
                                -1 * (AdjustScreen.CurrentHeight / 2 - AdjustScreen.BottomButtonHieght - AdjustScreen.BottomHeight), 670, 570, itemCount * 890);
            if (DataMgr.GetDatas(_key).Count == 0)
            {
                scroll[objIdx].height = 2789;
            }
        }


        // Each slot instantiates its own prefab: slot 0 prefab, slot 2 prefab3, slot 1 prefab2.
        GameObject _prefab = objIdx == 0 ? prefab : prefab2;
        _prefab = objIdx == 2 ? prefab3 : _prefab;
        // On the root page the count drops by five. With fewer than five items it goes negative
        // and no rows are drawn.
        int matchCount = DataMgr.GetDatas(_key).Keys.Count;
        if (dataIdx == 0)
            matchCount -= mainViewCount;
        for (int i = 0; i < matchCount; i++)
        {
            int index = i;
            if (dataIdx==0)
                index = i + mainViewCount;
            string key = DataMgr.GetProxy(_key).keys[index];
            BaseData datas = DataMgr.GetDatas(_key)[key];
            // A new item is created only when the pool is shorter than the row index, so pools
            // never shrink.
            if (i >= HomeFram[objIdx].Count)
            {
                GameObject _loadPrefabs = Object.Instantiate(_prefab, scrollViewNodes[objIdx].transform);
                HomeFram[objIdx].Add(_loadPrefabs.GetComponent<HomeFrameTmp>());
                    
            }
                

            HomeFram[objIdx][i].gameObject.SetActive(true);

            HomeFram[objIdx][i].SetTexture(datas.GetPoster());
            HomeFram[objIdx][i].state.text = datas.GetName();
            HomeFram[objIdx][i].flag.text = ExpandFunc.GetValue(datas.Data, "genre").ToString();
            // The genre badge background is the text width plus 100, at a fixed height of 70.
            HomeFram[objIdx][i].flagBg.sizeDelta = new Vector2(CommonFunc.GetTextLenth(HomeFram[objIdx][i].flag) + 100, 70);

            // VR images have no runtime, so their duration label is hidden. A missing runtime
            // shows as "0".
            if (datas.GetVideoType() != DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE)
            {
                HomeFram[objIdx][i].time.transform.parent.gameObject.SetActive(true);
                HomeFram[objIdx][i].time.text =
                    CommonFunc.SortTime(ExpandFunc.GetValue(datas.Data, "runtime") == null
                                            ? "0"
                                            : ExpandFunc.GetValue(datas.Data, "runtime").ToString());
            }
            else
            {
                HomeFram[objIdx][i].time.transform.parent.gameObject.SetActive(false);
            }

            bool isPay = datas.IsPay();

            string headTitle = dataIdx < 1 ? "推荐" : HeadTitleInfo.headTitleInfo[HeadTitleInfo.nodes[dataIdx - 1]].name;

            HomeFram[objIdx][i].companyState.text =
                $"{CommonFunc.GetPlayCount(datas.GetPlayCount())}次播放 • {headTitle} • {datas.GetScore()}分";

            HomeFram[objIdx][i].Pay.SetActive(isPay);


            // Click handlers are rebound on every fill, because pooled items change which row they
            // show.
            BtnTexActions(i, objIdx, dataIdx);

            // Rows stack downward 890 apart: row 3 sits at y = -2670.
            HomeFram[objIdx][i].transform.localPosition = new Vector3(0, -890 * i, 0);
        }

        // Frees textures no longer referenced after posters were replaced.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 初始化详情页
    /// </summary>
    void SetMainViewImage()
    {
        //set主视频图片
        int left = (int) Mathf.Repeat(currentObjIdx + 3 - 1, 3);
        int right = (int) Mathf.Repeat(currentObjIdx + 1, 3);

        // Neighbour slots are (current+2) mod 3 and (current+1) mod 3. With current 0, slot 2 sits
        // at -1145 and slot 1 at +1145.
        images[currentObjIdx].transform.parent.localPosition = Vector3.zero;
        images[left].transform.parent.localPosition = new Vector3(-dis, 0, 0);
        images[right].transform.parent.localPosition = new Vector3(dis, 0, 0);

        toggles[0].value = true;

        su.ResetPos();
    }
    
    //set导航图片
    void SetNodePosition()
    {
        int left = (int) Mathf.Repeat(CurrentScrollObjIdx + 3 - 1, 3);//共有三个当前显示物体
        int right = (int) Mathf.Repeat(CurrentScrollObjIdx + 1, 3);

        // Same three-slot layout as the carousel, applied to the page slots.
        scrollViewNodes[CurrentScrollObjIdx ].transform.localPosition = Vector3.zero;
        scrollViewNodes[left].transform.localPosition = new Vector3(-dis, 0, 0);
        scrollViewNodes[right].transform.localPosition = new Vector3(dis, 0, 0);
        smallCenter = 0;
    }

    /// <summary>
    /// On the root page key is refreshed, since MovieRootId may have changed since the last visit.
    /// </summary>
    public override void Active(params object[] data)
    {
        if (CurrentScrollDataIdx == 0)
            key = DataMgr.loginInfo.MovieRootId;
        base.Active(data);

    }

    public override void Loaded()
    {
        base.Loaded();
        TitleFrame.Ins.Active();
        // No data for the page yet: nothing is drawn here. A later VideoDataUpdate redraws it.
        if (string.IsNullOrEmpty(key) || !DataMgr.AllData.ContainsKey(key))
        {
            return;
        }
        currentDataIdx = 0;
       
        RefreshUI();
        // The mini window mirrors the camera render texture while the split-screen player is still
        // playing.
        if (DevideScreenPlayer.Ins.IsPlay)
        {
            smallWindow.transform.parent.gameObject.SetActive(true);
            windowImage.texture = CameraController.Ins.CameraTexure;
        }
        else
        {
            smallWindow.transform.parent.gameObject.SetActive(false);
        }

        // teachOpen is set when data arrived while the frame was inactive. The tutorial opens only
        // if its PlayerPrefs key was never stored.
        if (!PlayerPrefs.HasKey("TeachHome") && teachOpen)
        {
            FrameMgr.GetFrame("FirstTeachFrame").Active("TeachHome");
            teachOpen = false;
        }

    }

    public override void Refresh()
    {
        smallWindow.transform.parent.gameObject.SetActive(DevideScreenPlayer.Ins.IsPlay);
    }

    public override string[] Listeners()
    {
        return new string[] {"VideoDataUpdate", "JumpFlag", "EnterVR","FinishedPlaying"};
    }

    /// <summary>
    /// VideoDataUpdate carries the updated node key in data[0]. JumpFlag carries the old and new
    /// page indices for the pager tween.
    /// </summary>
    public override void HandleNotifications(string notificationName, params object[] data)
    {
        if (notificationName == "VideoDataUpdate")
        {
            preview1.SetActive(false);
            preview2.SetActive(false);
            preview3.SetActive(false);
            su.transform.parent.gameObject.SetActive(true);
            if (gameObject.activeSelf)
            {
                

                // key is recomputed from the stored page before comparing with the updated node.
                key = CurrentScrollDataIdx == 0 ? DataMgr.loginInfo.MovieRootId : HeadTitleInfo.nodes[CurrentScrollDataIdx - 1];
                string _key = data[0].ToString();
                if (_key.CompareTo(key) == 0)
                {
                    RefreshUI();
                }
                else
                {
                    int index = HeadTitleInfo.nodes.IndexOf(_key);
                    if (index == -1) return;
                    // nodes index i is data page i+1. A difference of +1 or -1 from the current
                    // page means the update belongs to the right or left neighbour slot. Example:
                    // page 2 with node index 2 gives 1, so the right slot is redrawn.
                    if (index + 1 - CurrentScrollDataIdx == 1)
                    {
                        TShowPrefab(
                                    (int) Mathf.Repeat(CurrentScrollObjIdx + 1, 3), CurrentScrollDataIdx + 1);
                    }
                    else if (index + 1- CurrentScrollDataIdx == -1)
                    {
                        TShowPrefab(
                                    (int) Mathf.Repeat(CurrentScrollObjIdx - 1, 3), CurrentScrollDataIdx - 1);
                    }
                }

                if (!PlayerPrefs.HasKey("TeachHome"))
                {
                    FrameMgr.GetFrame("FirstTeachFrame").Active("TeachHome");
                }
            }
            else
            {
                // Defers the tutorial until the next Loaded.
                teachOpen = true;
            }
        }
        else if (notificationName == "JumpFlag")
        {
            int lastFlag = (int) data[0];
            int newFlag = (int) data[1];
            bigSU.Tween(lastFlag,newFlag);
        }
        else if (notificationName == "EnterVR")
        {
            smallWindow.transform.parent.gameObject.SetActive(false);
        }
        else if (notificationName == "FinishedPlaying")
        {
            if (gameObject.activeSelf)
            {
                smallWindow.transform.parent.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Binds the row's poster, dot-menu and label buttons. The handlers capture the row, slot and
    /// page, and on the root page map row i to item i+5.
    /// </summary>
    void BtnTexActions(int i, int idx, int dataIdx)
    {
        //进入详情页的点击事件
        HomeFram[idx][i].btnTex.onClick = eventData =>
        {
            int _index = i;
            string tempKey = DataMgr.loginInfo.MovieRootId;
            if (dataIdx != 0)
            {
                tempKey = HeadTitleInfo.nodes[dataIdx-1];
            }

            if (tempKey==DataMgr.loginInfo.MovieRootId)
            {
                _index = i + mainViewCount;
            }

            string _key = DataMgr.GetProxy(tempKey).keys[_index];
            BaseData data = DataMgr.GetDatas(tempKey)[_key];
            // The play context records the frame's current key, not tempKey.
            DataMgr.CurrentPlayNodeIdx = key;
            DataMgr.CurrentPlayIdx = _index;
            VideoPlay(data);
        };
        //点击小圆黑点出现倍速、分享等弹出框
        HomeFram[idx][i].Dot.onClick = eventData =>
        {
            // Resolves the item through the frame's key field at click time rather than the
            // captured page.
            int _index = i;
            if (key == DataMgr.loginInfo.MovieRootId)
            {
                _index = i + mainViewCount;
            }
            string _key = DataMgr.GetProxy(key).keys[_index];
            BaseData data = DataMgr.GetDatas(key)[_key];
            string assetId = data.GetAssetId();
            // A bookmarked asset opens the menu with its bookmark ID and false. Any other asset
            // gets true and ID 0.
            if (((BookMarkProxy) DataMgr.GetProxy("BookMark")).keys.Contains(assetId))
            {
                BaseData _CollectData = DataMgr.GetDatas("BookMark")[assetId];
     
                int _ID = ClientCommond.GetMyBookMarkID(assetId, _CollectData.Data);
                UI_Root.Ins.MoreBtnsActive(true,data, HomeFram[idx][i].Dot.transform.position,false,_ID);
            }
            else
                UI_Root.Ins.MoreBtnsActive(true,data, HomeFram[idx][i].Dot.transform.position,true,0);
        };
        //点击LabelButton出现标签标题
        HomeFram[idx][i].LabelButton.onClick = eventData =>
        {
            // Opens the Labels frame for the item's genre and requests that genre's listing.
            int _index = i;
            string tempKey = DataMgr.loginInfo.MovieRootId;
            if (dataIdx != 0)
            {
                tempKey = HeadTitleInfo.nodes[dataIdx-1];
            }
            if (tempKey==DataMgr.loginInfo.MovieRootId)
            {
                _index = i + mainViewCount;
            }
            string _key = DataMgr.GetProxy(tempKey).keys[_index];
            string labelName =
                ExpandFunc.GetValue(DataMgr.GetDatas(tempKey)[_key].Data, "genre")
                          .ToString();
            FrameMgr.ActiveFrame("Labels", true, labelName);
            ClientCommond.GetAuthology(labelName);
        };
    }

    /// <summary>
    /// On each left-button release, NowMore is hidden if it is active and closeRect is already set;
    /// closeRect is then set for the next release.
    /// </summary>
    void LateUpdate()
    {
        
        if (Input.GetMouseButtonUp(0))
        {
            if (closeRect == true)
            {
                if (NowMore != null)
                {
                    if (NowMore.activeInHierarchy == true)
                        NowMore.SetActive(false);
                }

            }
            closeRect = true;
        }
    }

    //UI Motion of a Scrollview
    void Update()
    {
        // The title bar shows on any downward scroll of the centred page. It hides only after an
        // upward move greater than 180.
        if (scroll[CurrentScrollObjIdx].deltaPosition == Vector2.zero)
            return;
        if (scroll[CurrentScrollObjIdx].deltaPosition.y < 0)//向下運動
            TitleFrame.Ins.TopView(true);
        else if (scroll[CurrentScrollObjIdx].MoveDistance().y>180)
        {
            //向上運動 消失
            TitleFrame.Ins.TopView(false);
        }
    }

    /// <summary>
    /// With null data (mini window tap), the detail frame opens without an item. VR images go to
    /// the full-screen image viewer after the node's image list is prepared, and other types go to
    /// the detail frame.
    /// </summary>
    private void VideoPlay(BaseData data)
    {
        if (data == null)
        {
            FrameMgr.ActiveFrame("DetailVideoFrame", true);
        }
        else
        {
            if (data.GetVideoType() == DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE)
            {
                ImageData _imageData = (ImageData)data;
                DevideScreenPlayer.Ins.CurrentVideoType = data.GetVideoType();
                DataMgr.SetImageDataToList(DataMgr.GetProxy(data.NodeId), data.GetAssetId());
                FrameMgr.ActiveFrame("ImageFullScreenFrame", true, _imageData);
            }
            else
            {
                FrameMgr.ActiveFrame("DetailVideoFrame", true, data);
            }
        }
        
    }

    public void LoadTexture(int TexIdx, string _url, bool isPay)
    {
        // The default texture shows until the download finishes. Child 0 is the paid badge.
        images[TexIdx].texture = AppConst.Ins.defaultTex;
        imageUrls[TexIdx] = _url;
        images[TexIdx].transform.GetChild(0).gameObject.SetActive(isPay);
        LoadImage.Ins.ImageLoad(_url, (url, tex) =>
        {
            // A slot reused for a newer URL ignores late callbacks from older requests.
            if (url == imageUrls[TexIdx])
            {
                images[TexIdx].texture = tex;
            }
        });
    }

}
