/*
 * Parses one asset's JSON into fields that getters expose. The constructor stores NodeId and Data,
 * then calls the virtual SetValue, which subclasses replace to read other layouts. Optional fields
 * get defaults, while titleBrief, poId, assetId, isVr and packageType are read with no fallback.
 * For a series that is not a panoramic image, SetValue also builds each episode through the proxy
 * for NodeId, so construction already writes into DataMgr's proxies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/*多个相同数据*/
public class BaseData
{
    public string NodeId;//块ID
    public JsonData Data;//获取数据

    public Dictionary<int, string> idx_key = new Dictionary<int, string>();

    protected string name;

    protected string poster="";

    protected string assetId;

    protected string poId;

    protected string channelCode;

    protected string parentId;

    protected string isVr;

    protected string payType;

    protected bool ispay;

    protected string runtime;

    //假的  浏览次数会覆盖掉
    protected int playCount=-1;

    //假的 评分会覆盖掉
    protected string score="6";

    protected string packageType;

    //如果是电视剧类型 才有视频，用于展示
    protected List<BaseData> child;

    protected  BaseData parentVdieo;

    //直播
    protected bool isLiveVideo=false;

    protected string country;

    public DevideScreenPlayer.VideoType videoType;

    public BaseData() { }
    /// <summary>
    /// SetValue runs inside this constructor, before any derived constructor body, so overrides
    /// must not rely on fields those bodies set.
    /// </summary>
    public BaseData(string nodeId,JsonData data)
    {
        NodeId = nodeId;
        Data = data;
        SetValue();
    }

    public string GetPoster()
    {
        return poster;
    }

    public string GetName()
    {
        return name;
    }

    public string GetAssetId()
    {
        return assetId;
    }

    public string GetPoid()
    {
        return poId;
    }

    public string GetChannelCode()
    {
        return channelCode;
    }

    public string GetParentId()
    {
        return parentId;
    }

    public string GetPayType()
    {
        return payType;
    }

    public bool IsPay()
    {
        return ispay;
    }

    public bool IsLiveVideo()
    {
        return isLiveVideo;
    }

    /// <summary>
    /// Overrides that never set playCount leave it at -1. The first call then picks a random value
    /// from 3000 to 9999 and keeps it, so later calls return the same number.
    /// </summary>
    public int GetPlayCount()
    {
        if (playCount == -1)
            playCount = UnityEngine.Random.Range(3000, 10000);
        return playCount;
    }

    public string GetScore()
    {
        return score;
    }

    public string GetPackageType()
    {
        return packageType;
    }

    public string GetRuntime()
    {
        return runtime;
    }

    public BaseData GetParent()
    {
        return parentVdieo;
    }

    public string Country()
    {
        return country;
    }

    public List<BaseData> GetChilds()
    {
        return child;
    }

    public DevideScreenPlayer.VideoType GetVideoType()
    {
        return videoType;
    }

    protected virtual void SetValue()
    {
        poster = (Data.GetValue("posterUrl") ?? (JsonData)"").ToString();
        // Keeps the first ';'-separated URL: "a.jpg;b.jpg" gives "a.jpg". GetFullImage takes the
        // last one instead.
        poster = poster.Split(';')[0];
        name = Data.GetValue("titleBrief").ToString();
        poId = Data.GetValue("poId").ToString();//asset order
        assetId = Data.GetValue("assetId").ToString();
        parentId= (Data.GetValue("parentId") ?? (JsonData)"").ToString();
        isVr = Data.GetValue("isVr").ToString();
        payType = (Data.GetValue("poType") ?? (JsonData)"2").ToString();
        // A missing poType defaults to "2", which counts as not paid; any other value makes IsPay
        // true.
        ispay = (payType.CompareTo("2") != 0) ? true : false;
        // isVr must be an integer string, and its value is cast straight to the VideoType enum.
        videoType = (DevideScreenPlayer.VideoType)int.Parse(isVr);
        packageType = Data.GetValue("packageType").ToString();//1 movie 2 dsj;
        runtime =(Data.GetValue("runtime") ?? (JsonData)"00:00").ToString();
        playCount =int.Parse((Data.GetValue("playCount") ?? (JsonData)"10").ToString());
        float score1 =float.Parse((Data.GetValue("score") ?? (JsonData)"7").ToString());
        // Scores are floored at 6 and formatted with one decimal: "5.2" gives "6.0", "8" gives
        // "8.0", and a missing score gives "7.0".
        score = (score1 > 6 ? score1 : 6).ToString("f1"); 
        
        //如果不是全景图片类型  并且是电视剧
        if (videoType != DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE&& packageType.CompareTo("2")==0)
        {
            child = new List<BaseData>();
            JsonData list = Data.GetValue("ListOfMovie");
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    JsonData obj = list.GetValue(i);
                    // Each episode is parsed and possibly stored by this node's proxy, then linked
                    // back to this series as its parent.
                    BaseData bd=DataMgr.GetProxy(NodeId).AddOrUpdateSingleData(NodeId, obj);
                    bd.SetParent(this);
                    child.Add(bd);

                }
            }
        }

        channelCode = null;
    }

    public void SetParent(BaseData parent)
    {
        parentVdieo = parent;
    }
    public string GetFullImage()
    {
        if(this.Data.GetValue("packageType").ToString().CompareTo("2") == 0)
        {
            string[] TempList=Data.GetValue("ListOfMovie").GetValue(0).GetValue("posterUrl").ToString().Split(';');
            return TempList[TempList.Length-1];
        }
        // Takes the last ';'-separated segment, so a single URL comes back unchanged and a missing
        // posterUrl gives an empty string.
        string[] tempList = (Data.GetValue("posterUrl") ?? (JsonData)"").ToString().Split(';');
        return tempList[tempList.Length - 1];
    }
}
