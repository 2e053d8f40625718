/*
 * Holds a tag's button, its label text and a rank marker object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class LabelsTmp : MonoBehaviour
{
    /// <summary>
    /// 当前预设体，展示的视频信息详情
    /// </summary>
    public UIEventListener Btn_Label;

    public Text Tag_Label;

    public GameObject Tag_Rank;
}
