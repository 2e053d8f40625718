/*
 * Holds a sub-entry's title, thumbnail, count text and its selection listener.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class SubPrefabTmp : MonoBehaviour
{
    public Text subTitle;
    public RawImage subTex;
    public Text subNum;

    /// <summary>
    /// 预设体选中列
    /// </summary>
    public UIEventListener SubButton;
}
