/*
 * Fills an IMAX list item from BaseData: name, short summary, runtime formatted by SortTime, and
 * the pay badge. The poster is loaded straight into tex through the ImageLoad overload that takes
 * the RawImage.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class IMAXTmp : MonoBehaviour
{
    public UIEventListener btn;
    public RawImage tex;

    // 类型
    public Text time;
    public RectTransform timeBg;

    // 付费
    public GameObject pay;

    /// <summary>
    /// 名称
    /// </summary>
    public Text videoName;
    /// <summary>
    /// 描述
    /// </summary>
    public Text desc;

    public ZDragItem[] zDragItems;

    public void SetData(BaseData data)
    {
        this.videoName.text = data.GetName();
        this.desc.text = ExpandFunc.GetValue(data.Data, "summaryShort").ToString();
        this.time.text = CommonFunc.SortTime(ExpandFunc.GetValue(data.Data, "runtime").ToString());
 
        pay.SetActive(data.IsPay());
        // The loader receives the target RawImage itself, unlike the url-callback form used
        // elsewhere.
        LoadImage.Ins.ImageLoad(tex, data.GetPoster(), true);
    }
}
