/*
 * Reads the NodeInfo sections into other proxies. In the section titled "推荐专题", each entry id
 * becomes a node, registered once in the static nodes and headTitleInfo, and its entry list goes
 * to that id's proxy on every call. In the section titled "排行榜", the entry titled "收藏榜" fills the
 * "LoveRank" proxy. Other sections are skipped. The statics are shared by all instances and
 * emptied by Clear.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/*A 块数据一块  B 块数据一块*/
public class FindProxy : BaseProxy
{
    public static List<string> nodes = new List<string>();
    public static Dictionary<string, HeadTitleInfo> headTitleInfo = new Dictionary<string, HeadTitleInfo>();
    public static void AddNodes(JsonData jsonData)
    {
        if (jsonData == null)
            return;
        JsonData objs = jsonData.GetValue("NodeInfo");

        if (objs == null)
            return;
        for (int i = 0; i < objs.Count; i++)
        {
            JsonData obj = objs.GetValue(i);




            //如果是推荐
            if (obj.GetValue("title") != null&&obj.GetValue("title").ToString().CompareTo("推荐专题") == 0)
            {
                JsonData ListOfEntrys = obj.GetValue("ListOfEntry");
                for (int k = 0; k < ListOfEntrys.Count; k++)
                {
                    JsonData ListOfEntry = ListOfEntrys.GetValue(k);
                    string nodeId = ListOfEntry.GetValue("id").ToString();
                    // This check keeps headTitleInfo.Add from seeing an id twice, which would
                    // throw. Nodes already known still get their data refreshed below.
                    if (!nodes.Contains(nodeId))
                    {
                        HeadTitleInfo hfi = new HeadTitleInfo(ListOfEntry);
                        hfi.DeleteData();
                        nodes.Add(nodeId);
                        headTitleInfo.Add(nodeId, hfi);
                    }
                    DataMgr.GetProxy(nodeId).AddOrUpdateDatas(nodeId, ListOfEntry.GetValue("ListOfEntry"));
                }
            }
            else
            {
                //查看排行榜
                if (obj.GetValue("title") != null && obj.GetValue("title").ToString().CompareTo("排行榜") == 0)
                {
                    JsonData ListOfEntrys = obj.GetValue("ListOfEntry");
                    if(ListOfEntrys!=null)
                    {
                   
                    for(int j=0;j<ListOfEntrys.Count;j++)
                        {
                            JsonData ListOfEntry = ListOfEntrys.GetValue(j);
                            if (ListOfEntry.GetValue("title") != null && ListOfEntry.GetValue("title").ToString().CompareTo("收藏榜") == 0)
                            {
                                DataMgr.GetProxy("LoveRank").AddOrUpdateDatas("LoveRank", ListOfEntry.GetValue("ListOfEntry"));
                            }
                        }
                    }
                }

            }
        }
    }

    public override void Clear()
    {
        base.Clear();
        nodes.Clear();
        headTitleInfo.Clear();
    }
}
