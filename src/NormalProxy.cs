/*
 * Stores each element of a JSON array under its channel code, replacing any entry with the same
 * code.
 */
using LitJson;

public class NormalProxy : BaseProxy
{	
	public override void AddOrUpdateDatas(string nodeId, JsonData jsonData)
    {
        for (int i = 0; i < jsonData.Count; i++)
        {
            // Uses the nested tagAttribute object when present, otherwise the element itself.
            JsonData data = jsonData[i].GetValue("tagAttribute") ?? (jsonData[i]);
            NormalData videoData = new NormalData(nodeId,data);
            string key = videoData.GetChannelCode();
            if (vidoDatas.ContainsKey(key))
            {
                vidoDatas[key] = videoData;
            }
            else
            {
                keys.Add(key);
                vidoDatas.Add(key, videoData);
            }
        }
    }

	
}
