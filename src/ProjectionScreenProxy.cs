/*
 * Holds at most one movie detail: the one whose asset id equals currentAssetId. A matching update
 * replaces everything, and any other update is dropped.
 */
using LitJson;

public class ProjectionScreenProxy : BaseProxy
{
    /// <summary>
    /// 更新单个详情
    /// </summary>
    public void AddOrUpdateSingleData(string nodeId, JsonData jsondata)
    {
        BaseData infodata = new MovieInfoData(nodeId, jsondata);
        string key = infodata.GetAssetId();
        if (key.CompareTo(currentAssetId)==0)
        {
            keys.Clear();
            vidoDatas.Clear();
            keys.Add(key);
            vidoDatas.Add(key, infodata);
        }
    }

    /// <summary>
    /// Set by the scanning frame before details arrive; Clear resets it to empty.
    /// </summary>
    public static string currentAssetId = "";

    public override void Clear()
    {
        base.Clear();
        currentAssetId = "";
    }

}
