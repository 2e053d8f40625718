/*
 * Shows tips, error panels and a pay or bind panel in response to named notifications. Listeners
 * declares the names; HandleNotifications stores any URL and play time, picks a TipsType and calls
 * SetTips, which records CurrentTipsType, fills sprites and texts and requests a translucent mask
 * through SetMaskView. Start wires the retry and pay-panel buttons, whose click handlers branch on
 * CurrentTipsType and isFullImage, so those must be set by an earlier SetTips. Panels close on a
 * matching WebrequestOK, on a false VideoStalled during RePlayVideo, or on the pay button, each
 * also sending CloseMaskView.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class VR_TipsFrame : BaseFrame
{
    [SerializeField]
    private Sprite spr_quit;
    [SerializeField]
    private Sprite spr_netError;
    [SerializeField]
    private Sprite spr_playError;
    [SerializeField]
    private Sprite spr_dataError;
    [SerializeField]
    private Sprite spr_serverError;

    [SerializeField]
    private Sprite spr_btnSign_normal;
    [SerializeField]
    private Sprite spr_btnSign_select;

    public Image image;
    public Text desc;
    public Image img_quit;

    public UIEventListener btnRetry;

    public TweenPosition btnTween;
    public Image btnBg;
    public Image btnSign;
    public Text btnText;

    /// <summary>
    /// Written only by SetTips; the retry click and the VideoStalled branch read it to decide which
    /// action applies.
    /// </summary>
    public TipsType CurrentTipsType;
    public enum TipsType
    {
        Quit,
        NetError,
        ServerError,
        CommonFlowTips,
        NoNetError,
        RePlayVideo,
        TestPlayEnd,
        CombineTips
    }
    /// <summary>
    /// Set by RePlayVideo and WebrequestError; WebrequestOK hides the error image only for this
    /// URL, and a RePlayVideo retry reopens it.
    /// </summary>
    private string errorUrl;
    /// <summary>
    /// Position handed to PlayToTime when a RePlayVideo retry is clicked.
    /// </summary>
    private float currentPlayTime;
    private ClientInvoked.RequestID requestID;

    private bool noneOtherData;
    private void Start()
    {
        // SetTips uses this tween for CommonFlowTips, so such a call must come after Start has
        // cached it.
        quitTween = img_quit.GetComponent<TweenAlpha>();

        // A RePlayVideo retry resumes the stored URL at the stored time, then sends WebrequestOK
        // with that same URL so this frame hides its own error image and mask. The three network
        // and server types only invoke ReConnect if it is set; other types do nothing beyond
        // clearing ListenButtonClick.
        btnRetry.onClick = (PointerEventData eventData) =>
        {
            VRMgr.ListenButtonClick = false;
            if (CurrentTipsType == TipsType.RePlayVideo)
            {
                DevideScreenPlayer.Ins.PlayToTime(errorUrl, currentPlayTime);
                Notifications.SendNotification("WebrequestOK", new object[] { errorUrl });
            }
            else if (CurrentTipsType == TipsType.NetError || CurrentTipsType == TipsType.NoNetError || CurrentTipsType == TipsType.ServerError)
            {
                ClientCommond.Ins.ReConnect?.Invoke();
            }
        };
        // Hover swaps the button's colors and sign sprite; exit puts them back, with the hover
        // background color becoming the text color.
        btnRetry.onEnter = (PointerEventData eventData) =>
        {
            btnBg.color=new Color(0,0.24705882352f,0.7137254901960784f,1);
            btnSign.sprite = spr_btnSign_select;
            btnText.color = Color.white;
        };
        btnRetry.onExit = (PointerEventData eventData) =>
        {
            btnBg.color = Color.white;
            btnSign.sprite = spr_btnSign_normal;
            btnText.color = new Color(0, 0.24705882352f, 0.7137254901960784f, 1);
        };


        // Outside the full-image case, and when the player can play, the trial is restarted from 0
        // and unpaused; otherwise ControllerViewChange(true) is raised. Both paths hide the pay
        // panel and close the mask.
        payCoursebtn.onClick= (PointerEventData eventData) =>
        {
            VRMgr.ListenButtonClick = false;
            VRMgr.currentView = VRMgr.CurrentView.PlayView;
            if (!isFullImage && DevideScreenPlayer.Ins.player.Control.CanPlay())
            {
                DevideScreenPlayer.Ins.SeekFast(0);
                DevideScreenPlayer.Ins.Pause = false;
                VRMgr.currentView = VRMgr.CurrentView.PlayView;
            }
            else
            {
                VRMgr.ControllerViewChange?.Invoke(true);
            }


            payCourse.SetActive(false);
           
         Notifications.SendNotification("CloseMaskView");
        };
        // Hover scales the pay button to 1.2 on each axis; exit restores 1.
        payCoursebtn.onEnter = (PointerEventData eventData) =>
        {
            payCoursebtn.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        };
        payCoursebtn.onExit = (PointerEventData eventData) =>
        {
            payCoursebtn.transform.localScale = new Vector3(1f, 1f, 1f);
        };
        btnTween.AddEvent();

        BaseStart();
    }

    /// <summary>
    /// Any pay panel left open is closed together with its mask before the frame is scaled to 0.004
    /// and placed VRMgr.Distance along local z.
    /// </summary>
    public override void Loaded()
    {
        base.Loaded();
        if (payCourse.activeSelf)
        {
            payCourse.SetActive(false);
            
         Notifications.SendNotification("CloseMaskView");
        }
        transform.localScale = Vector3.one * 0.004f;
        transform.localPosition = new Vector3(0, 0, VRMgr.Distance);
    }

    /// <summary>
    /// Each name here has a matching branch in HandleNotifications.
    /// </summary>
    public override string[] Listeners()
    {
        return new string[]
        {
            "SetTips",
            "WebrequestError",
            "WebrequestOK",
            "RePlayVideo",
            "VideoStalled",
            "TestPlayEnd",
            "ImageBGMPlay",
            "CombineTips",
            "PlayInfoUpdate"
        };
    }

    /// <summary>
    /// False for TestPlayEnd, true for ImageBGMPlay, and for CombineTips true whenever any data is
    /// passed; it selects the pay texts and the pay click branch.
    /// </summary>
    bool isFullImage;
    public override void HandleNotifications(string notificationName, params object[] data)
    {
        if (notificationName == "SetTips")
        {
            // With no data the tip text is empty rather than null.
            SetTips(TipsType.CommonFlowTips, data.Length == 0 ? "" : (string)data[0]);
        }
        else if (notificationName == "RePlayVideo")
        {
            errorUrl = (string)data[0];
            currentPlayTime = (float)data[1];
            SetTips(TipsType.RePlayVideo);
        }
        else if (notificationName == "WebrequestError")
        {
            // Expects data[0] as the URL and data[1] as the error message. An unreachable network
            // wins first; otherwise a message containing "timeout" gives NetError, and anything
            // else gives ServerError.
            errorUrl = (string)data[0];
            if (AppConst.lastStatus == NetworkReachability.NotReachable)
            {
                SetTips(TipsType.NoNetError);
            }
            else if (((string)data[1]).Contains("timeout"))
            {
                SetTips(TipsType.NetError);
            }
            else
            {
                SetTips(TipsType.ServerError);
            }
        }
        else if (notificationName == "WebrequestOK")
        {
            // Also clears the error when the reported URL contains the asg-info marker, whatever
            // errorUrl holds.
            if (((string)data[0]).CompareTo(errorUrl) == 0 || ((string)data[0]).Contains("json_get_asg_info"))
            {
                image.gameObject.SetActive(false);

                Notifications.SendNotification("CloseMaskView");
            }
        }
        else if (notificationName == "TestPlayEnd")
        {
            if (VR_PlayerControllerFrame.Ins.gameObject.activeSelf)
                VR_PlayerControllerFrame.Ins.Close();
            VRMgr.currentView = VRMgr.CurrentView.TipsView;
            isFullImage = false;
            SetTips(TipsType.TestPlayEnd);
        }
        else if (notificationName == "ImageBGMPlay")
        {
            if (VR_PlayerControllerFrame.Ins.gameObject.activeSelf)
                VR_PlayerControllerFrame.Ins.Close();
            // With true, the controller frame is still closed but no tips are shown.
            if ((bool)data[0])
                return;
            VRMgr.currentView = VRMgr.CurrentView.TipsView;
            isFullImage = true;
            SetTips(TipsType.TestPlayEnd);
        }
        else if (notificationName == "CombineTips")
        {
            if (VR_PlayerControllerFrame.Ins.gameObject.activeSelf)
                VR_PlayerControllerFrame.Ins.Close();
            VRMgr.currentView = VRMgr.CurrentView.TipsView;
            isFullImage = data.Length > 0;
            SetTips(TipsType.CombineTips);
        }
        else if (notificationName == "VideoStalled")
        {
            // Only a false flag while the replay error is showing hides the image and the mask;
            // true, or any other tips type, is ignored.
            if (!(bool)data[0])
            {
                if (CurrentTipsType == TipsType.RePlayVideo)
                {
                    image.gameObject.SetActive(false);

                    Notifications.SendNotification("CloseMaskView");
                }
            }
        }
        else if (notificationName == "PlayInfoUpdate")
        {
            // The fading tip is shown only while this frame is active in the hierarchy.
            if (gameObject.activeInHierarchy)
            {
                SetTips(TipsType.CommonFlowTips, "免费试看1分钟");
            }
        }
    }

    public void SetTips(TipsType tipsType, string content = null)
    {
        CurrentTipsType = tipsType;
        // The parent's rotation is set to whatever ResetRotation returns each time tips are shown.
        transform.parent.localEulerAngles = CameraController.Ins.ResetRotation();

        // The error image is shown only for the four retryable types and hidden for all others.
        image.gameObject.SetActive(tipsType == TipsType.NetError || tipsType == TipsType.ServerError || tipsType == TipsType.NoNetError || tipsType == TipsType.RePlayVideo);

        if (tipsType == TipsType.CommonFlowTips)
        {
            img_quit.gameObject.SetActive(true);
            // Starts fully transparent. The fade-in is followed by a fade-out 2 seconds later.
            img_quit.color = new Color(1, 1, 1, 0);
            text.text = content;
            quitTween.from = 0;
            quitTween.to = 1;
            quitTween.StartTween();

            // The same tween is reused with from and to swapped for the delayed fade-out.
            AppConst.Delay(() =>
            {
                quitTween.from = 1;
                quitTween.to = 0;
                quitTween.StartTween();
            }, 2f);
        }
        else if (tipsType == TipsType.NetError)
        {

            // Each of these branches requests a white mask at 0.7 alpha, later removed by
            // CloseMaskView.
            Notifications.SendNotification("SetMaskView", new Color(1f, 1f, 1f, 0.7f));
            image.sprite = spr_netError;
            desc.text = "呀，网络不太顺畅！";
        }
        else if (tipsType == TipsType.NoNetError)
        {
            Notifications.SendNotification("SetMaskView", new Color(1f, 1f, 1f, 0.7f));
            image.sprite = spr_netError;
            desc.text = "当前没有可用网络";
        }
        else if (tipsType == TipsType.ServerError)
        {
            Notifications.SendNotification("SetMaskView", new Color(1f, 1f, 1f, 0.7f));
            image.sprite = spr_serverError;
            desc.text = "服务器开了小差";
        }
        else if (tipsType == TipsType.TestPlayEnd)
        {
            Notifications.SendNotification("SetMaskView", new Color(1f, 1f, 1f, 0.7f));
            payCourse.gameObject.SetActive(true);

            // The full-image case leaves the title empty and uses the return label, which matches
            // the pay click taking the ControllerViewChange path.
            payTitle.text = isFullImage ? "" : "试看结束";
            payMsg.text = "机顶盒端打开星河视界，自动完成订购，如未订购，订购后可继续观看";
            payBtnDec.text = isFullImage ? "返回" : "再看一次";
        }
        else if (tipsType == TipsType.CombineTips)
        {
            Notifications.SendNotification("SetMaskView", new Color(1f, 1f, 1f, 0.7f));
            payCourse.gameObject.SetActive(true);
            payTitle.text = "";
            payMsg.text = "请先绑定机顶盒";
            payBtnDec.text = "返回";
        }
        // Runs on every call, even when the image has just been hidden.
        image.SetNativeSize();

    }

    /// <summary>
    /// Inspector-assigned references used by SetTips and the pay button handlers in Start.
    /// </summary>
    public Text text;
    public GameObject payCourse;
    public Text payTitle;
    public Text payMsg;
    public UIEventListener payCoursebtn;
    public Text payBtnDec;
    #region imgManager

    TweenAlpha quitTween;
    #endregion
    void QuitTips()
    {
        
    }
}
