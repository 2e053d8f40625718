/*
 * Lists the user's bookmarks in a scroll view and lets them be deleted in an edit mode. Loaded
 * asks ClientCommond for the bookmarks and draws at once from what DataMgr holds, and "BookMark"
 * data updates or movie info updates redraw while the frame is shown. Rows are pooled: GoPool and
 * favorites grow together so index i names the same row in both, and a redraw hides every row and
 * refills the first ones. ViewShow switches between the normal view (0), edit mode (1) and the
 * delete confirmation (2). The select-all toggle and the row toggles keep each other in step
 * through chosenNum and the togClick guard.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
public class MyFavorite : BaseFrame
{
    public UIEventListener btn_Back, btn_Edit;
    public Text Count;
    public RectTransform Grid;
    public ZScrollView ZScroll;

    /// <summary>
    /// Parallel lists that only grow; rows beyond the current bookmark count stay pooled but
    /// hidden.
    /// </summary>
    private List<BasePlayTmp> favorites = new List<BasePlayTmp>();
    private List<GameObject> GoPool = new List<GameObject>();

    /// <summary>
    /// chosenNum counts checked row toggles. togClick is -1 when idle, 0 while select-all is
    /// setting every row, and 1 when a row has changed select-all, so select-all's handler skips
    /// that one change.
    /// </summary>
    private int currentView, chosenNum, togClick = -1;
    public GameObject EditView;
    public Toggle tog_AllChose;
    public Button btn_Remove;
    public GameObject RemoveView;
    public Button btn_DelSure, btn_DelCancel;
    /// <summary>
    /// While true, taps on a row's play button are ignored.
    /// </summary>
    private bool isEditOn;
    private void Start()
    {
        base.BaseStart();
        SetButton();
    }
    public void SetButton()
    {
        // Resetting to the normal view before leaving means the next visit starts with no rows
        // checked.
        btn_Back.onClick = (UnityEngine.EventSystems.PointerEventData eventData) =>
        {
            ViewShow(0);
            FrameMgr.DeactiveFrame();
        };
        btn_Edit.onClick = (UnityEngine.EventSystems.PointerEventData eventData) =>
        {
            OnEditClick();
        };
        tog_AllChose.onValueChanged.AddListener((isOn) =>
        {
            // A change made by a row listener is consumed here and the guard reset, so the rows
            // are left alone.
            if (togClick == 1)
            {
                togClick = -1;
                return;
            }
            // Blocks item listeners from writing back to select-all while every item is set. Rows
            // hidden by a shorter list are unchecked, so only shown bookmarks are chosen.
            togClick = 0;
            favorites.ForEach((go) =>
            {
                go.Edit_Delete.isOn = isOn && go.gameObject.activeSelf;
            });
            togClick = -1;
            // Remove follows select-all directly, since every shown row has just been checked or
            // unchecked.
            btn_Remove.interactable = isOn;
        });
        btn_Remove.onClick.AddListener(() =>
        {
            ViewShow(2, true);
        });
        btn_DelCancel.onClick.AddListener(() =>
        {
            ViewShow(2);
        });
        btn_DelSure.onClick.AddListener(OnDeleteBookMark);
    }

    public override void Loaded()
    {
        TitleFrame.Ins.BottomView(false);
        TitleFrame.Ins.TopView(false);
        // The request goes out and the list is drawn from held data right away; a later "BookMark"
        // data update redraws it.
        ClientCommond.Getmybookmark(1, user_code:DataMgr.userInfo.UserCode);
        GetBookMarkMassage();
    }
    void GetBookMarkMassage()
    {
        // Hiding the whole pool first leaves surplus rows hidden, e.g. 5 pooled rows and 3
        // bookmarks leave rows 3 and 4 off.
        if (GoPool.Count!=0) {
            GoPool.ForEach((go) =>
            {
                go.SetActive(false);
            });
        }
        int len = DataMgr.GetDatas("BookMark").Keys.Count;
        Count.text = len.ToString();
        for (int i = 0; i < len; i++)
        {
            // Bookmark and movie info share the asset id key, so the same key indexes both tables;
            // until the movie info has arrived the row shows the bookmark and MovieInfoUpdate redraws.
            string assetId = DataMgr.GetProxy("BookMark").keys[i];//获取"{"BookMark":"assetId"}"的key
            BaseData bk = DataMgr.GetDatas("BookMark")[assetId];
            BaseData _data = MovieInfoProxy.OnlyGetInfo(assetId) ?? bk;
            // A row is created only when the pool is short; linking its play button's drag item to
            // the scroll view lets drags that start on the button scroll the list.
            if (i >= GoPool.Count)
            {
                GameObject _video = GameObject.Instantiate(UI_Root.Ins.videoObj, ZScroll.transform.GetChild(0));
                favorites.Add(_video.GetComponent<BasePlayTmp>());
                favorites[i].btn_Play.GetComponent<ZDragItem>().scroll = ZScroll;
                GoPool.Add(_video);
            }
            GoPool[i].SetActive(true);
            // SetData receives the play callback and the edit callback; the play callback keeps
            // the _data chosen in this pass.
            favorites[i].SetData(_data,i,
                (_Idx)=> {
                    if (isEditOn)
                        return;
                    DataMgr.CurrentPlayNodeIdx = "BookMark";
                    DataMgr.CurrentPlayIdx = _Idx;
                    // VR images open the full-screen image frame with their own play data; every
                    // other type opens the detail frame with the scene data.
                    if (_data.GetVideoType() == DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE)
                    {
                        ImageData imgData = new ImageData(_data.NodeId, _data.Data);
                        DevideScreenPlayer.Ins.CurrentVideoType = _data.GetVideoType();
                        DataMgr.SetSingleImageDataToList(imgData);
                        //视频图片一般按二级结构来分类获取播放数据（播放源）
                        //收藏的图片有可能是一级的，因此需要用图片自身的assetId直接获取播放数据
                        string realId = _data.GetAssetId();
                        //收藏的一般都是二级目录的第一张图片
                        if (imgData.GetChildCount() != 0)
                            realId = imgData.GetChild(0).GetAssetId();
                        ClientCommond.GetVideoURL(realId, _data.GetPoid());
                        CameraController.Ins.PlayVideo();
                        FrameMgr.ActiveFrame("ImageFullScreenFrame", true,imgData);
                    }
                    else {
                        //利用场景数据打开视频页面
                        FrameMgr.ActiveFrame("DetailVideoFrame", true,_data,0,true);
                    }
                },
                //在编辑模式对进行交互
                (_Idx)=> {
                    // Clearing first keeps reused rows from stacking handlers from earlier
                    // redraws.
                    favorites[_Idx].Edit_Delete.onValueChanged.RemoveAllListeners();
                    favorites[_Idx].Edit_Delete.onValueChanged.AddListener((isOn) =>
                    {
                        // Every check or uncheck adjusts the count, and Remove stays enabled while
                        // it is above zero.
                        chosenNum += isOn ? 1 : -1;
                        btn_Remove.interactable = chosenNum == 0 ? false : true;
                        // While select-all is setting the rows, each row only updates the count.
                        if (togClick == 0) return;
                        // Unchecking a row clears select-all, and checking the last shown row sets
                        // it, e.g. with 3 rows shown chosenNum reaching 3 turns it on; togClick =
                        // 1 stops select-all's handler from rewriting the rows.
                        if (tog_AllChose.isOn) {
                            togClick = 1;
                            tog_AllChose.isOn = false;
                        }
                        else if (favorites.FindAll((mf) => mf.gameObject.activeSelf).Count == chosenNum) {
                            togClick = 1;
                            tog_AllChose.isOn = true;
                        }
                    });
                }, BasePlayTmp.OpenType.Favorite);//指明需要添加的组件类型为收藏夹
            // The bookmark id looked up here is passed as the last argument of the delete request.
            favorites[i].VideoId = ClientCommond.GetMyBookMarkID(_data.GetAssetId(), bk.Data);
        }
        // Edit is disabled when there are no bookmarks.
        EditSetting(len != 0);
        // The visible height is the screen minus the top and bottom bars and a 160 margin; the
        // content length is 300 per row, e.g. 4 bookmarks give 1200.
        int targetHeight = AdjustScreen.CurrentHeight - (AdjustScreen.BottomHeight + AdjustScreen.TopHeight + 160);
        ZScroll.Init(0, -targetHeight, 0, -20, (300) * len);
    }
    /// <summary>
    /// The disabled state also fades the label to half alpha.
    /// </summary>
    void EditSetting(bool canClick) {
        if (canClick)
        {
            btn_Edit.enabled = true;
            btn_Edit.GetComponentInChildren<Text>().color = new Color(0, 0, 0, 1);
        }
        else
        {
            btn_Edit.enabled = false;
            btn_Edit.GetComponentInChildren<Text>().color = new Color(0, 0, 0, .5f);
        }
    }
    /// <summary>
    /// The same button enters edit mode or leaves it, depending on isEditOn.
    /// </summary>
    void OnEditClick()
    {
        if (!isEditOn)
        {
            ViewShow(1,true);
            return;
        }
        ViewShow(1);
    }
    void OnDeleteBookMark() {
        // Counts rows left after deletion so Edit is disabled when none remain; pooled rows hidden
        // by a shorter list hold stale bookmarks and are skipped.
        int len = favorites.FindAll((mf) => mf.gameObject.activeSelf).Count;
        favorites.ForEach((mf) =>
        {
            if (mf.gameObject.activeSelf && mf.Edit_Delete.isOn)
            {
                // Each checked shown row gets its own delete request and is hidden locally right
                // away.
                ClientCommond.Isbookmark(mf.baseData.GetAssetId(), mf.baseData.GetName(),mf.baseData.GetPoid(), "delete", mf.VideoId);
                mf.gameObject.SetActive(false);
                len--;
            }
        });
        ViewShow(0);
        Count.text = len.ToString();
        EditSetting(len!=0);
    }
    /// <summary>
    /// Mode 0 unchecks and hides every row toggle and closes both panels; modes 1 and 2 only open
    /// or close the edit mode or the delete confirmation, depending on isOpen.
    /// </summary>
    void ViewShow(int i=0,bool isOpen=false)
    {
        if (i == 1)
        {
            // Shifts the grid 120 to the right to make room for the row check boxes.
            Grid.offsetMin = isOpen ? new Vector2(120, 0) : Vector2.zero;
            favorites.ForEach((go) =>
            {
                // Leaving edit mode unchecks every row, and each uncheck runs the row listener
                // that lowers chosenNum.
                if(!isOpen)
                    go.Edit_Delete.isOn = false;
                go.Edit_Delete.gameObject.SetActive(isOpen);
            });
            btn_Edit.GetComponentInChildren<Text>().text = isOpen ? "取消" : "编辑";
            isEditOn = isOpen;
            EditView.SetActive(isOpen);
            return;
        }
        if (i == 2)
        {
            RemoveView.SetActive(isOpen);
            return;
        }
        Grid.offsetMin = Vector2.zero;
        favorites.ForEach((go) =>
        {
            go.Edit_Delete.isOn = false;
            go.Edit_Delete.gameObject.SetActive(false);
        });
        btn_Edit.GetComponentInChildren<Text>().text = "编辑";
        isEditOn = false;
        EditView.SetActive(false);
        RemoveView.SetActive(false);
    }

    public override string[] Listeners()
    {
        return new string[] { "VideoDataUpdate", "MovieInfoUpdate" };
    }

    public override void HandleNotifications(string notificationName, params object[] data)
    {
        switch (notificationName)
        {
            case "VideoDataUpdate":
                {
                    // Only bookmark data redraws, and only while the frame is shown.
                    if(gameObject.activeSelf && data[0].ToString().CompareTo("BookMark")==0)
                        GetBookMarkMassage();
                    break;
                }
            case "MovieInfoUpdate":
                {
                    if (gameObject.activeSelf)
                        GetBookMarkMassage();
                    break;
                }
        }
    }
}
