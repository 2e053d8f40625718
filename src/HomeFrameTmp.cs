/*
 * Holds the widgets of one home-page entry. SetTexture shows the default texture at once and
 * replaces it when the image arrives, keeping the poster without touching the icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomeFrameTmp : MonoBehaviour
{
    public Text state;
    public Text flag;
    public RectTransform flagBg;
    public Text time;

    /// <summary>
    /// The latest requested url; a callback carrying any other url is ignored.
    /// </summary>
    [HideInInspector]
    public string texUrl;
    public RawImage tex;
    public RawImage icon;
    public UIEventListener btnTex;

    public Text companyState;
    public UIEventListener Dot;

    public GameObject More;

    public GameObject Pay;

    /// <summary>
    /// 当前预设体，展示的视频信息详情
    /// </summary>
    public UIEventListener LabelButton;

    public void SetTexture(string _url)
    {
        this.tex.texture = AppConst.Ins.defaultTex;

        this.texUrl = _url;

        LoadImage.Ins.ImageLoad(_url, (url, tex) =>
        {
            if (url != texUrl) return;
            this.tex.texture = tex;
        });
    }
}
