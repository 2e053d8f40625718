/*
 * Keeps watch history keyed by assetId and replaces an entry in place when the same asset arrives
 * again. Remove drops a key from both collections. AddSingleData ignores its key and requests a
 * one-item page of play history.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/*多个相同数据*/
public class HistoryProxy : BaseProxy
{
    public override void AddOrUpdateDatas(string nodeId, JsonData jsonData)
    {
        for (int i = 0; i < jsonData.Count; i++)
        {
            HistoryData historyData = new HistoryData(nodeId, jsonData[i]);
            string key = historyData.GetAssetId();
            if (vidoDatas.ContainsKey(key))
            {
                vidoDatas[key] = historyData;
            }
            else
            {
                keys.Add(key);
                vidoDatas.Add(key, historyData);
            }
        }
    }

    public void Remove(string key)
    {
        if (vidoDatas.ContainsKey(key))
        {
            vidoDatas.Remove(key);
        }
        if (keys.Contains(key))
        {
            keys.Remove(key);
        }
    }


    public void AddSingleData(string key)
    {
        ClientCommond.Getmyplay(page_size: 1, user_code: DataMgr.userInfo.UserCode);
    }

    public override void Clear()
    {
        base.Clear();
    }
}
