/*
 * Plain BaseData subtype that only the base SetValue parses.
 */
using LitJson;
using UnityEngine;

public class AuthologyData: BaseData
{
    public AuthologyData(string NodeId, JsonData data) : base(NodeId, data)
    {

    }
}
