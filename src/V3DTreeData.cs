using LitJson;
using UnityEngine;

/// <summary>
/// Plain BaseData subtype parsed only by the base SetValue.
/// </summary>
public class V3DTreeData : BaseData
{
    public V3DTreeData(string NodeId, JsonData data) : base(NodeId, data)
    {

    }
}
