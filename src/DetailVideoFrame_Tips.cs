/*
 * Shows one playback tip at a time over the video detail view, turning the overlay's mask, text,
 * loading animations and buttons on or off for the given TipsType. SetTips stores the shown type
 * in CurrentTipsType. The delayed callbacks, the Ping coroutine and CloseTips all check that
 * field, so a newer tip or a close cancels their follow-up effects. Retry resumes from the time
 * captured when the network error appeared. SetViewData supplies the view flags used when retry
 * has to reopen the detail frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class DetailVideoFrame_Tips : MonoBehaviour
{
    public enum TipsType
    {
        /// <summary>
        /// None is the idle value CloseTips sets; the delayed test-play callback closes the panel
        /// only while the type is None.
        /// </summary>
        None = 0,
        /// <summary>
        /// 开始播放
        /// </summary>
        StartPlay = 1,
        /// <summary>
        /// 缓存
        /// </summary>
        Stalled = 2,

        /// <summary>
        /// 网络错误
        /// </summary>
        NetWorkError = 3,

        /// <summary>
        /// 播放器错误
        /// </summary>
        AvproError = 4,

        /// <summary>
        /// CombineTips puts the bind label on the teach button and makes it open the scanning code
        /// frame instead of the pay tutorial.
        /// </summary>
        CombineTips = 5,

        /// <summary>
        /// VIP过期提示
        /// </summary>
        VIPTimeOut = 10,

        /// <summary>
        /// 开通教程提示
        /// </summary>
        TeachVIPBuy = 11,

        FullImageVIPTips = 12,

        /// <summary>
        /// 试看结束提示
        /// </summary>
        TestPlayTips = 20,
    }

    [HideInInspector]
    public TipsType CurrentTipsType;
    public GameObject parent;
    public GameObject mask;
    public Text desc;
    public GameObject lineAnimation;
    public GameObject circleAnimation;

    public GameObject testPlayEnd;
    public UIEventListener btnRetry;
    public UIEventListener btnTeach;

    public GameObject testPlayTips;

    /// <summary>
    /// Playback position in milliseconds, captured when NetWorkError is shown and used by retry to
    /// resume there.
    /// </summary>
    private float jumpTime;
    private bool closeVideoWhenClose;
    private bool viewRecommond;
    private bool viewAuthology;
    /// <summary>
    /// Attempt counter shared across Ping passes; reset when a ping finishes or after more than 20
    /// attempts.
    /// </summary>
    private int nTime;
    private bool connect;

    void Start()
    {
        btnRetry.onClick = (data) =>
        {
            // Retry only acts when the last known network status is local area network; otherwise
            // the click does nothing.
            if (AppConst.lastStatus != NetworkReachability.ReachableViaLocalAreaNetwork)
            {
                return;
            }
                

            // If the asset is the one already playing, playback resumes from the stored url at
            // jumpTime; a different asset reopens the detail frame with the flags from
            // SetViewData.
            if (DataMgr.GetDatas().GetAssetId()==DataMgr.playInfo.data.GetAssetId())
            {
                DevideScreenPlayer.Ins.PlayToTime(DataMgr.playInfo.url,jumpTime);
            }
            else//需要重新跳转到detail
            {
                FrameMgr.GetFrame("DetailVideoFrame").Active(DataMgr.GetDatas(),0,closeVideoWhenClose,viewRecommond,viewAuthology);
            }
        };
        btnTeach.onClick = (data) =>
        {
            if (CurrentTipsType==TipsType.CombineTips)
                FrameMgr.ActiveFrame("AndroidScanningCode", true);
            else
                FrameMgr.GetFrame("TeachPayFrame").Active();
        };
    }

    /// <summary>
    /// 设置视频界面的默认显示模块
    /// </summary>
    public void SetViewData(bool _closeVideoWhenClose,bool _viewRecommond,bool _viewAuthology)
    {
        closeVideoWhenClose = _closeVideoWhenClose;
        viewRecommond = _viewRecommond;
        viewAuthology = _viewAuthology;
    }

    public void SetTips(TipsType type)
    {
        // An AvproError never replaces a NetWorkError already shown, so the network message stays.
        if (type == TipsType.AvproError && CurrentTipsType == TipsType.NetWorkError)
        {
            return;
        }
        if (type == TipsType.NetWorkError)
        {
            jumpTime = DevideScreenPlayer.Ins.player.Control.GetCurrentTimeMs();
        }
        parent.SetActive(true);
        // Stalled and test-play tips leave the video uncovered; every other tip shows the mask.
        mask.SetActive(type!=TipsType.Stalled && type!=TipsType.TestPlayTips);
        desc.gameObject.SetActive(type != TipsType.TestPlayTips);
        circleAnimation.SetActive(false);
        testPlayTips.SetActive(type == TipsType.TestPlayTips);

        lineAnimation.SetActive(type == TipsType.Stalled);
        btnTeach.gameObject.SetActive(type == TipsType.TeachVIPBuy || type == TipsType.FullImageVIPTips||type==TipsType.CombineTips);
        btnTeach.transform.GetComponentInChildren<Text>().text = type==TipsType.CombineTips?"立马绑定":"开通教程";
        btnRetry.gameObject.SetActive(type == TipsType.AvproError || type == TipsType.NetWorkError);
        testPlayEnd.SetActive(type == TipsType.FullImageVIPTips);
        // Returns before CurrentTipsType is set, so the test-play hint overlays whatever tip is
        // current; after 2 s it hides itself and closes the panel only if no tip has taken over.
        if (type == TipsType.TestPlayTips)//试看2s后自动消失
        {
            testPlayTips.SetActive(true);
            AppConst.Delay(() =>
            {
                testPlayTips.SetActive(false);
                if (CurrentTipsType == TipsType.None)
                {
                    CloseTips();
                }
            },2f);
            return;
        }
        CurrentTipsType = type;
        if (type == TipsType.NetWorkError)
        {
            desc.text = "网络连接异常,请联系客服";
            return;
        }
        else if (type == TipsType.Stalled)
        {
            desc.text = "正在加载中，请稍后...";
            // If the player is still stalled after 5 s and the content is not a VR image, the tip
            // escalates to NetWorkError; any newer tip in between changes CurrentTipsType and
            // cancels this.
            AppConst.Delay(() =>
            {
                if (CurrentTipsType == TipsType.Stalled && DevideScreenPlayer.Ins.CurrentVideoType!=DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE)
                {
                    SetTips(TipsType.NetWorkError);
                }
            },5f);
            return;
        }
        else if (type == TipsType.AvproError)
        {
            // Ping starts only while this object is active, because a coroutine cannot run on an
            // inactive object; the text for this tip type is written by Ping.
            if (gameObject.activeSelf)
            {
                StartCoroutine(Ping());
            }
        }
        else if (type == TipsType.TeachVIPBuy)
        {
            desc.text = "机顶盒端打开星云VR，自动完成订购，如未订购，订购后可继续观看";
        }
        else if (type == TipsType.FullImageVIPTips)
        {
            desc.text = "订购后可观看";
        }
        else if (type == TipsType.CombineTips)
        {
            desc.text = "请先绑定机顶盒";
        }
    }

    public void SetFullImageTip(TipsType type= TipsType.TeachVIPBuy)
    {
        // Unlike SetTips, only the type, button label and text change; which objects are active
        // stays as it was.
        CurrentTipsType = type;
        btnTeach.transform.GetComponentInChildren<Text>().text = type == TipsType.CombineTips ? "立马绑定" : "开通教程";
        if (type == TipsType.TeachVIPBuy)
        {
            desc.text = "机顶盒端打开星云VR，自动完成订购，如未订购，订购后可继续观看";
        }
        else if (type == TipsType.CombineTips)
        {
            desc.text = "请先绑定机顶盒";
        }
    }

    public void CloseTips(TipsType tipsType = TipsType.None)
    {
        // With a type argument the panel closes only if that type is current, so
        // CloseTips(Stalled) does nothing while NetWorkError is shown; the default None closes it
        // unconditionally.
        if (tipsType != TipsType.None && CurrentTipsType != tipsType)
        {
            return;
        }
        CurrentTipsType = TipsType.None;
        parent.SetActive(false);
    }

    /// <summary>
    /// Each pass waits 0.1 s and counts one attempt. A finished ping shows the player error; an
    /// unfinished one starts another pass while the player error is still shown. After more than
    /// 20 attempts nTime resets and the network error is shown.
    /// </summary>
    System.Collections.IEnumerator Ping()
    {
        Ping ping = new Ping(ClientCommond.IP);

        yield return new WaitForSeconds(0.1f);
        if (nTime > 20)
        {
            nTime = 0;
            connect = false;
            desc.text = "网络连接异常,请联系客服";
            ping.DestroyPing();
            yield break;
        }

        nTime++;

        if (ping.isDone)
        {
            yield return ping.time;
            connect = true;
            nTime = 0;

            desc.text = "播放器开小差...";
        }
        else if (CurrentTipsType == TipsType.AvproError)
        {
            StartCoroutine(Ping());
        }
        ping.DestroyPing();
    }
}
