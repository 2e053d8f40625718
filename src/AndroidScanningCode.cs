/*
 * Takes the text from an Android QR scan and sends it to one of two paths: a projection session or
 * a set-top box login. GetData(string) drops scanner errors. It passes http or https links without
 * the serial marker to SetProjectionScreenData, and everything else to SetLoginData. A projection
 * needs the movie details for the parsed asset id. If they are not cached, GetInfo requests them,
 * and HandleNotifications starts the session when MovieInfoUpdate arrives for that asset. The
 * addr, port, po_id and asset_id fields carry the parsed query between the scan and that later
 * notification.
 */
using UnityEngine;
using UnityEngine.UI;

public class AndroidScanningCode : BaseFrame
{
    public static AndroidScanningCode cachedFrame;
    /// <summary>
    /// Fetches the frame from FrameMgr on first use and reuses the cached reference until it
    /// becomes null.
    /// </summary>
    public static AndroidScanningCode SharedFrame
    {
        get
        {
            if (cachedFrame == null)
            {
                cachedFrame = (AndroidScanningCode)FrameMgr.GetFrame("AndroidScanningCode");
            }

            return cachedFrame;
        }
    }

    /// <summary>
    /// Cancel passes this to Active, and HandleNotifications acts only when it is ProjectionScreen.
    /// Loaded resets it to ProjectionScreen every time the frame loads.
    /// </summary>
    private AndroidQRType currenttype;

    public enum AndroidQRType
    {
        /// <summary>
        /// Numbering starts at 1, so WorkNumBind is 2 and ProjectionScreen is 3.
        /// </summary>
        LOGON = 1,
        WorkNumBind,
        ProjectionScreen
    }


    public Button EnsureBtn;
    public Button CancelBtn;
    public Button CloseBtn;

    public InputField ScanningResult;

    public GameObject ResultObj;
    public Button ResultBtn;
    private void Start()
    {
        BaseStart();
        // Clears the typed result, hides the result panel and calls Active again with the stored
        // type, so the user can scan once more.
        CancelBtn.onClick.AddListener(() =>
        {
            ScanningResult.text = "";
            ResultObj.SetActive(false);
            Active(currenttype);
        });

        CloseBtn.onClick.AddListener(() =>
        {
            ScanningResult.text = "";
            FrameMgr.DeactiveFrame();
        });

        ResultBtn.onClick.AddListener(() =>
        {
            ScanningResult.text = "";
            ScanningResult.ActivateInputField();
        });
    }

    public override void Loaded()
    {
        base.Loaded();
        currenttype = AndroidQRType.ProjectionScreen;
        // The native scanner is only started on Android. currenttype was just set to
        // ProjectionScreen, so the second prompt replaces the first.
        if (Application.platform == RuntimePlatform.Android)
        {
            string title = "请进入机顶盒的佳创VR应用，进入主页对准\n右上角二维码或者机顶盒背面的sn号扫描";
            if (currenttype == AndroidQRType.ProjectionScreen)
                title = "请进入机顶盒的佳创VR应用\n进入同屏模式对准二维码扫描";
            AndroidFunc.Ins.SetScanCode(title);
        }
    }

    public override void Close()
    {
        base.Close();
        ScanningResult.text = "";
    }

    /// <summary>
    /// Marker that sends a scan down the login path; the text after it is used as the code.
    /// </summary>
    string combineCode = "serialNumber=";

    /// <summary>
    /// 根据key抽取数据值
    /// </summary>
    public string GetData(string original, string key)
    {
        int index = original.IndexOf(key);
        if (index == -1)
            return "";
        int equalindex = original.IndexOf("=", index);
        int andindex = original.IndexOf("&", index);
        if (andindex == -1)
            return original.Substring(equalindex + 1);

        return original.Substring(equalindex + 1, andindex - equalindex - 1);
    }

    string addr;
    string port;
    string po_id;
    string asset_id;

    private void StartProjectionScreen(string ip, string port, string assetId, string poId)
    {
        // Does nothing until the details for asset_id are cached; the MovieInfoUpdate handler
        // calls this again once they are.
        BaseData data = MovieInfoProxy.OnlyGetInfo(asset_id);
        //检测有无片源信息
        if (data == null)
            return;

        UdpClient.instance.gameObject.SetActive(true);
        UdpClient.instance.UDPClientIP = ip;
        // port must be a decimal integer here, as int.Parse throws otherwise; the caller only
        // checks that it is non-empty.
        UdpClient.instance.port = int.Parse(port);
        // SetData runs before Init, so the ids are in place when the receive thread sends its
        // "Start_" message on the box's first "Keeping" reply.
        UdpClient.instance.SetData(assetId, poId);
        UdpClient.instance.Init();

        DataMgr.CurrentPlayNodeIdx = "ProjectionScreen";
        DataMgr.CurrentPlayIdx = 0;

        FrameMgr.DeactiveFrame();
        FrameMgr.ActiveFrame("DetailVideoFrame", true, data, 0, true);
    }

    //需要扫描哪个 进行限制
    public void GetData(string _data)
    {
        // The scanner reports a failure with this prefix, and the frame closes. Any other text
        // without "scan_code:" only shows the tip, so the frame stays open for another scan.
        if (_data.StartsWith("scan_code:errcode="))
        {
            TipsFrame.Ins.SetFlowTips("二维码错误，请扫描正确二维码");
            FrameMgr.DeactiveFrame();
            return;
        }

        else if (!_data.StartsWith("scan_code:"))
        {
            TipsFrame.Ins.SetFlowTips("二维码错误，请扫描正确二维码");
            return;
        }


        int index = _data.IndexOf("=");
        string newdata = _data.Substring(index + 1);

        if ((newdata.StartsWith("https://") || newdata.StartsWith("http://")) && !newdata.Contains(combineCode))
        {
            // The frame stays open on this path; StartProjectionScreen closes it when playback
            // begins.
            SetProjectionScreenData(newdata);
            return;
        }


        index = newdata.IndexOf(combineCode);
        // The frame closes before the login checks run, so their tips show over the previous
        // frame.
        FrameMgr.DeactiveFrame();

        if (index == -1)
        {
            SetLoginData(newdata);
            return;
        }

        SetLoginData(newdata.Substring(index + combineCode.Length));
    }

    public void SetLoginData(string data)
    {
        // A user who already has a bound box is refused. An unbound user's code must pass
        // ChoiceStr before User_Logon is sent.
        if (!string.IsNullOrEmpty(DataMgr.userInfo.SnCode))
        {
            TipsFrame.Ins.SetFlowTips("已绑定机顶盒");
            return;
        }

        data = ChoiceStr(data);
        if (data == null)
            return;
        ClientCommond.User_Logon(data);
    }

    public void SetProjectionScreenData(string data)
    {

        int index = data.IndexOf("?");

        if (index == -1)
        {
            TipsFrame.Ins.SetFlowTips("二维码错误，请扫描正确二维码");
            return;
        }
        // The '?' is kept. GetData only searches for keys, so the leading character does not
        // matter.
        string alldata = data.Substring(index);
        addr = GetData(alldata, "addr");
        port = GetData(alldata, "port");
        po_id = GetData(alldata, "po_id");
        asset_id = GetData(alldata, "asset_id");

        // All four values are required; with any of them missing, nothing is stored or started.
        if (string.IsNullOrEmpty(addr) || string.IsNullOrEmpty(port) || string.IsNullOrEmpty(po_id) || string.IsNullOrEmpty(asset_id))
        {
            TipsFrame.Ins.SetFlowTips("二维码错误，请扫描正确二维码");
            return;
        }



        if (!string.IsNullOrEmpty(addr))
        {
            currenttype = AndroidQRType.ProjectionScreen;
            // Set before the proxy update, because ProjectionScreenProxy keeps only data whose
            // asset id matches this value.
            ProjectionScreenProxy.currentAssetId = asset_id;
            // GetInfo returns the cached details, or sends a request and returns null. On null the
            // session starts later from HandleNotifications.
            BaseData movieInfo = MovieInfoProxy.GetInfo(asset_id);
            if (movieInfo != null)
            {
                ((ProjectionScreenProxy)DataMgr.GetProxy("ProjectionScreen")).AddOrUpdateSingleData("ProjectionScreen", movieInfo.Data);
                StartProjectionScreen(addr, port, asset_id, po_id);
            }
        }
    }

    string ChoiceStr(string str)
    {
        // Accepts one or more CJK characters in U+4E00–U+9FA5, ASCII letters or digits. Anything
        // else, including an empty string, shows the tip and gives null.
        if (!System.Text.RegularExpressions.Regex.Match(str, @"^[\u4E00-\u9FA5A-Za-z0-9]+$").Success)//不是中文等数据
        {
            TipsFrame.Ins.SetFlowTips("包含特殊字符，请扫描正确二维码或条码");
            return null;
        }
        return str;
    }
    
    public override string[] Listeners()
    {
        return new string[] {
            "MovieInfoUpdate"
        };
    }

    public override void HandleNotifications(string notificationName, params object[] data)
    {
        // Only reacts while the frame is showing and waiting for a projection. data[0] is the
        // asset id that MovieInfoProxy sends with the notification.
        if (notificationName == "MovieInfoUpdate" && gameObject.activeSelf && currenttype == AndroidQRType.ProjectionScreen)
        {
            if ((string)data[0] == asset_id)
            {
                StartProjectionScreen(addr, port, asset_id, po_id);
            }
        }
    }

}
