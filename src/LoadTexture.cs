/*
 * Shows a web image on a RawImage through LoadImage's cache. A result is applied only if its URL
 * matches the latest SetTexture call, so results from older, slower loads are dropped.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadTexture : MonoBehaviour
{
    private RawImage tex;
    private string url;

    public void SetTexture(string url, bool loadDefaultTex = true)
    {
        if (loadDefaultTex)
        {
            this.tex.texture = AppConst.Ins.defaultTex;
        }
        this.url = url;
        LoadImage.Ins.ImageLoad(url, (_url, tex) =>
        {
            if (this.url.CompareTo(_url) == 0)
            {
                this.tex.texture = tex;
            }
        });
    }
}
