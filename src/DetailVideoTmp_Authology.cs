/*
 * Holds one episode entry's widgets; SetTexture shows the default texture with the play icon
 * hidden, then applies the loaded image and shows the icon only if its url is still the latest
 * requested.
 */
using UnityEngine;
using UnityEngine.UI;

public class DetailVideoTmp_Authology : MonoBehaviour
{
    // 鼠标选中后的处理
    public UIEventListener btnSelect;

    public RawImage image;
    
    // 时长
    public Text time;

    // 名称
    public Text videoName;

    // 简介
    public Text desc;

    // 付费
    public GameObject pay;
    public RawImage playIcon;

    string poUrl = "";
    public void SetTexture(string _url)
    {
        this.image.texture = AppConst.Ins.defaultTex;

        this.poUrl = _url;

        playIcon.enabled = false;
        LoadImage.Ins.ImageLoad(_url, (url, tex) =>
        {
            if (url != this.poUrl) return;
            this.image.texture = tex;
            playIcon.enabled = true;
        });
    }
}
