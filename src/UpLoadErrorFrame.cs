/*
 * Feedback form: the user ticks problem types, describes the problem and gives a phone number.
 * Send validates these, then passes a query string of the answers and device details to
 * ClientCommond.Feedback. Start wires Back and Send once, and Loaded clears every toggle and input
 * each time the frame is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpLoadErrorFrame : BaseFrame
{
    public Button btn_Back;
    public Button btn_Send;

    public Toggle[] toggles;

    public InputField inputDesc;
    public InputField inputPhoneNum;

    /// <summary>
    /// Labels for the problem toggles: toggles[i] contributes desc[i], so both arrays must stay in
    /// the same order.
    /// </summary>
    string[] desc = {
        "页面加载失败",
        "页面图片无法正常显示",
        "视频更新不及时" ,
        "播放卡顿",
        "播放时闪退",
        "视频画面有重影"
    };


    void Start()
    {
        BaseStart();
        SetButton();
    }
    void Update()
    {

    }

    #region Seting
    public void SetButton()
    {
        btn_Back.onClick.AddListener(()=> {
            FrameMgr.DeactiveFrame();
        });
        // Checks run in order (a type ticked, a description, a contact, a valid phone number), and
        // the first failure shows a tip and stops.
        btn_Send.onClick.AddListener(() => {
            var contact = "";

            var flag = false;
            for (int i = 0; i < toggles.Length; i++)
            {
                if (toggles[i].isOn)
                {
                    flag = true;
                    // Each ticked type adds its label and a semicolon; with toggles 0 and 3 on,
                    // contact is desc[0], ";", desc[3], ";".
                    contact += desc[i] + ";";
                }    
            }
            if (!flag)
            {
                TipsFrame.Ins.SetFlowTips("请选择问题类型");
                return;
            }
            if (string.IsNullOrEmpty(inputDesc.text))
            {
                TipsFrame.Ins.SetFlowTips("请描述您遇到的问题");
                return;
            }
            if (string.IsNullOrEmpty(inputPhoneNum.text))
            {
                TipsFrame.Ins.SetFlowTips("请填写您的联系方式");
                return;
            }
            if (!CommonFunc.UserTelNumeIsLegal(inputPhoneNum.text))
            {
                TipsFrame.Ins.SetFlowTips("请输入正确的手机号");
                return;
            }   

            var reApp = "";
            var deviceModel = SystemInfo.deviceModel;
            var deviceSystem = SystemInfo.operatingSystem;

            // Builds an &-separated key=value string from SystemInfo; gyro_flag is 1 or 0.
            var s = reApp + "&device_model="+ deviceModel;
            s += "&cpu_code=" + SystemInfo.processorType;
            s += "&system_version=" + deviceSystem;
            s += "&frequency=" + SystemInfo.processorFrequency;
            s += "&memory_size=" + SystemInfo.systemMemorySize;
            s += "&gyro_flag=" + (SystemInfo.supportsGyroscope?"1":"0");
            // The description is percent-escaped so its spaces and symbols cannot break the query
            // string.
            s += "&feedback="+System.Uri.EscapeDataString(inputDesc.text);
            // contact_info is the ticked labels followed directly by the phone number.
            s += "&contact_info="+ contact + inputPhoneNum.text;

            ClientCommond.Feedback(s);
        });
    }
    #endregion

    /// <summary>
    /// Clears the form on every load, so a reopened frame starts empty.
    /// </summary>
    public override void Loaded()
    {
        base.Loaded();
        for (int i = 0; i < toggles.Length; i++)
        {
            toggles[i].isOn = false;
        }
        inputDesc.text = "";
        inputPhoneNum.text = "";
    }
}
