using System.Collections.Generic;
using LitJson;

public class TagProxy
{
    public static List<string> Tags = new List<string>();

    /// <summary>
    /// Appends without removing duplicates, so repeated calls add up. Null is ignored.
    /// </summary>
    public static void AddOrUpdateTags(JsonData jsonData)
    {
        if (jsonData == null)
            return;

        for (int i = 0; i < jsonData.Count; i++)
        {
            Tags.Add(jsonData.GetValue(i).ToString());
        }
    }
}
