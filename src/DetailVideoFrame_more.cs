/*
 * Fills the lower scroll area of the detail page with an episode list, shown when the video has a
 * parent, and a recommendation list built from the current play node's proxy. ShowAll sizes the
 * big scroll view from the screen height, lays out both parts, then fills them; list items are
 * pooled and reused, hidden first and reactivated as needed. Clicking an item reactivates
 * DetailVideoFrame with the chosen data and the flags saved by SetViewData. The scroll height is
 * the sum of four section heights, recomputed whenever one changes.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class DetailVideoFrame_more: MonoBehaviour
{
    public ZScrollView zScrollBig;
    public GameObject part1;
    public GameObject part2;
    #region 简介

    /// <summary>
    /// Section heights summed into zScrollBig.height; part1Y drops to 0 when there is no episode
    /// list.
    /// </summary>
    int centerY = 205;
    int descY;
    int part1Y = 570;
    int part2Y = 200;

    #endregion

    #region 选集

    
    public GameObject recommondParent;
    List<DetailVideoTmp_Authology> authologys = new List<DetailVideoTmp_Authology>();
    int authologyStep = 462;
    private bool closeVideoWhenClose;
    private bool viewRecommond;
    private bool viewAuthology;

    #endregion

    #region 推荐

    public ZScrollView zScrollSmall;
    public GameObject authologyParent;
    public GameObject authologyPrefab;
    public Text authololyCount;

    List<BasePlayTmp> recommonds = new List<BasePlayTmp>();
    int recommondStep = 300;
    private List<BaseData> authologyDatas;
    private BaseProxy currentDatas;
    private BaseData currentData;

    #endregion
    
    
    

    public void SetViewData(bool _closeVideoWhenClose, bool _viewRecommond, bool _viewAuthology)
    {
        closeVideoWhenClose = _closeVideoWhenClose;
        viewRecommond = _viewRecommond;
        viewAuthology = _viewAuthology;
    }
    
    public void ShowAll(BaseData data)
    {
        // The centre height is the screen height minus 1125 and the top and bottom bars: 2400 -
        // 1125 - 100 - 100 = 1075, and integer halving gives bounds 537 and -537.
        int centerHight = AdjustScreen.CurrentHeight - 1125 - AdjustScreen.TopHeight - AdjustScreen.BottomHeight;
        zScrollBig.Init(centerHight/2, -centerHight/2, 0, -50, 0);
        currentDatas = DataMgr.GetProxy(DataMgr.CurrentPlayNodeIdx);
        currentData = data;
        if (currentData.GetParent() != null)
        {
            SetAuthology();
            part1Y = 570;
            part1.SetActive(true);
            part2.transform.localPosition = new Vector3(0, -600, 0);
        }
        else
        {
            part1.SetActive(false);
            part1Y = 0;
            part2.transform.localPosition = new Vector3(0, -30, 0);
        }

        SetRecommond(data);
    }

    public void SetDescHeight(int descY)
    {
        this.descY = descY;
        zScrollBig.height = centerY + descY + part1Y + part2Y;
    }
    
    public void SetRecommondHeight(int part2Y)
    {
        this.part2Y = part2Y;
        zScrollBig.height = centerY + descY + part1Y + part2Y;
    }

    void SetAuthology()
    {
        // Pooled items are hidden first, so leftovers from a longer earlier list stay invisible.
        authologys.ForEach((i =>
        {
            i.gameObject.SetActive(false);
        }));
        authologyDatas = currentData.GetParent().GetChilds();
        int count = currentData.GetParent().GetChilds().Count;
        
        authololyCount.text = string.Format("共{0}个",count);
        for (int i = 0; i < count; i++)
        {
            if (authologys.Count <= i)
            {
                var gObj = Instantiate(authologyPrefab, authologyParent.transform);
                authologys.Add(gObj.GetComponent<DetailVideoTmp_Authology>());
            }
            var data = authologyDatas[i];
            authologys[i].gameObject.SetActive(true);
            authologys[i].pay.SetActive(data.IsPay());
            authologys[i].time.text = CommonFunc.SortTime(data.GetRuntime());
            authologys[i].videoName.text = data.GetName();
            authologys[i].desc.text = data.Data.GetValue("summaryShort").ToString();
            authologys[i].SetTexture(data.GetPoster());
            SelectAuthology(i);
        }
        // Content length is 462 per episode, so 5 episodes give 2310.
        zScrollSmall.Init(1125, 0, 0, -60, authologyStep * count);
    }

    void LoadImage()
    {
        
    }

    void SelectAuthology(int objIdx)
    {
        // Finds the episode's asset id among the node's keys; the last match wins, and no match
        // (-1) leaves the click without effect.
        authologys[objIdx].btnSelect.onClick = eventdata =>
        {
            var ids = DataMgr.GetProxy(DataMgr.CurrentPlayNodeIdx).keys;
            int selectId = -1;
            
            for (int i = 0; i < ids.Count; i++)
            {
                if (ids[i].CompareTo(authologyDatas[objIdx].GetAssetId())==0)
                {
                    selectId = i;
                }
            }

            if (selectId != -1)
            {
                var key = currentDatas.keys[selectId];
                var data = currentDatas.vidoDatas[key];
                // The list index becomes the play index, and the frame restarts from 0 ms with the
                // saved flags.
                DataMgr.CurrentPlayIdx = selectId;
                FrameMgr.GetFrame(nameof(DetailVideoFrame))
                    .Active(data, 0, closeVideoWhenClose, viewRecommond, viewAuthology);
            }
        };
    }

    void SetRecommond(BaseData data)
    {
        recommonds.ForEach(i =>
        {
            i.gameObject.SetActive(false);
        });
        // Fills keys.Count - 1 slots, leaving out the current video. skipCount is the source
        // index: with keys [A, B, C] and current B, slot 0 shows A, and at slot 1 key B matches,
        // so skipCount jumps to 2 and shows C.
        int skipCount = 0;
        for (int i = 0; i < currentDatas.keys.Count-1; i++)
        {
            if (recommonds.Count <= i)
            {
                var templet = Instantiate(UI_Root.Ins.videoObj, recommondParent.transform);
                recommonds.Add(templet.GetComponent<BasePlayTmp>());
                recommonds[i].btn_Play.GetComponent<ZDragItem>().scroll = zScrollBig;
            }
            recommonds[i].gameObject.SetActive(true);
            var key = currentDatas.keys[i];
            var value = currentDatas.vidoDatas[key];

            if (currentData.GetAssetId().CompareTo(value.GetAssetId()) == 0)
            {
                skipCount++;
            }

            key = currentDatas.keys[skipCount];
            value = currentDatas.vidoDatas[key];
            // History and bookmark entries are swapped for their MoviewInfo record when one
            // exists.
            if (DataMgr.CurrentPlayNodeIdx == "History" || DataMgr.CurrentPlayNodeIdx == "BookMark")
            {
                if (DataMgr.GetDatas("MoviewInfo").ContainsKey(key))
                {
                    value = DataMgr.GetDatas("MoviewInfo")[key];
                }
            }
            recommonds[i].SetData(value, skipCount, playIdx =>
            {
                DataMgr.CurrentPlayIdx = playIdx;
                // A VR image opens the full-screen image frame, playing its first child if there
                // is one; any other item reopens the detail frame at 0 ms.
                if (value.GetVideoType() == DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE)
                {
                    var imageData = new ImageData(value.NodeId, value.Data);
                    DevideScreenPlayer.Ins.CurrentVideoType = value.GetVideoType();
                    DataMgr.SetSingleImageDataToList(imageData);
                    string assetID = value.GetAssetId();
                    if (imageData.GetChildCount() != 0)
                    {
                        assetID = imageData.GetChild(0).GetAssetId();
                    }
                    ClientCommond.GetVideoURL(assetID, value.GetPoid());
                    CameraController.Ins.PlayVideo();
                    FrameMgr.ActiveFrame(nameof(ImageFullScreenFrame), true, imageData);
                }
                else
                {
                    FrameMgr.GetFrame(nameof(DetailVideoFrame)).Active(value, 0, closeVideoWhenClose, viewRecommond, viewAuthology);
                }

            }, null, BasePlayTmp.OpenType.Common);
            recommonds[i].transform.localPosition = new Vector3(0, -recommondStep*i, 0);
            skipCount++;
        }
        // Each row is 300 units tall plus a 60 margin: 4 keys give 60 + 3 * 300 = 960.
        SetRecommondHeight(60 + (currentDatas.keys.Count - 1) * recommondStep);
    }
}
