/*
 * Reads the node tree reply. In "NodeInfo", the entry titled "3D大片" lists child nodes: each is
 * registered once in the static lists, and its own "ListOfEntry" goes to the proxy named by its
 * id. The entry titled "直播" goes to the "NormalVideo_New" proxy. V3DTreeDataUpdate is sent after
 * the loop, even when no entry matched.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class V3DTreeProxy : BaseProxy
{

    public static List<string> nodes = new List<string>();
    public static Dictionary<string, HeadTitleInfo> headTitleInfo = new Dictionary<string, HeadTitleInfo>();

    public static void AddNodes(JsonData jsonData)
    {
        if (jsonData == null)
            return;

        // A reply without NodeInfo returns early, so no update notification is sent.
        JsonData headTitles = jsonData.GetValue("NodeInfo");
        if (headTitles == null)
            return;
        for (int i = 0; i < headTitles.Count; i++)
        {
            if (headTitles.GetValue(i).GetValue("title") != null && headTitles.GetValue(i).GetValue("title").ToString().CompareTo("3D大片") == 0)//根据请求的数据分析出需要的节目
            {
                JsonData headTitleData = headTitles.GetValue(i).GetValue("ListOfEntry");

                for (int j = 0; j < headTitleData.Count; j++)
                {
                    JsonData titledata = headTitleData.GetValue(j);
                    string nodeId = titledata.GetValue("id").ToString();
                    
                    // A node is registered only once, but later replies still refresh the data in
                    // its proxy.
                    if (!nodes.Contains(nodeId))
                    {
                        HeadTitleInfo info = new HeadTitleInfo(titledata);
                        info.DeleteData();
                        nodes.Add(nodeId);
                        headTitleInfo.Add(nodeId, info);
                    }
                    DataMgr.GetProxy(nodeId).AddOrUpdateDatas(nodeId, titledata.GetValue("ListOfEntry"));


                }

            }
            else if (headTitles.GetValue(i).GetValue("title") != null && headTitles.GetValue(i).GetValue("title").ToString().CompareTo("直播") == 0)//根据请求的数据分析出需要的节目
            {

                DataMgr.GetProxy("NormalVideo_New").AddOrUpdateDatas("NormalVideo_New", headTitles.GetValue(i).GetValue("ListOfEntry"));


            }



        }

        Notifications.SendNotification("V3DTreeDataUpdate");
    }

    public override void Clear()
    {
        base.Clear();
        // Base data and the static node lists are cleared together, so the next reply registers
        // every node again.
        nodes.Clear();
        headTitleInfo.Clear();
    }
}
