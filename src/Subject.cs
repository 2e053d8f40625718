/*
 * Lists the entries of one DataMgr key as playable items in a scroll view, rebuilt each time the
 * frame is loaded. The key comes from the frame's data on load and is remembered in currentSub.
 * Items are pooled across loads in GoPool, with their components in SubVideosTmp at the same
 * indexes. Clicking an item records the key and its play index in DataMgr, then opens either the
 * full-screen image frame or the detail video frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Subject : BaseFrame
{
    List<BasePlayTmp> SubVideosTmp = new List<BasePlayTmp>();
    public Button btn_Back;

    public ZScrollView zScroll;
    List<GameObject> GoPool = new List<GameObject>();
    string currentSub = "";

    void Start()
    {
        BaseStart();
        SetButton();
    }

    void SetButton()
    {
        btn_Back.onClick.AddListener(() =>
        {
            FrameMgr.DeactiveFrame();
        });
    }

    void SubjectVideo()
    {
        if(GoPool.Count > 0)
        {
            GoPool.ForEach((GameObject go) => { go.SetActive(false); });
        }

        // When no data is passed, the previous key is reused, so returning to the frame shows the
        // same list.
        currentSub = data.Length == 0 ? currentSub : data[0].ToString();
        var count = DataMgr.GetDatas(currentSub).Keys.Count;

        int len = 0;
        for (int i = 0; i < count; i++)
        {
            BaseData _data;
            var key = DataMgr.GetProxy(currentSub).keys[i];
            var nodes = DataMgr.GetDatas(currentSub);
            if (nodes.ContainsKey(key))
            {
                _data = nodes[key];

                // The pool only grows. Items beyond the current count stay hidden and are reused
                // next time. Items are taken by len, the shown count, so a skipped key leaves no gap.
                if (len >= GoPool.Count)
                {
                    var _go = GameObject.Instantiate(UI_Root.Ins.videoObj, zScroll.transform, false);
                    SubVideosTmp.Add(_go.GetComponent<BasePlayTmp>());

                    SubVideosTmp[len].btn_Play.GetComponent<ZDragItem>().scroll = zScroll;
                    GoPool.Add(_go);
                }

                GoPool[len].SetActive(true);

                // i, the key's position, becomes the play index, while len picks the pooled item.
                SubVideosTmp[len].SetData(_data, i, (int playIdx) =>
                {
                    DataMgr.CurrentPlayNodeIdx = currentSub;
                    DataMgr.CurrentPlayIdx = playIdx;

                    if (_data.GetVideoType() == DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE)
                    {
                        var _image = (ImageData)_data;
                        DevideScreenPlayer.Ins.CurrentVideoType = _data.GetVideoType();
                        DataMgr.SetSingleImageDataToList(_image);
                        string assetId = _data.GetAssetId();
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
                },null, BasePlayTmp.OpenType.Common);
                len++;
            }
        }
        // The margin here is 160: with CurrentHeight 1920 and bars of 120 and 150 the area is
        // 1490, and 6 shown items give a content length of 1800.
        var browseAreaHeight = AdjustScreen.CurrentHeight - (AdjustScreen.BottomHeight + AdjustScreen.TopHeight + 160);
        zScroll.Init(0, -browseAreaHeight, 0, -20, 300 * len);
    }

    public override void Loaded()
    {
        TitleFrame.Ins.BottomView(false);
        SubjectVideo();
    }
}
