/*
 * Shows controller hint lines for the current VR view. On the "CurrentViewUpdate" notification, it
 * turns the two left and two right hint lines on or off and sets their texts. The choice depends
 * on VRMgr.currentView and, in the play view, on DevideScreenPlayer's video type. Ins is set in
 * Awake, and Start calls BaseStart from the BaseFrame base.
 */
using UnityEngine;
using UnityEngine.UI;

public class VR_ButtonTips : BaseFrame
{
    public GameObject leftLine1;
    public GameObject leftLine2;

    public GameObject rightLine1;
    public GameObject rightLine2;

    public Text leftText1;
    public Text leftText2;

    public Text rightText1;
    public Text rightText2;
    public static VR_ButtonTips Ins;
    private void Awake()
    {
        // Ins points to whichever instance ran Awake last.
        Ins = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        BaseStart();
    }
    public override string[] Listeners()
    {
        // The one notification name this frame handles; HandleNotifications skips any other name
        // after its log line.
        return new string[] { "CurrentViewUpdate"};
    }
    public override void HandleNotifications(string notificationName, params object[] data)
    {
        // Logs on every call, whatever the name, and reads DevideScreenPlayer.Ins each time.
        Debug.LogError(VRMgr.currentView+"   "+ DevideScreenPlayer.Ins.CurrentVideoType);
        if (notificationName == "CurrentViewUpdate")
        {
            if(VRMgr.currentView == VRMgr.CurrentView.None)
            {
                // Home view: only the second right line is shown, with the double-press exit hint.
                leftLine1.SetActive(false);
                leftLine2.SetActive(false);

                rightLine1.SetActive(false);
                rightLine2.SetActive(true);
                rightText2.text = "按2次退出应用";
                return;
            }
            else if (VRMgr.currentView == VRMgr.CurrentView.PlayView)
            {
                // Panorama images use only the first line on each side for swipe hints; videos
                // also show a single-press back hint on the right.
                if (DevideScreenPlayer.Ins.CurrentVideoType == DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE)
                {
                    leftLine1.SetActive(true);
                    leftLine2.SetActive(false);

                    rightLine1.SetActive(true);
                    rightLine2.SetActive(false);

                    leftText1.text = "右滑看下一张全景图";
                    rightText1.text = "左滑看上一张全景图";
                }
                else
                {
                    leftLine1.SetActive(true);
                    leftLine2.SetActive(false);

                    rightLine1.SetActive(true);
                    rightLine2.SetActive(true);

                    leftText1.text = "右滑看下一个视频";
                    rightText1.text = "左滑看上一个视频";
                    rightText2.text = "按1次返回上一级";
                }
            }
            else if (VRMgr.currentView == VRMgr.CurrentView.ControllerView)
            {
                // The controller view adds a double-press return-home hint to the right text.
                leftLine1.SetActive(true);
                leftLine2.SetActive(false);

                rightLine1.SetActive(true);
                rightLine2.SetActive(true);

                leftText1.text = "右滑看下一个视频";
                rightText1.text = "左滑看上一个视频";
                rightText2.text = "按1次返回上一级\n按2次返回首页";
            }
            else if (VRMgr.currentView == VRMgr.CurrentView.ImageView)
            {
                leftLine1.SetActive(true);
                leftLine2.SetActive(false);

                rightLine1.SetActive(true);
                rightLine2.SetActive(true);

                leftText1.text = "右滑看下一页";
                rightText1.text = "左滑看上一页";
                rightText2.text = "按1次返回上一级";
            }
            else if (VRMgr.currentView == VRMgr.CurrentView.LockScreenView)
            {
                // The lock-screen view shows only the hint to cancel the fixed view angle.
                leftLine1.SetActive(false);
                leftLine2.SetActive(false);

                rightLine1.SetActive(false);
                rightLine2.SetActive(true);

                rightText2.text = "取消固定视角";
            }
            else
            {
                // Any other view hides all four lines; their texts keep whatever they held before.
                leftLine1.SetActive(false);
                leftLine2.SetActive(false);

                rightLine1.SetActive(false);
                rightLine2.SetActive(false);
            }
        }
    }
    // Update is called once per frame
    void Update()
    {
    }
}
