/*
 * Parses one bookmark record. Its own id and collection time come from the top level, and the
 * asset fields come from the nested MovieInfo object. The base parse is skipped, so videoType
 * keeps its default and GetPlayCount falls back to a random value.
 */
using System;
using UnityEngine;
using LitJson;
/*多个相同，不同属性的数据*/
public class BookMarkData : BaseData
{
    //收藏id在删除时需要用到
    private string id;
    private string collectionTime;
    public string GetId()
    {
        return id;
    }
    public string GetCollectionTime()
    {
        return collectionTime;
    }

    public BookMarkData(string NodeId, JsonData jsonData) : base(NodeId, jsonData) { }

    protected override void SetValue()
    {
        id = Data.GetValue("id").ToString();
        collectionTime = Data.GetValue("collectionTime").ToString();
        JsonData MovieInfo= Data.GetValue("MovieInfo");
        assetId = MovieInfo.GetValue("assetId").ToString();
        poster = (MovieInfo.GetValue("posterUrl") ?? (JsonData)"").ToString();
        poster = poster.Split(';')[0];
        name =MovieInfo.GetValue("titleBrief").ToString();
        poId = MovieInfo.GetValue("poId").ToString();
        isVr= MovieInfo.GetValue("isVr").ToString();
        GetInfo();
    }

    /// <summary>
    /// Returns the cached entry from the "MoviewInfo" proxy, or null after requesting it from the
    /// server. SetValue calls this only to start that request.
    /// </summary>
    public BaseData GetInfo()
    {
        BaseProxy Proxy = DataMgr.GetProxy("MoviewInfo");
        if(Proxy.vidoDatas.ContainsKey(assetId))
        {
            return Proxy.vidoDatas[this.assetId];

        }
        else
        {
            //获取信息
            ClientCommond.Get_movieInfo(assetId, DataMgr.userInfo.UserCode);

        }
        return null;
    }


}
