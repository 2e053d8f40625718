/*
 * Shows one authology, found by the id passed as the first frame data: a horizontal strip of
 * panorama images in zScrollSmall and a vertical video list in zScrollBig. The
 * "AuthologyDataUpdate" notification for that id rebuilds the strip and then the list. SetVideo's
 * content height depends on fullImageCount, which SetupPanoImgList sets, so that order matters.
 * Card objects are pooled and reused across rebuilds.
 */
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class LabelsFrame : BaseFrame
{
    public Button Btn_Back;
    public ZScrollView zScrollBig;//(视频信息区+为你推荐区)
    public GameObject part2;//全景图区
    public Transform panoImagesParent;//全景图父物体
    public GameObject panoImagesPrefab;//全景图预设
    public ZScrollView zScrollSmall;

    /// <summary>
    /// Fixed section heights that SetVideo adds to the big scroll's content height.
    /// </summary>
    readonly int part1Y = 160;//视频信息区
    readonly int part2Y = 720;//全景图区
    readonly int part3Y = 188;//为你推荐区备用
    public Transform authologyParent;//支线或主线父物体
    public Text totalUsage_txt;//总计沉浸人数
    public Text totalPanoImg_txt;//全景图总数
    public Text totalVideo_Txt;//视频总数
    public Text title;
    bool closeVideoWhenClose;//关闭该界面,同时关闭视频
    bool viewRecommond;//显示为你推荐
    bool viewAuthology;//显示主线或支线
    BaseProxy currentProxy;//当前选择的数据
    List<LabelsPanoImageTmp> panoImageList = new();
    List<BasePlayTmp> labelsTmpList = new();//视频区列表

    /// <summary>为你推荐</summary>
    readonly int recommondStep = 300;//为你推荐
    int fullImageCount = 0;//全景图数量

    /// <summary>
    /// Horizontal spacing between panorama cards.
    /// </summary>
    int authologyStep = 850;//主线支线
    string currentId;

    private void Start()
    {
        ResetData();
        BaseStart();
        SetButtons();
    }

    void SetButtons()
    {
        Btn_Back.onClick.AddListener(() => FrameMgr.DeactiveFrame());
    }

    void ResetData()
    {
        totalUsage_txt.text = "共有0人沉浸";
        totalPanoImg_txt.text = "共有0张全景图";
        totalVideo_Txt.text = "共有0个视频,可沉浸0分钟";
    }

    public override void Loaded()
    {
        // With no frame data, currentId keeps its previous value.
        if (data.Length != 0)
        {
            currentId = (string)data[0];
        }
        totalUsage_txt.text = "";
    }

    public override string[] Listeners()
    {
        return new string[]{
            "AuthologyDataUpdate",
        };
    }

    public void SetViewData(bool _closeVideoWhenClose, bool _viewRecommond, bool _viewAuthology)
    {
        closeVideoWhenClose = _closeVideoWhenClose;
        viewRecommond = _viewRecommond;
        viewAuthology = _viewAuthology;
    }

    public void ShowAll()
    {
        int _ = AdjustScreen.CurrentHeight - (AdjustScreen.BottomHeight + AdjustScreen.TopHeight + 150) + 90;
        totalUsage_txt.text = "共有12W人沉浸";
        SetupPanoImgList();
    }

    /// <summary>
    /// With no images, the section is hidden and the method returns before the count text and small
    /// scroll are updated. Example: 3 images sit at x 0, 850 and 1700, and the scroll extent is
    /// 850*3+60=2610.
    /// </summary>
    void SetupPanoImgList()
    {
        panoImageList.ForEach(i => i.gameObject.SetActive(false));
        currentProxy = DataMgr.GetProxy(currentId);
        var authology = (AuthologyProxy)currentProxy;
        fullImageCount = authology.imageKey.Count;
        totalUsage_txt.text = $"共有{authology.imageTotalTimes + authology.videoTotalTimes}人沉浸";

        title.text = currentId;
        if (fullImageCount == 0)
        {
            part2.SetActive(false);
            return;
        }
        part2.SetActive(true);
        for (int i = 0; i < fullImageCount; i++)
        {
            if (panoImageList.Count <= i)
            {
                var panoImage = Instantiate(panoImagesPrefab, panoImagesParent);
                panoImageList.Add(panoImage.GetComponent<LabelsPanoImageTmp>());
            }

            var data = (ImageData)authology.imageDatas[authology.imageKey[i]];
            panoImageList[i].gameObject.SetActive(true);
            panoImageList[i].sceneNums.text = data.GetChildCount() + "场景";
            panoImageList[i].label.text = ExpandFunc.GetValue(data.Data, "summaryShort").ToString();
            panoImageList[i].title.text = data.GetName();
            panoImageList[i].location.text = data.Country();
            panoImageList[i].transform.localPosition = new Vector3(i * authologyStep, 0, 0);
            LoadImage.Ins.ImageLoad(panoImageList[i].panoImage, data.GetPoster(), true);

            SelectImage(i);
        }
        totalPanoImg_txt.text = "共有" + fullImageCount + "张全景图";

        zScrollSmall.Init(1125, 0, 0, -60, authologyStep * fullImageCount + 60);
    }

    void SelectImage(int i)
    {
        // Copies the images into "CurrentPlayImageList", points the play state there, resolves the
        // entry through DataMgr.GetDatas(), requests its first child's URL and opens it full
        // screen.
        panoImageList[i].btnSelect.onClick = (eventData) =>
        {
            var proxy = (AuthologyProxy)DataMgr.GetProxy(currentId);
            proxy.SetImageDataToList();
            DataMgr.CurrentPlayNodeIdx = "CurrentPlayImageList";
            DataMgr.CurrentPlayIdx = i;
            var data = (ImageData)DataMgr.GetDatas();
            DevideScreenPlayer.Ins.CurrentVideoType = data.GetVideoType();
            ClientCommond.GetVideoURL(data.GetChild(0).GetAssetId(), data.GetPoid());
            CameraController.Ins.PlayVideo();
            FrameMgr.ActiveFrame("ImageFullScreenFrame", true, data);
        };

    }

    public override void HandleNotifications(string notificationName, params object[] data)
    {
        if (notificationName == "AuthologyDataUpdate")
        {
            // Only a rebuild for the authology being shown is processed.
            if (data[0].ToString() == currentId)
            {
                SetupPanoImgList();
                SetVideo();
            }
        }

    }


    /// <summary>
    /// Hides pooled entries, then shows or creates one per video key. A new entry is placed at
    /// -300*i, so reused entries keep the slot matching their index. Height example: 4 videos with
    /// images give 1200+160+188+720=2268, and without images 1548.
    /// </summary>
    public void SetVideo()
    {
        labelsTmpList.ForEach(i => i.gameObject.SetActive(false));
        currentProxy = DataMgr.GetProxy(currentId);
        var authology = (AuthologyProxy)currentProxy;//获取当前主线支线key的数据
        var count = DataMgr.GetProxy(currentId).keys.Count;//视频数量
        for (int i = 0; i < count; i++)
        {
            var key = currentProxy.keys[i];
            var currentData = currentProxy.vidoDatas[key];

            if (i >= labelsTmpList.Count)
            {
                var authologyVideo = Instantiate(UI_Root.Ins.videoObj, authologyParent);
                authologyVideo.transform.localPosition = new Vector3(0, -recommondStep * i, 0);
                authologyVideo.name = i + "";
                labelsTmpList.Add(authologyVideo.GetComponent<BasePlayTmp>());
                labelsTmpList[i].btn_Play.GetComponent<ZDragItem>().scroll = zScrollBig;
            }

            labelsTmpList[i].gameObject.SetActive(true);
            // Playing records this authology and the index, then opens the detail frame with the
            // entry's data.
            labelsTmpList[i].SetData(currentData, i, (playIdx) =>
            {
                DataMgr.CurrentPlayNodeIdx = currentId;
                DataMgr.CurrentPlayIdx = playIdx;
                FrameMgr.ActiveFrame("DetailVideoFrame", true, currentData, 0, true);
            }, null, BasePlayTmp.OpenType.Common);
        }
        totalVideo_Txt.text = $"共有{count}个视频,可沉浸{CommonFunc.FormatTimeCN(authology.totalSeconds)}";

        int topHeight = AdjustScreen.CurrentHeight - (AdjustScreen.BottomHeight + AdjustScreen.TopHeight + 160);
        int height = part1Y + part3Y + (fullImageCount == 0 ? 0 : part2Y);
        zScrollBig.Init(0, -topHeight, 0, -20, recommondStep * count + height);
    }
}
