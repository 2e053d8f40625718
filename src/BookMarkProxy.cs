using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Bookmarks keyed by asset id; a null jsonData throws.
/// </summary>
public class BookMarkProxy : BaseProxy
{
    public override void AddOrUpdateDatas(string nodeId, JsonData jsonData)
    {
        for (int i = 0; i < jsonData.Count; i++)
        {
            BookMarkData bookMarkData = new BookMarkData(nodeId, jsonData[i]);
            string key = bookMarkData.GetAssetId();
            if (vidoDatas.ContainsKey(key))
            {
                vidoDatas[key] = bookMarkData;
            }
            else
            {
                keys.Add(key);
                vidoDatas.Add(key, bookMarkData);
            }
        }
    }

    /// <summary>
    /// Removing a key that is not present does nothing.
    /// </summary>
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


    /// <summary>
    /// key is unused; the whole list is fetched again (its reply replaces the list), and its reply
    /// is parsed elsewhere.
    /// </summary>
    public void AddSingleData(string key)
    {
        ClientCommond.Getmybookmark(1, user_code: DataMgr.userInfo.UserCode);
    }
}
