/*
 * Plain BaseData subtype whose fields come from the base SetValue.
 */
using LitJson;
using UnityEngine;

public class MovieInfoData:BaseData
{
    public MovieInfoData(string NodeId, JsonData jsonData) : base(NodeId, jsonData)
    {
       
    }
}
