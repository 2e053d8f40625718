using System.Collections.Generic;
using LitJson;

public class TagProxy
{
    public static List<string> Tags = new List<string>();

    /// <summary>
    /// Each reply replaces the list, as every login asks for it again. Null is ignored.
    /// </summary>
    public static void AddOrUpdateTags(JsonData jsonData)
    {
        if (jsonData == null)
            return;

        Tags.Clear();
        for (int i = 0; i < jsonData.Count; i++)
        {
            Tags.Add(jsonData.GetValue(i).ToString());
        }
    }
}
