/*
 * Parses a live channel entry: logo, caption, poId and channelCode. The base parse is skipped,
 * assetId stays null, and the type is fixed to normal live.
 */
using LitJson;
using UnityEngine;

public class NormalData :BaseData
{
    public NormalData(string NodeId, JsonData data):base(NodeId,data)
    {
        this.isLiveVideo = true;
    }

    protected override  void SetValue()
    {

        poster =Data.GetValue("logo").ToString();
        name = Data.GetValue("caption").ToString();
        poId = Data.GetValue("poId").ToString();
        this.assetId = null;
        this.channelCode = Data.GetValue("channelCode").ToString();
        videoType = DevideScreenPlayer.VideoType.ASSET_TYPE_NORMAL_LIVE;
    }
}
