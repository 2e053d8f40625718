/*
 * Caches movie details by asset id in the proxy registered as "MoviewInfo". GetInfo requests
 * missing details from the server and returns null; OnlyGetInfo never requests.
 * AddOrUpdateSingleData stores details and sends MovieInfoUpdate, which the scanning frame waits
 * for.
 */
using LitJson;

public class MovieInfoProxy : BaseProxy
{
    /// <summary>
    /// 投屏扫码 详情请求
    /// </summary>
    public void AddOrUpdateSingleData(string nodeId, JsonData jsondata)
    {
        MovieInfoData infodata = new MovieInfoData(nodeId, jsondata);
        string key = infodata.GetAssetId();
        // Replaces the details for a known asset; a new asset id is added to keys once, so keys
        // holds no duplicates.
        if (vidoDatas.ContainsKey(key))
        {
            vidoDatas[key] = infodata;
        }
        else
        {
            keys.Add(key);
            vidoDatas.Add(key, infodata);
        }

        Notifications.SendNotification("MovieInfoUpdate", key);
    }

    public static BaseData GetInfo(string assetId)
    {
        if (!DataMgr.GetProxy("MoviewInfo").vidoDatas.ContainsKey(assetId))
        {
            ClientCommond.Get_movieInfo(assetId, DataMgr.userInfo.UserCode);
            return null;
        }
        else
        {
            return DataMgr.GetProxy("MoviewInfo").vidoDatas[assetId];
        }
    }

    public static BaseData OnlyGetInfo(string assetId)
    {
        if (!DataMgr.GetProxy("MoviewInfo").vidoDatas.ContainsKey(assetId))
        {
            return null;
        }
        else
        {
            return DataMgr.GetProxy("MoviewInfo").vidoDatas[assetId];
        }
    }


}
