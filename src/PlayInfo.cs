/*
 * Collects what playback needs for the current item. The rates constructor fills the supported and
 * movie rate lists and leaves totalInfo false. AddInfo then adds the token, free flag, limit time
 * and URL, copies the current index and data from DataMgr, and sets totalInfo true.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class PlayInfo
{
    public string nodeId;
    public int Idx;
    public BaseData data;
    public DevideScreenPlayer.VideoType videoType;
    
    /* vr */
    public string token;
    public string token2;
    /* normal */
    public string url;//mp4 
    /* vr and normal */
    public bool free;
    public List<string> supportRates;
    /*CSMS DATA*/
    public List<string> moiveRates;
    // 观看限制时长
    public int limitTime;
    public bool totalInfo=false;
    //某些视频起始点跳转时间
    public float jumpTime;
    private string _currentRate;
    /// <summary>
    /// Every set, even with an unchanged value, sends the "CurrentRateUpdate" notification.
    /// </summary>
    public string currentRate
    {
        get { return _currentRate; }
        set {
            _currentRate = value;
            Debug.Log(DataMgr.playInfo.currentRate);
            Notifications.SendNotification("CurrentRateUpdate");
            
        }
    }
    /// <summary>
    /// DataMgr.GetDatas must return an item, since its NodeId and video type are read. Returns this
    /// for chaining.
    /// </summary>
    public PlayInfo AddInfo(string token,bool free,int limitTime,string url)
    {
        this.totalInfo = true;
        this.token = token;
        this.free = free;
        this.limitTime = limitTime;
        this.url = url;
        this.Idx = DataMgr.CurrentPlayIdx;
        this.data = DataMgr.GetDatas();
        this.nodeId = this.data.NodeId;
        this.videoType = this.data.GetVideoType();
        return this;
    }
    public PlayInfo()
    { 

    }
    /// <summary>
    /// Both arrays must be non-null; each element is stored in its string form.
    /// </summary>
    public PlayInfo(JsonData supportRatesJson,JsonData moiveRatesJson)
    {
        totalInfo = false;
        supportRates = new List<string>();

        for (int i = 0; i < supportRatesJson.Count; i++)
        {
            supportRates.Add(supportRatesJson.GetValue(i).ToString());
        }
        moiveRates = new List<string>();

        for (int i = 0; i < moiveRatesJson.Count; i++)
        {
            moiveRates.Add(moiveRatesJson.GetValue(i).ToString());
        }
        if(supportRates.Count!=0)
        Debug.LogError(supportRates[0]);
    }
}
