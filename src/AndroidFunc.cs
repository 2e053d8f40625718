/*
 * Wraps calls from Unity into the current Android activity through AndroidJavaObject. It covers
 * device facts (package name, version, CPU board, MAC, notch, status bar height), settings
 * (brightness, volume, status bar, GPS) and barcode scanning. Most methods first check
 * currentActivity and return a neutral default (null, false, 0 or empty) when it is absent, so
 * they also run off-device. Many requests go through a single activity method, U3DTransmitInfo,
 * which takes a command string; the others call dedicated activity methods by name. ScanCode and
 * GetPositionPropertyBack take string results and pass them on to AndroidScanningCode and
 * GetPosition.
 */
using UnityEngine;

public class AndroidFunc : MonoBehaviour {
    private static AndroidFunc ins;
	public AndroidJavaObject currentActivity;
    public AndroidJavaObject packageManager;

    /// <summary>
    /// Compared with the activity's package name in Ins, and returned by GetPackageName when no
    /// activity is held.
    /// </summary>
    private static string name = "com.BelsadexHeadControl.Belsadex4";

    /// <summary>
    /// Adds the component to AppConst's GameObject on first use; AddComponent runs Awake at once,
    /// which fills currentActivity. Every access then asks for the package name. When it equals
    /// name, currentActivity is cleared. After that, GetPackageName returns name without calling
    /// Java, so the reference stays null and the activity-backed methods return their defaults
    /// until SetScanCode assigns it again.
    /// </summary>
    public static AndroidFunc Ins {
        get {
            if(ins == null) {
                ins = AppConst.Ins.gameObject.AddComponent<AndroidFunc>();
            }

            string packagename = ins.GetPackageName();
            if (packagename.CompareTo(name) == 0) {
                ins.currentActivity = null;
            }

            return ins;
        }
    }

    /// <summary>
    /// Only the first instance becomes the shared one; a later instance still fetches its own
    /// references but is not what Ins returns.
    /// </summary>
    void Awake() {
        if (ins == null) {
            ins = this;
        }
        GetAndroidData();
    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// 设置androi状态栏是否可见
    /// </summary>
    /// <param name="view"></param>
    public void SetStatusBarView(bool view) {
        // The bool picks one of two command strings; with no activity nothing is sent.
        if (currentActivity != null) {
            if (view) {
                currentActivity.Call<string>("U3DTransmitInfo", new string[] { "SetStatusBarView" });
            } else {
                currentActivity.Call<string>("U3DTransmitInfo", new string[] { "SetStatusBarNotView" });
            }
        }
    }

    public string GetPackageName() {
        if (currentActivity != null) {
            // Refreshes currentActivity and packageManager before asking for the name.
            GetAndroidData();
            return currentActivity.Call<string>("getPackageName");
        }
        return name;
    }

    /// <summary>
    /// Refreshes the activity, asks the package manager for this package's PackageInfo with flags 0
    /// and reads its versionName field; with no activity it returns an empty string.
    /// </summary>
    public string GetVersion() {
        if (currentActivity != null) {
            GetAndroidData();
        } else {
            return "";
        }
        string packageName = currentActivity.Call<string>("getPackageName");
        var packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, 0);
        string versionInfo = packageInfo.Get<string>("versionName");
        Debug.LogError("package version is " + packageName);
        return versionInfo;
    }

    /// <summary>
    /// 获取当前CPU的型号
    /// </summary>
    /// <returns></returns>
    public string GetCpuType() {
        if (currentActivity != null) {
            // Queries a system property by sending "get_property:" followed by the property key.
            return currentActivity.Call<string>("U3DTransmitInfo", new string[] { "get_property:ro.board.platform" });
        }
        return null;
    }

    /// <summary>
    /// 是否支持解码能力
    /// </summary>
    /// <returns></returns>
    public bool GetDecodingAbility() {
        if (currentActivity != null) {
            string result = currentActivity.Call<string>("U3DTransmitInfo", new string[] { "4K_supported" });
            // Only a reply equal to "true", ignoring case, counts as supported; any other text
            // gives false.
            if (result.ToLower().CompareTo("true") != 0) {
                return false;
            }
            return true;
        }
        return false;
    }

    //获取Android activity对象
    void GetAndroidData() {
        // Reads the static currentActivity field of Unity's UnityPlayer class. packageManager is
        // only updated when an activity exists, so otherwise it keeps its earlier value.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        if (currentActivity == null) {
            return;
        }
        packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
    }

    public void SetScanCode(string desc = "") {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // Fetches the activity again here, but not packageManager.
        currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        if (currentActivity != null) {
            // The callback target and method are registered before the scan command, with desc
            // appended to it, is sent.
            currentActivity.Call<string>("U3DTransmitInfo", new string[] { "set_callback:ConstObj,ScanCode" });
            currentActivity.Call<string>("U3DTransmitInfo", new string[] { "scan_code:" + desc });
        }
    }

    public void ScanCode(string str) {
        AndroidScanningCode.SharedFrame.GetData(str);
    }

    //获取定位权限
    public bool GetPositionPermission() {
        if (currentActivity != null) {
            return currentActivity.Call<bool>("GetPositionPermission");
        }
        return false;
    }

    //判断权限问题
    public void GetPositionPropertyBack(string ensure) {
        //判断Android是否被赋予权限
        Debug.LogError(ensure);
        // bool.Parse accepts "True" or "False" in any letter case; any other text throws
        // FormatException.
        GetPosition.Ins.GetPropertyBack(bool.Parse(ensure));
    }

    //查询GPS是否开启
    public bool GPSServerISOpen() {
        if (currentActivity != null) {
            return currentActivity.Call<bool>("GPSServerISOpen");
        }
        return false;
    }

    //请求打开GPS设置
    public void GPSServerToOpen() {
        if (currentActivity != null) {
            currentActivity.Call("GPSServerToOpen");
        }
    }

    public string GetMac() {
        // Any exception from the Java call gives null, which LoginData treats as no MAC and then
        // falls back to other sources.
        try {
            if (currentActivity != null) {
                return currentActivity.Call<string>("U3DTransmitInfo", new string[] { "wlan_mac" });
            }
            return null;
        } catch {
            return null;
        }
    }

    /// <summary>
    /// 智慧家庭检查更新
    /// </summary>
    /// <returns></returns>
    public void CheckUpdate() {
        if (currentActivity != null) {
            currentActivity.Call<string>("U3DTransmitInfo", new string[] { "check_update" });
        }
    }

    /// <summary>
    /// 获取亮度
    /// </summary>
    public int GetBright() {
        // With no activity this returns 0, the same as a real zero reading.
        if (currentActivity != null) {
            return currentActivity.Call<int>("GetBright");
        }
        return 0;
    }

    /// <summary>
    /// 设置亮度
    /// </summary>
    public void SetBright(int bright) {
        if (currentActivity != null) {
            currentActivity.Call("SetBright", bright);
        }
    }

    public int GetMaxVolumn() {
        if (currentActivity != null) {
            return currentActivity.Call<int>("GetMaxVolumn");
        }
        return 0;
    }

    public int GetCurrentVolumn() {
        if (currentActivity != null) {
            return currentActivity.Call<int>("GetCurrentVolumn");
        }
        return 0;
    }

    public void SetVolumn(int volumn) {
        if (currentActivity != null) {
            currentActivity.Call("SetVolumn", volumn);
        }
    }

    /// <summary>
    /// 是否是刘海屏
    /// </summary>
    /// <returns></returns>
    public bool HasNotchInScreen() {
        if (currentActivity != null) {
            return currentActivity.Call<bool>("HasNotchInScreen");
        }
        return false;
    }

    /// <summary>
    /// 获取状态栏的高度
    /// </summary>
    /// <returns></returns>
    public int GetStatusBarHeight() {
        if (currentActivity != null) {
            return currentActivity.Call<int>("GetStatusBarHeight");
        }
        return 0;
    }

    /// <summary>
    /// 设置横竖屏 1：竖屏(暂时没用)
    /// </summary>
    public void SetOrientation(int ori) {
        Debug.LogError(Time.time);
    }
}
