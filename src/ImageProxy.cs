/*
 * Stores every element as ImageData keyed by assetId and replaces existing entries in place.
 */
using System;
using UnityEngine;
using LitJson;


public class ImageProxy : BaseProxy
{
    public override void AddOrUpdateDatas(string nodeId, JsonData jsonData)
    {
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
    /// This hides rather than overrides the base method, so calls through a BaseProxy reference, as
    /// in BaseData.SetValue, still run the base version.
    /// </summary>
    public void AddOrUpdateSingleData(string nodeId, JsonData jsonData)
    {
        ImageData imageData = new ImageData(nodeId, jsonData);
        string key = imageData.GetAssetId();
        if (vidoDatas.ContainsKey(key))
        {
            vidoDatas[key] = imageData;
        }
        else
        {
            keys.Add(key);
            vidoDatas.Add(key, imageData);
        }

    }
}
