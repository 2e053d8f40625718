/*
 * Holds one block of assets. keys keeps first-insertion order, and vidoDatas maps each assetId to
 * its parsed entry; recommendations use a separate pair. Re-adding an id replaces the entry but
 * keeps its place in keys. AddOrUpdateDatas accepts either one JSON object or an array.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/*A 块数据一块  B 块数据一块*/
public class BaseProxy
{
    public List<string> keys = new List<string>();

    public Dictionary<string, BaseData> vidoDatas = new Dictionary<string, BaseData>();

    public List<string> recommendKeys = new List<string>();

    public Dictionary<string, BaseData> recommendDatas = new Dictionary<string, BaseData>();


    public virtual void AddOrUpdateDatas(string nodeId, JsonData jsonData)
    {
        if (jsonData == null)
            return;

        if (jsonData.GetJsonType() == JsonType.Object)
        {
            AddOrUpdateSingleData(nodeId, jsonData);
            return;
        }

        for (int i = 0; i < jsonData.Count; i++)
        {
            AddOrUpdateSingleData(nodeId, jsonData[i]);
        }
    }

    /// <summary>
    /// Panoramic images are stored as ImageData and movies (packageType "1") as VideoData; other
    /// entries, such as a series, are parsed but not stored. The VideoData is returned in every
    /// case, even when an ImageData was stored.
    /// </summary>
    public virtual BaseData  AddOrUpdateSingleData(string nodeId, JsonData jsonData)
    {
        VideoData videoData = new VideoData(nodeId, jsonData);
        string key = videoData.GetAssetId();
        if(videoData.GetVideoType()==DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE)
        {
            ImageData imageData = new ImageData(nodeId, jsonData);
            if (vidoDatas.ContainsKey(key))
            {
                vidoDatas[key] = imageData;
            }
            else
            {
                keys.Add(key);
                vidoDatas.Add(key,imageData);
            }
        }
        else if(videoData.GetPackageType().CompareTo("1")==0)
        {
            if (vidoDatas.ContainsKey(key))
            {
                vidoDatas[key] = videoData;
            }
            else
            {
                keys.Add(key);
                vidoDatas.Add(key, videoData);
            }
        }

        return videoData;
        
    }

    /*存在问题就是原本的是key作为唯一键*/
    public void AddOrUpdateRecommendData(string nodeId, JsonData jsonData)
    {
        // Unlike AddOrUpdateSingleData, every element is stored as VideoData whatever its type.
        for (int i = 0; i < jsonData.Count; i++)
        {
            VideoData videoData = new VideoData(nodeId, jsonData[i]);
            string key = videoData.GetAssetId();
            if (recommendDatas.ContainsKey(key))
            {
                recommendDatas[key] = videoData;
            }
            else
            {
                recommendKeys.Add(key);
                recommendDatas.Add(key, videoData);
            }
        }
    }

    /// <summary>
    /// recommendKeys and recommendDatas are left as they are.
    /// </summary>
    public virtual void Clear()
    {
        keys.Clear();
        vidoDatas.Clear();
    }
}
