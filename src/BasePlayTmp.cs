/*
 * Binds one BaseData video record to a list item's widgets: title, genre, runtime, poster, play
 * count with score, and the pay badge. The three-argument overload fills the display through the
 * two-argument SetData, then wires the play and "more" listeners, and calls onSet last. SetTexture
 * uses poUrl so a late image load cannot overwrite a newer poster.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using static DevideScreenPlayer;

public class BasePlayTmp : MonoBehaviour
{
    public Text title;

    public Text own;

    public RawImage playIcon;

    public RawImage poster;

    public Image style;

    // 类型
    public Text flag;

    // 温馨提示
    public Text message;

    // 时间
    public Text time_Total;

    // 付费
    public GameObject obj_Pay;

    // 排行
    public GameObject obj_Rank;

    // 编辑与删除
    public Toggle Edit_Delete;

    public UIEventListener btn_Play;

    public UIEventListener btn_More;

    [HideInInspector]
    public BaseData baseData;

    [HideInInspector]
    public int VideoId;

    /// <summary>
    /// idx, not data, is what onPlayClick and onSet receive; onSet runs only after both listeners
    /// are assigned.
    /// </summary>
    public void SetData(BaseData data, int idx, Action<int> onPlayClick, Action<int> onSet=null, OpenType type = OpenType.Common)
    {
        this.SetData(data, type);

        this.btn_Play.onClick = (eventData) =>
        {
            onPlayClick?.Invoke(idx);
        };

        // 显示视频更多操作
        if (type == OpenType.Common)
        {
            // A bookmarked asset opens the menu with false plus its bookmark ID, which is also
            // stored in VideoId; others pass true and no ID.
            this.btn_More.onClick = (eventData) =>
            { 
                var s = data.GetAssetId();
                if (((BookMarkProxy)DataMgr.GetProxy("BookMark")).keys.Contains(s))
                {
                    var bookMark = DataMgr.GetDatas("BookMark")[s];
                    VideoId = ClientCommond.GetMyBookMarkID(s, bookMark.Data);
                    UI_Root.Ins.MoreBtnsActive(true, data, this.btn_More.transform.position, false, VideoId);
                }
                else
                {
                    UI_Root.Ins.MoreBtnsActive(true, data, this.btn_More.transform.position, true);
                }
            };
        }
        else
        {
            // Item types other than Common hide the "more" button instead of wiring it.
            this.btn_More.gameObject.SetActive(false);
        }

        onSet?.Invoke(idx);
    }

    string poUrl = "";
    public void SetData(BaseData data, OpenType type = OpenType.Common)
    {
        baseData = data;

        this.title.text = data.GetName();

        // A missing genre leaves the label empty.
        this.flag.text = ExpandFunc.GetValue(data.Data, "genre")!=null? ExpandFunc.GetValue(data.Data, "genre").ToString():"";

        // VR images hide the whole runtime row; other types show it, with a missing runtime passed
        // to SortTime as "0".
        if (data.GetVideoType()!= VideoType.ASSET_TYPE_VR_IMAGE)
        {
            this.time_Total.transform.parent.gameObject.SetActive(true);

            this.time_Total.text = CommonFunc.SortTime((ExpandFunc.GetValue(data.Data, "runtime") == null ? "0" : ExpandFunc.GetValue(data.Data, "runtime").ToString()));
        }
        else
        {
            this.time_Total.transform.parent.gameObject.SetActive(false);
        }

        SetTexture(data.GetPoster());

	    this.message.text = String.Format("{0}次播放 • {1}分", CommonFunc.GetPlayCount(data.GetPlayCount()), data.GetScore());

        obj_Pay.SetActive(data.IsPay());
    }

    /// <summary>
    /// The default texture shows and the play icon stays hidden until the load for the latest url
    /// returns; e.g. requesting A then B, a late callback for A fails url == poUrl and is dropped.
    /// </summary>
    public void SetTexture(string _url)
    {
        this.poster.texture = AppConst.Ins.defaultTex;

        this.poUrl = _url;

        this.playIcon.enabled = false;
        LoadImage.Ins.ImageLoad(_url, (url, tex) =>
        {
            if (url != this.poUrl) return;
            this.poster.texture = tex;

            this.playIcon.enabled = true;
        });
    }

    /// <summary>
    /// Only Common shows the "more" button; every other value hides it.
    /// </summary>
    public enum OpenType
    {
        Common,                 // 搜索列表,我的主页，视频列表
        History,                // 历史记录
        Favorite,               // 我喜欢的视频
        NormalVdieo             // 普通视频
    }
}
