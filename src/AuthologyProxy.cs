/*
 * Splits a JSON list of assets into panoramic images and videos, and counts play totals for each
 * kind plus the summed runtime seconds of the videos. Videos also go into the inherited keys and
 * vidoDatas, which keep growing across calls. Images go only to imageKey and imageDatas, which
 * each call rebuilds. SetImageDataToList then hands those image collections to the
 * "CurrentPlayImageList" proxy. The static AuthologyIds list is shared by every instance and
 * emptied by Clear.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/*多个相同数据*/
public class AuthologyProxy : BaseProxy
{
    //记录当前列表页面加载出来的数据
    public static List<string> AuthologyIds = new List<string>();

    public int imageTotalTimes;

    public int videoTotalTimes;

    /// <summary>
    /// Sum of each video's runtime as converted by CommonFunc.StringGetTime; a video with no
    /// runtime adds 0.
    /// </summary>
    public int totalSeconds;  

    public List<string> imageKey = new List<string>();

    public List<string> videoKey = new List<string>();

    public Dictionary<string, BaseData> imageDatas = new Dictionary<string, BaseData>();
    /// <summary>
    /// An id already recorded is ignored, so DataMgr.AddAuthologyKey runs once per distinct id
    /// until Clear.
    /// </summary>
    public static void AddAuthologyId(string authId)
    {
        if (AuthologyIds.Contains(authId))
            return;
        AuthologyIds.Add(authId);
        DataMgr.AddAuthologyKey(authId);
    }
    public override void Clear()
    {
        base.Clear();
        AuthologyIds.Clear();
    }

    public override void AddOrUpdateDatas(string nodeId, JsonData jsonData)
    {
        if (jsonData == null)
            return;
        // Totals, imageKey, videoKey and imageDatas start afresh per call; new lists are made, as
        // CurrentPlayImageList may hold the old ones.
        imageTotalTimes = 0;
        videoTotalTimes = 0;
        totalSeconds = 0;
        imageKey = new List<string>();
        videoKey = new List<string>();
        imageDatas = new Dictionary<string, BaseData>();
        for (int i = 0; i < jsonData.Count; i++)
        {
            VideoData videoData = new VideoData(nodeId, jsonData[i]);
            if (videoData.GetVideoType() == DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE)
            {
                imageKey.Add(videoData.GetAssetId());
                imageTotalTimes += videoData.GetPlayCount();
                // The cast below goes through ImageData's implicit operator, which parses the same
                // JSON again into a new ImageData.
                string key = videoData.GetAssetId();
                // Adding the same image asset id twice in one list throws, since Dictionary.Add
                // rejects duplicates.
                imageDatas.Add(key, (ImageData)videoData);
                continue;
            }
            videoKey.Add(videoData.GetAssetId());
            videoTotalTimes += videoData.GetPlayCount();
            JsonData time = videoData.Data.GetValue("runtime");
            totalSeconds += time==null? 0:CommonFunc.StringGetTime(time.ToString());
            string _key = videoData.GetAssetId();
            if (vidoDatas.ContainsKey(_key))
            {
                vidoDatas[_key] = videoData;
            }
            else
            {
                keys.Add(_key);
                vidoDatas.Add(_key, videoData);
            }
        }
    }

    public void SetImageDataToList()
    {
        // The cast needs this proxy to be an ImageProxy. Its keys and vidoDatas become the same
        // collection objects held here, so later changes made through either side are seen by
        // both.
        ImageProxy imageProxy = (ImageProxy)DataMgr.GetProxy("CurrentPlayImageList");
        Debug.LogError(imageKey.Count);
        imageProxy.keys=new List<string>();
        imageProxy.vidoDatas = new Dictionary<string, BaseData>();
        imageProxy.keys = imageKey;
        imageProxy.vidoDatas = imageDatas;
       
    }
}
