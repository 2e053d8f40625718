/*
 * A personal menu frame whose buttons mostly open other frames through FrameMgr; favorites and
 * history first require DataMgr.loginInfo.ChackStatus and CommonFunc.OTTHaveCombine to pass. A
 * hidden test listener counts quick taps, and Update expires that count and spins DragView every
 * frame. Loaded sets the title bars, background image, camera feed and serial label. Notifications
 * re-activate the frame on "LeaveVR" and clear the serial label on "FreeCombine".
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LitJson;
public class MineListFrame : BaseFrame
{
    [Header("listObjs")]
    public Button MyFavorite;
    public Button TwoScreen;
    public Button HistoryVideo;
    public Button HardwareTest;
    public Button VersionChecking;
    public Button FreeCombine;
    public Button Sure;
    public GameObject TiShi;
    public RawImage title;
    public Text User;
    public UIEventListener btnTest;
    /// <summary>
    /// Seconds since the last tap on btnTest, or -1 while no tap run is active; clickTimes counts
    /// taps in the current run.
    /// </summary>
    private float clickTime=-1;
    private int clickTimes;
    private void Start()
    {
        base.BaseStart();
        SetButtom();
        // Each tap restarts the 2-second window, so taps at 0s, 1.5s and 3s all count and the
        // third opens ChangeAsgFrame, while a gap over 2 seconds lets Update reset the count.
        btnTest.onClick = (PointerEventData eventData) => {
            clickTime = 0f;
            clickTimes++;
            if (clickTimes > 2)
            {
                clickTime = 0f;
                clickTimes = 0;
                FrameMgr.ActiveFrame("ChangeAsgFrame", false);
            }
        };
        // A null serial is shown as an empty label.
        User.text = DataMgr.userInfo.SnCode ?? "";
    }

    void Update()
    {
        if (clickTime > -1)
        {
            clickTime += Time.deltaTime;
            if (clickTime > 2)
            {
                clickTime = -1;
                clickTimes = 0;
            }
        }
        // Turns DragView by 2 degrees per second around Y, independent of frame rate.
        DragView.Ins.transform.localEulerAngles += new Vector3(0, 2 * Time.deltaTime, 0);
    }

    public void SetButtom()
    {
        Sure.onClick.AddListener(() =>
        {
            TiShi.SetActive(false);
        });
        MyFavorite.onClick.AddListener(() =>
        {
            if (!DataMgr.loginInfo.ChackStatus())
                return;
            if (!CommonFunc.OTTHaveCombine())
                return;
            FrameMgr.ActiveFrame("MyFavorite", true);
        });

        HistoryVideo.onClick.AddListener(() =>
        {
            if (!DataMgr.loginInfo.ChackStatus())
                return;
            if (!CommonFunc.OTTHaveCombine())
                return;
            FrameMgr.ActiveFrame("History", true);
        });

        VersionChecking.onClick.AddListener(VersionCheck);

        TwoScreen.onClick.AddListener(() =>
        {
            FrameMgr.ActiveFrame("TwoScreenStudy", true);
        });

        HardwareTest.onClick.AddListener(() => {
            FrameMgr.ActiveFrame("HardwareFrame", true);
        });

        FreeCombine.onClick.AddListener(() => {
            // Without a serial code no unbind request is sent; with one, the label is cleared
            // later by the "FreeCombine" notification.
            if (string.IsNullOrEmpty(DataMgr.userInfo.SnCode))
            {
                TipsFrame.Ins.SetFlowTips("未绑定机顶盒");
                return;
            }
            ClientCommond.CancelBindNoLimit();
        });
    }
    private void VersionCheck()
    {
        // Android hands the check to AndroidFunc; other platforms show the TiShi panel, which Sure
        // hides.
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidFunc.Ins.CheckUpdate();
            return;
        }
        TiShi.SetActive(true);
    }

    public override void Loaded()
    {
        TitleFrame.Ins.TopView(false);
        TitleFrame.Ins.BottomView(true);

        DevideScreenPlayer.Ins.PlayFullImageAsBg(Resources.Load<Texture2D>("冰岛杰古沙龙冰川湖-"));
        CameraController.Ins.PlayVideo();
        // The title shows the camera texture once PlayVideo has started.
        title.texture = CameraController.Ins.CameraTexure;
        User.text = DataMgr.userInfo.SnCode ?? "";
    }

    public override string[] Listeners()
    {
        return new string[] { "LeaveVR" ,"FreeCombine" };
    }

    public override void HandleNotifications(string notificationName, params object[] data)
    {
        if (notificationName == "LeaveVR")
        {
            // Re-activates only when this frame's object is already active.
            if (gameObject.activeSelf)
                Active();
        }
        else if (notificationName == "FreeCombine")
        {
            User.text = "";
        }
    }
}
