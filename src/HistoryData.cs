/*
 * Parses one watch-history record from its top level: resume point, modify time and asset fields,
 * with the name read from assetName. The base parse is skipped, so playCount stays -1 and
 * videoType keeps its default.
 */
using System;
using LitJson;
using UnityEngine;
/*多个相同，不同属性的数据*/
public class HistoryData : BaseData
{
    private int resumePoint;
    private string modifyTime;

    public int GetResumePoint()
    {
        return  resumePoint;
    }
    public string ModifyTime()
    {
        return modifyTime;
    }
    public BaseData GetInfo()
    {
        BaseProxy Proxy = DataMgr.GetProxy("MoviewInfo");
        if (Proxy.vidoDatas.ContainsKey(assetId))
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
    public HistoryData(string NodeId, JsonData jsonData) : base(NodeId, jsonData) { }

    protected override void SetValue()
    {

        // resumePoint must be an integer string, or int.Parse throws.
        resumePoint =int.Parse(Data.GetValue("resumePoint").ToString());
        modifyTime=Data.GetValue("modifyTime").ToString();
       assetId = Data.GetValue("assetId").ToString();
        poster = (Data.GetValue("posterUrl") ?? (JsonData)"").ToString();
        poster = poster.Split(';')[0];
        name = Data.GetValue("assetName").ToString();
        poId = Data.GetValue("poId").ToString();
        // Called only to fetch movie info into the "MoviewInfo" proxy; the return value is
        // dropped.
        GetInfo();
    }
}
