/*
 * A BaseVideoTmp item with an edit/delete toggle and hidden fields for the entry's IDs and name.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyFavoritePrefabTmp : BaseVideoTmp
{
    public Toggle Edit_Delete;

    [HideInInspector]
    public int ID;
    [HideInInspector]
    public string AssetId;
    [HideInInspector]
    public string AssetName;
    [HideInInspector]
    public string PoId;
}
