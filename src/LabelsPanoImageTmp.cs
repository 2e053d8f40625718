using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// Panorama image item: scene count, label, title and location.
/// </summary>
public class LabelsPanoImageTmp : MonoBehaviour
{
    public UIEventListener btnSelect;

    // 缩略图
    public RawImage panoImage;

    // 绿框 场景数
    public Text sceneNums;

    // 全景 窗口等
    public Text label;

    // 名称
    // 名称(箱类型)
    public Text title;

    // 地理位置
    public Text location;
}
