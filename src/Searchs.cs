/*
 * Runs a search screen with three views swapped by ViewShow: hot words (0), a waiting view after a
 * query is sent (1), and results (2). A query comes from the input field or a hot-word tap and
 * goes out through ClientCommond.SearchAllNode. The result list is rebuilt only when the
 * SearchListUpdate notification reaches HandleNotifications. Result items are BasePlayTmp objects
 * kept in searchResultsTmp, and the type filter shows or hides them and resizes the scroll area to
 * the visible count. Opening a result sets isReturn, so that coming back through Loaded keeps the
 * results instead of resetting to the hot-word view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Searchs : BaseFrame
{
    public Button Btn_Back;
    public Button Btn_Search;
    public Button Btn_Clear;
    public Text InputText;
    public InputField InputF;
    public Button Btn_Select;
    public GameObject Select_Grid;
    public Button Btn_All;
    public Button Btn_Video;
    public Button Btn_FullImage;
    public List<Text> AllSelectTxts;
    /// <summary>
    /// Cleared by the type button so the mouse release that opened Select_Grid does not also close
    /// it in LateUpdate; it is reset to true on every release.
    /// </summary>
    bool closeRect = true;
    /// <summary>
    /// Height of the result scroll area below the top and bottom bars and a fixed 224 margin,
    /// computed once in Init.
    /// </summary>
    int browseAreaHeight;
    public ZScrollView searchZScroll;
    public ZScrollView typeZScroll;
    public List<GameObject> views = new List<GameObject>();
    List<HotSearchTmp> hotSearchesTmp = new List<HotSearchTmp>();
    public HotSearchTmp hotSearchPrefab;
    List<BasePlayTmp> searchResultsTmp = new List<BasePlayTmp>();
    /// <summary>
    /// Set when a result is opened; Loaded reads it and clears it, so the result view survives the
    /// return trip.
    /// </summary>
    bool isReturn;
    bool isHotWord;
    /// <summary>
    /// Active type filter: 0 is all, 1 is video, 2 is panorama image. OnResultShow returns early
    /// when the same filter is picked again.
    /// </summary>
    int curResultIdx;

    void Start()
    {
        Init();
        BaseStart();
        SetButtons();
    }

    void Init()
    {
        //热词部分
        hotSearchesTmp.Add(hotSearchPrefab);
        // With CurrentHeight 1920, BottomHeight 150 and TopHeight 120, the area is 1920 - 494 =
        // 1426.
        browseAreaHeight = AdjustScreen.CurrentHeight - (AdjustScreen.BottomHeight + AdjustScreen.TopHeight + 224);
        // hotSearchesTmp holds only the scene's prefab instance here, so that one entry is the
        // only one given a click handler.
        AboutHotWord();
    }

    void SetButtons()
    {
        Btn_Back.onClick.AddListener(() =>
        {
            // Clearing the field before closing means the screen opens with an empty query next
            // time, and the clear button is hidden to match.
            if (InputF.text != "")
            {
                InputF.text = "";
                Btn_Clear.gameObject.SetActive(false);
            }

            FrameMgr.DeactiveFrame();
        });

        Btn_Search.onClick.AddListener(() =>
        {
            OnSearching(InputF.text);
        });

        Btn_Clear.onClick.AddListener(() =>
        {
            InputF.text = "";
            // Clearing goes back to the hot-word view rather than leaving the old results on
            // screen.
            ViewShow(0);

            Btn_Clear.gameObject.SetActive(false);
        });

        // The clear button is visible exactly while the field holds text, including text set from
        // code such as a tapped hot word.
        InputF.onValueChanged.AddListener((string str) =>
        {
            if (InputF.text != "")
            {
                Btn_Clear.gameObject.SetActive(true);
            }
            else
            {
                Btn_Clear.gameObject.SetActive(false);
            }
        });

        Btn_Select.onClick.AddListener(() =>
        {
            closeRect = false;
            Select_Grid.SetActive(true);
        });

        Btn_All.onClick.AddListener(() =>
        {
            OnResultShow(0);
        });

        Btn_Video.onClick.AddListener(() =>
        {
            OnResultShow(1);
        });

        Btn_FullImage.onClick.AddListener(() =>
        {
            OnResultShow(2);
        });
    }

    public void OnSubmit(BaseEventData eventData)
    {
        
    }

    public override string[] Listeners()
    {
        return new string[] { "SearchListUpdate" };
    }

    public override void HandleNotifications(string notificationName, params object[] data)
    {
        // SearchResult runs only from this notification, so the result list changes only when a
        // SearchListUpdate arrives, not when the query is sent.
        if (notificationName == "SearchListUpdate")
        {
            SearchResult();
        }
    }

    public override void Loaded()
    {
        TitleFrame.Ins.TopView(false);
        TitleFrame.Ins.BottomView(false);
        // A false flag means a fresh visit, which resets to hot words. True means the user came
        // back from a result, so the shown results stay and the flag is cleared.
        if (isReturn == false)
        {
            ViewShow(0);
        }
        else
        {
            isReturn = false;
        }
    }

    #region 榜单部分

    void AboutHotWord()
    {
        for (int i = 0; i < hotSearchesTmp.Count; i++)
        {
            ShowHot(i);
        }
    }

    void ShowHot(int i)
    {
        // The handler reads hotSearchesTmp[i] when clicked, not when wired. It copies the word
        // into the field first because OnSearching sends the field's text.
        hotSearchesTmp[i].btn_Search.onClick = (PointerEventData eventData) =>
        {
            var hot = hotSearchesTmp[i].hotWord.text;
            InputF.text = hot;
            isHotWord = true;
            OnSearching(hot);
        };
    }

    /// <summary>
    /// search something to view
    /// </summary>
    /// <param name="value"></param>
    void OnSearching(string value)
    {
        // The query is taken from InputF.text, not from value. An empty field sends nothing and
        // keeps the current view.
        if (InputF.text == "")
        {
            return;
        }
        ClientCommond.SearchAllNode(InputF.text);

        ViewShow(1);

        isHotWord = false;
    }

    void SearchResult()
    {
        ViewShow(2);

        // Every earlier item is hidden and dropped from the list, so after Clear each shown result
        // gets a new instance of UI_Root.Ins.videoObj.
        searchResultsTmp.ForEach((BasePlayTmp go) => { go.gameObject.SetActive(false); });
        searchResultsTmp.Clear();
        // count is the number of keys in the data map; the loop looks each key up by position in
        // the proxy's key list.
        var count = DataMgr.GetDatas("SearchList").Keys.Count;
        if (count == 0)
        {
            // The second child of the results view is shown only when the list is empty.
            views[2].transform.GetChild(1).gameObject.SetActive(true);
        }
        else
        {
            views[2].transform.GetChild(1).gameObject.SetActive(false);
        }
        for (int i = 0; i < count; i++)
        {
            BaseData _data;
            var key = DataMgr.GetProxy("SearchList").keys[i];
            var nodes = DataMgr.GetDatas("SearchList");
            // Keys that have no data entry are skipped; i still counts keys, so a shown item keeps
            // its key's place as its play index while the items themselves stay packed.
            if (nodes.ContainsKey(key))
            {
                _data = nodes[key];

                if (i >= searchResultsTmp.Count)
                {
                    var _go = GameObject.Instantiate(UI_Root.Ins.videoObj, searchZScroll.transform);
                    searchResultsTmp.Add(_go.GetComponent<BasePlayTmp>());

                    // Each item's drag handler is pointed at the result scroll, so dragging an
                    // item drags the list.
                    searchResultsTmp[searchResultsTmp.Count - 1].btn_Play.GetComponent<ZDragItem>().scroll = searchZScroll;
                }

                searchResultsTmp[searchResultsTmp.Count - 1].gameObject.SetActive(true);
                // i is passed as the play index. The callback gets it back as playIdx and stores
                // it in DataMgr together with the list name SearchList before opening a frame.
                searchResultsTmp[searchResultsTmp.Count - 1].SetData(_data, i, (int playIdx) =>
                {
                    DataMgr.CurrentPlayNodeIdx = "SearchList";
                    DataMgr.CurrentPlayIdx = playIdx;
                    // Panorama images open the full-screen image frame; every other type opens the
                    // detail video frame.
                    if (_data.GetVideoType() == DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE)
                    {
                        var _image = (ImageData)_data;
                        DevideScreenPlayer.Ins.CurrentVideoType = _data.GetVideoType();
                        DataMgr.SetSingleImageDataToList(_image);
                        string assetId = _data.GetAssetId();

                        // An image with children plays from its first child's asset id; otherwise
                        // the image's own id is used.
                        if (_image.GetChildCount() != 0)
                        {
                            assetId = _image.GetChild(0).GetAssetId();
                        }

                        ClientCommond.GetVideoURL(assetId, _data.GetPoid());
                        CameraController.Ins.PlayVideo();
                        FrameMgr.ActiveFrame("ImageFullScreenFrame", true, new object[] { _image });
                    }
                    else
                    {
                        FrameMgr.ActiveFrame("DetailVideoFrame", true, _data, 0, true);
                    }
                    // Set after opening, so that Loaded keeps the results on screen when the user
                    // returns.
                    isReturn = true;
                }, null, BasePlayTmp.OpenType.Common);
            }
        }
        // The scroll is sized from the map's key count.
        RefreshZScroll(count);
    }

    #endregion

    #region 展示搜索结果分类
    /// <summary>
    /// 搜索结果分类展示
    /// 0=全部，1=视频，2=全景图片
    /// </summary>
    void OnResultShow(int i)
    {
        // Label styling and the button text change before the early-return checks, so picking the
        // active filter again only restyles the labels.
        AllSelectTxts.ForEach((Text txt) => { txt.fontStyle = FontStyle.Normal; });
        AllSelectTxts[i].fontStyle = FontStyle.Bold;
        Btn_Select.GetComponent<Text>().text = AllSelectTxts[i].text;
        var count = 0;
        switch (i)
        {
            case 0:
                if (curResultIdx == 0)
                { return; }
                curResultIdx = 0;
                searchResultsTmp.ForEach((BasePlayTmp go) =>
                {
                    go.gameObject.SetActive(true);
                    count++;
                });
                break;
            case 1:
                if (curResultIdx == 1)
                { return; }
                curResultIdx = 1;
                searchResultsTmp.ForEach((BasePlayTmp go) =>
                {
                    // Matching is on the enum name: a type such as ASSET_TYPE_VR_IMAGE contains
                    // IMAGE, so it shows under filter 2 and not under filter 1.
                    if (go.baseData.GetVideoType().ToString().Contains("VIDEO"))
                    {
                        go.gameObject.SetActive(true);
                        count++;
                    }
                    else
                    {
                        go.gameObject.SetActive(false);
                    }
                });
                break;
            case 2:
                if (curResultIdx == 2)
                { return; }
                curResultIdx = 2;
                searchResultsTmp.ForEach((BasePlayTmp go) =>
                {
                    if (go.baseData.GetVideoType().ToString().Contains("IMAGE"))
                    {
                        go.gameObject.SetActive(true);
                        count++;
                    }
                    else
                    {
                        go.gameObject.SetActive(false);
                    }
                });
                break;
        }
        // The scroll is resized to the visible items only; for example, 3 videos among 7 results
        // give a content length of 900.
        RefreshZScroll(count);
    }

    void RefreshZScroll(int count)
    {
        // Content length is 300 per item, so 4 items give 1200; the type list always gets a fixed
        // 80.
        searchZScroll.Init(0, -browseAreaHeight, 0, -20, 300 * count);
        typeZScroll.Init(0, 0, 0, 0, 80);
    }
    #endregion

    void LateUpdate()
    {
        // LateUpdate runs after the button handlers of the same frame, so closeRect set by
        // Btn_Select is already false here. Any other release, including one on a filter button,
        // closes the grid.
        if (Input.GetMouseButtonUp(0))
        {
            if (closeRect && Select_Grid != null && Select_Grid.gameObject.activeInHierarchy)
            {
                Select_Grid.gameObject.SetActive(false);
            }
            closeRect = true;
        }
    }

    void ViewShow(int idx)
    {
        // Hides every view and then shows only idx, which must be a valid index into views.
        views.ForEach((GameObject view) => { view.gameObject.SetActive(false); });
        views[idx].SetActive(true);
        // Any view other than hot words resets the type label and the filter to "all".
        if (idx != 0)
        {
            curResultIdx = 0;
            AllSelectTxts.ForEach((Text txt) => { txt.fontStyle = FontStyle.Normal; });
            AllSelectTxts[0].fontStyle = FontStyle.Bold;
            Btn_Select.GetComponent<Text>().text = AllSelectTxts[0].text;
        }
    }
}
