/*
 * Builds a panoramic image entry. When packageType is "1", it is a single image with its own
 * full-size URL. Otherwise ListOfMovie is parsed into ChildImageData children, each with a
 * full-size URL and a name from summaryShort. For such a set, assetId becomes the first child's id
 * and outAssetId keeps the set's own id.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class ImageData : BaseData
{
    private string image_packageType;
    private string outAssetId;

    public string GetFullImageUrl()
    {
        return fullImageUrl;
    }
    private string fullImageUrl;
    private List<ChildImageData> childs;//全景图下有几个    image_packageType:2   

    //当 packageType=1 childs=null 
    public BaseData GetChild(int idx)
    {
        //image_packageType=1代表没有子集合
        if(image_packageType.CompareTo("1")==0)
        {
            // A single image stands for its only child, so any idx returns this instance.
            return this;
        }
        // idx must be below GetChildCount, or the list indexer throws.
        return childs[idx];
    }

    public int GetChildCount()
    {
        return childs==null?0:childs.Count;
    }
    public ImageData(string NodeId,JsonData jsonData):base(NodeId,jsonData)
    {
        // Runs after the base constructor has already parsed Data through SetValue.
        image_packageType = jsonData.GetValue("packageType").ToString();

        if (image_packageType.CompareTo("1") == 0)
        {
            string[] tempList =(Data.GetValue("posterUrl") ?? (JsonData)"").ToString().Split(';');
            fullImageUrl = tempList[tempList.Length - 1];
        }
        else {
            childs = new List<ChildImageData>();
            outAssetId = assetId;
            JsonData List = Data.GetValue("ListOfMovie");
            country =(Data.GetValue("country") ?? (JsonData)"").ToString();
            for (int i = 0; i < List.Count; i++)
            {
                ChildImageData childImageData = new ChildImageData(NodeId, List.GetValue(i));
                if(i==0)
                assetId = childImageData.GetAssetId();
                childs.Add(childImageData);
            }
        }
    }

    public static implicit operator ImageData(VideoData videoData)
    {
        return new ImageData(videoData.NodeId, videoData.Data);
    }
    public class ChildImageData : BaseData
    {

        private string fullImageUrl;

        public string GetFullImageUrl()
        {
            return fullImageUrl;
        }
        public ChildImageData(string nodeId, JsonData jsonData) : base(nodeId, jsonData)
        {
            string[] tempList =(Data.GetValue("posterUrl") ?? (JsonData)"").ToString().Split(';');
            fullImageUrl = tempList[tempList.Length - 1];
        }

        //子图没有packageType这个参数 name直接赋值
        protected override void SetValue()
        {
            base.SetValue();
            name = Data.GetValue("summaryShort").ToString();

            country = (Data.GetValue("country") ?? (JsonData)"").ToString();
        }
    }
}
