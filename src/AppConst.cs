/*
 * Boots the app and runs its global loop. Awake stores the singleton, prepares the screen and
 * starts a reachability poll that runs once a second. Start sets up data, the frame rate and the
 * first frames, then one frame later reads the title info and begins connecting. The poll and
 * StartConnect share lastStatus and the login status, so each change in the network link is
 * announced through ChangeNet and a stalled login is retried every second.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

public class AppConst : Listener
{
    /// <summary>
    /// 千万不要把返回主界面的入口放在UI界面之中
    /// 因为主界面已经到UI层级，层级不可能由高层降
    /// 低回原位。
    /// </summary>

    public static AppConst Ins;
    public enum UIMode
    {
        NormalUI,
        VRUI,
        CursorMode,
        CVR,
        /// <summary>
        /// UI3D is an alias with the same value as NormalUI, so the two compare equal.
        /// </summary>
        UI3D = NormalUI,
    }
    public enum CurrentView
    {
        None,
        MainButton,
        Controller,
        VideoList,
    }

    public  Texture2D defaultTex;

    public static  float fov = 90;
    public static UIMode uIMode = UIMode.NormalUI;
    //当前的UIview
    public static CurrentView currentView = CurrentView.VideoList;
    public static bool NetCanArrived = false;
    private bool _secondView=false;
    public bool SecondView
    {
        get
        {
            return _secondView;
        }
        set
        {
            _secondView=value;
        }
    }


    public static float GetWindowsFov()
    {

        // Halves fov, converts it to radians, scales its tangent by 1125/2436, then doubles the
        // arctangent back into degrees; with fov 90, tan 45° = 1 gives atan(0.4618) ≈ 24.8°, so
        // about 49.6° is returned.
        return Mathf.Atan(1125.0f * Mathf.Tan(fov * Mathf.PI / 2 / 180) / 2436) * 2 * 180 / Mathf.PI;
    }
    /// <summary>
    /// 用于记录当前网络状况
    /// </summary>
    public static NetworkReachability lastStatus;
    void Awake()
    {
        // The static Delay overloads go through Ins, so they only work once Awake has run.
        Ins = this;
        AdjustScreen.InitSize();
        CommonFunc.SetStatusBarView(true);
        StartCoroutine(CheckNet());
    }

    void Start()
    {
        DataMgr.Init();
        //各结构体配置
        new GlobalDef().Init();

        //屏蔽同步刷新
        QualitySettings.vSyncCount = 0;
        //过度帧率设置
        Application.targetFrameRate = 60;
        //打开的默认界面加载过来    
        FrameMgr.GetFrame("TitleFrame").Active();
        FrameMgr.ActiveFrame("HomeFrame", true);
        //获取本机城市编码
        if (GlobalDef.PublicNetWorkVersion)
        {
            // PublicNetWorkVersion is fixed to true, so this branch sets the endpoint before
            // requesting Asg info; the location permission check only runs in the other branch.
            ClientCommond.IP = "stream-host.example";
            ClientCommond.Port = 9005;
            ClientCommond.GetAsgInfo();
        }
        else
        {
            GetPosition.Ins.CheckPermission();
        }
        //挂载端口视频管理
        var tmp = DevideScreenPlayer.Ins;
        TextAsset content = Resources.Load<TextAsset>("json/titleInfo");
        JsonData data = JsonMapper.ToObject(content.text);
        // The int literal 1 selects the frame overload, so the title data is applied and the
        // connection started on the next frame.
        Delay(() =>
        {
            HeadTitleInfo.UpdateInfo(ExpandFunc.GetValue(data, "DataArea"));
            StartConnect();

        }, 1);
        __Init();
    }

    public override string[] Listeners()
    {
        return new string[] { "GetPermissionBack" };
    }

    public void Quit()
    {
        PlayerPrefs.Save();
        // Kill ends the process at once, so preferences are saved first.
        System.Diagnostics.Process.GetCurrentProcess().Kill();
    }

    public override void HandleNotifications(string notificationName, params object[] data)
    {
        if (notificationName == "GetPermissionBack")
        {
            // Only a refused permission is handled; one dialog callback quits the app and the
            // other asks for permission again.
            if (!((bool)data[0]))
            {
                TipsFrame.Ins.SetRectTips(false, "没有获取到位置权限，重新打开？", "温馨提示", "确定", "取消", "确定", null, null, null, null, () =>
                {
                    Ins.Quit();
                }, () =>
                {
                    GetPosition.Ins.CheckPermission();
                }, TipsFrame.Mode.None);
            }

        }
    }
    /// <summary>
    /// Set by the first back press and cleared by a 3-second Delay, so a second press inside that
    /// window quits.
    /// </summary>
    private bool quit =false;
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.R))
        {
            UI_Root.Ins.ChangeOrentationView(false);
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            DevideScreenPlayer.Ins.Set2DVideo(true);
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            DevideScreenPlayer.Ins.Set2DVideo(false);
        }
        UI_Root.Ins.ChackOrentationStatus();    
        // Back does nothing while SecondView is set; otherwise it leaves VR mode, or closes the
        // top frame while more than one is open, and only on the last frame starts the
        // double-press exit.
        if (Input.GetKeyDown(KeyCode.Escape) && !_secondView)
        {
            if (uIMode == AppConst.UIMode.VRUI)
            {
                CameraController.Ins.btnClose.onClick?.Invoke(null);
                return;
            }
            //判断当前打开UI层级
            if (FrameMgr.OpenCount() > 1)
            {              
                FrameMgr.DeactiveFrame();
                return;
            }
            if (!quit)
            {
                TipsFrame.Ins.SetFlowTips("再按一次退出应用", null, null, 3);

                quit = true;
                Delay(() =>
                {
                    quit = false;
                }, 3f);
                return;
            }

            Quit();          
        }
    }
    private IEnumerator  CheckNet()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            // lastStatus changes only on a transition, so ChangeNet and the tip fire once per
            // change, not every second; anything other than LAN reachability counts as
            // disconnected.
            if (Application.internetReachability != lastStatus)
            {
                lastStatus = Application.internetReachability;
                Notifications.SendNotification("ChangeNet");               
                if (lastStatus == NetworkReachability.ReachableViaLocalAreaNetwork)
                {
                    TipsFrame.Ins.SetFlowTips("wifi连接成功", null, null, 3);
                }
                else
                {
                    TipsFrame.Ins.SetFlowTips("wifi已断开", null, null, -1, TipsFrame.Mode.NetOff);
                }
            }
            // On LAN, StartConnect is retried each second unless the login is waiting for city or
            // Asg info or has reached LoinInfoSyncSuccessed or a later status.
            if (lastStatus == NetworkReachability.ReachableViaLocalAreaNetwork)
            {
                if(DataMgr.loginInfo.loginStatus!= LoginInfo.LoginStatus.NetWorkWaitGetCity&&DataMgr.loginInfo.loginStatus< LoginInfo.LoginStatus.LoinInfoSyncSuccessed&& DataMgr.loginInfo.loginStatus!= LoginInfo.LoginStatus.NetWorkWaitGetAsg)
                {
                    StartConnect();
                }
            }

        }
    }

    private void StartConnect()
    {
        if (lastStatus != Application.internetReachability)
        {
            lastStatus = Application.internetReachability;
            Notifications.SendNotification("ChangeNet");
        }
        // Without LAN the login is marked NetWorkSetError and nothing is requested.
        if (lastStatus != NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            TipsFrame.Ins.SetFlowTips("连接wifi后重试", null, null, -1, TipsFrame.Mode.None);
            DataMgr.loginInfo.loginStatus = LoginInfo.LoginStatus.NetWorkSetError;
            return;
        }
        if (DataMgr.loginInfo.loginStatus == LoginInfo.LoginStatus.InitNoNetWork)
        {
            DataMgr.loginInfo.loginStatus = LoginInfo.LoginStatus.NetWorkSetOK;
        }

        // The public build stops after requesting Asg info; the other path requests city info,
        // checks GPS when permission is held and loads the local login JSON.
        if (GlobalDef.PublicNetWorkVersion)
        {
            ClientCommond.GetAsgInfo();
            return;
        }
        ClientCommond.GetCityInfo();
        if (GetPosition.Ins.HavePermission)
        {
            GetPosition.Ins.CheckGPSOpen();
        }
        DataMgr.loginInfo.LoadLocalJson();
    }

    public static void Delay(Action action, int frame, Parameter parameter = null)
    {
        Ins._Delay(action, frame, parameter);
    }
    private void _Delay(Action action, int frame, Parameter parameter = null)
    {
        StartCoroutine(IDelay(action, frame, parameter));
    }
    /// <summary>
    /// Yields once per frame, so 1 runs the action on the next frame and 0 runs it at once; the
    /// Parameter is read only after the wait, so setting its value to false cancels the action, and
    /// null always lets it run.
    /// </summary>
    private  IEnumerator IDelay(Action action, int frame, Parameter parameter = null)
    {
        for (int i = 0; i < frame; i++)
        {
            yield return null;
        }
        if (parameter == null || parameter.value == true)
        {
            action?.Invoke();
        }
    }


    public static void Delay(Action action, float time, Parameter parameter = null)
    {
        Ins._Delay(action, time, parameter);
    }
    private void _Delay(Action action, float time, Parameter parameter = null)
    {
        StartCoroutine(IDelay(action, time, parameter));
    }
    /// <summary>
    /// Waits scaled seconds instead of frames; a float literal such as 3f selects this overload.
    /// </summary>
    private IEnumerator IDelay(Action action, float time, Parameter parameter = null)
    {
        yield return new WaitForSeconds(time);
        if (parameter == null || parameter.value == true)
        {
            action?.Invoke();
        }
    }
}
/// <summary>
/// Flag shared with a pending Delay so the caller can cancel the action before it fires.
/// </summary>
public class Parameter
{
    public  bool value;
    public Parameter(bool value)
    {
        this.value = value;
    }
}
