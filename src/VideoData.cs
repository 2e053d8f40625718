/*
 * Adds nothing to BaseData; its SetValue override only calls the base parse.
 */
using LitJson;
using UnityEngine;

public class VideoData : BaseData
{
    public VideoData(string nodeId, JsonData jsonData) : base(nodeId, jsonData) { }

    protected override void SetValue()
    {
        base.SetValue();
    }

}
