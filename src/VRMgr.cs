/*
 * Runs the VR-mode interface through a static singleton, a name-keyed cache of UI frames loaded on
 * demand from Resources, and a list of opened frames whose last entry is the current one. EnterVR
 * and ExitVR switch camera and screen orientation, open or close frames and send notifications.
 * Each frame, Update spins a loading indicator and retries a stalled video, hides the handheld
 * pointer after it stays still during playback, and shows the player controls when the user looks
 * down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class VRMgr : Listener
{
    public static VRMgr Ins;
    /// <summary>
    /// 当前界面
    /// </summary>
    public static CurrentView _currentView;

    /// <summary>
    /// 屏幕大小
    /// </summary>
    public const float Distance = 4.5f;
    /// <summary>
    /// 球形的背景图片
    /// </summary>
    [SerializeField]
    Texture bg;
    /// <summary>
    /// 指示器的素材
    /// </summary>
    public GameObject RotateObj;
    /// <summary>
    /// 加载动画
    /// </summary>
    public GameObject loadingObj;

    /// <summary>
    /// 操作界面
    /// </summary>
    public static CurrentView currentView
    {
        get
        {
            return _currentView;
        }
        // Every assignment, even of the same value, sends "CurrentViewUpdate"; writing
        // _currentView directly skips it.
        set
        {
            _currentView = value;
            Notifications.SendNotification("CurrentViewUpdate");
        }
    }
    /// <summary>
    /// 退出Quit
    /// </summary>
    bool quit;
    float quitTime;
    public static EnterMode CurrentEnterMode;
    /// <summary>
    /// 最小滑动距离
    /// </summary>
    float minDis = 0.4f;
    /// <summary>
    /// 滑动和平移按键
    /// </summary>
    Vector2 lastPosition;
    Vector2 currentPosition;
    TouchStatus touchStatus;

#region 控制界面使用

    /// <summary>
    /// 最大停滞时间
    /// </summary>
    float maxStopTime = 5f;
    Vector3 lastEuler;
    /// <summary>
    /// 停滞多久
    /// </summary>
    float handleStopTime;
    /// <summary>
    /// 角度差
    /// </summary>
    float angle = 1;
    bool viewHandle = true; 
#endregion

    public enum CurrentView
    {
        HomeView,
        DetailView,
        ControllerView,
        PlayView,
        EndView,
        ImageView,
        LockScreenView,
        TipsView,
        /// <summary>
        /// None is an alias with the same value as HomeView, so the two compare equal.
        /// </summary>
        None = HomeView
    }

    public const string _PlayerListCanvas = "PlayerListCanvas";
    public const string _PlayerControler = "PlayerControlerCanvas";
    public const string _VR_DetailFrame = "VR_DetailFrame";
    public const string _VR_PlayerControllerFrame = "VR_PlayerControllerFrame";
    public const string _VR_PlayEndFrame = "VR_PlayEndFrame";
    public const string _VR_MaskFrame = "VR_MaskFrame";
    public const string _VR_TipsFrame = "VR_TipsFrame";
    public const string _VR_ImageFrame = "VR_ImageFrame";
    public const string _VR_ChangeBGFrame = "VR_ChangeBGFrame";
    /// <summary>
    /// Names in forwardFrame get their own intermediate parent object when loaded; rotateFrame
    /// names are parented to the main camera.
    /// </summary>
    static List<string> forwardFrame = new List<string>();
    static List<string> rotateFrame = new List<string>();
    public static bool ListenButtonClick = true;

    public static Dictionary<string, BaseFrame> Frame = new Dictionary<string, BaseFrame>();
    public static List<BaseFrame> OpenFrame = new List<BaseFrame>();
    void Awake()
    {
        Ins = this;
        // These names are added before any GetFrame call below, so frames loaded here already get
        // the forward-frame parent.
        forwardFrame.Add(_VR_PlayerControllerFrame);
        forwardFrame.Add(_VR_TipsFrame);
        forwardFrame.Add(_VR_ImageFrame);
        forwardFrame.Add(_VR_ChangeBGFrame);

        // GetFrame loads and caches each frame on first use, so these calls also create the
        // frames; the end and tips frames are activated, the others only registered.
        GetFrame(_VR_PlayEndFrame).Active();
        GetFrame(_VR_TipsFrame).Active();

        GetFrame(_PlayerListCanvas).Regester();
        GetFrame(_VR_PlayerControllerFrame).Regester();
        GetFrame(_VR_ImageFrame).Regester();
    }
    public Texture GetBG() {
        return bg;
    }
    // Use this for initialization
    void Start()
    {
        __Init();
        // The object is deactivated right after initialisation, so Update stops until something
        // activates it again.
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        LoadingRotate();
        HandleView();
        ViewBoard();
    }
    private void LateUpdate()
    {
    }
    /// <summary>
    /// 进入VR模式
    /// </summary>
    /// <param name="mode"></param>
    public static void EnterVR(EnterMode mode)
    {
        CurrentEnterMode = mode;

        CameraController.Ins.EnterVR();
        UI_Root.Ins.ChangeOrentationView(true);
        // MainView opens the player list with DataMgr.loginInfo.MovieRootId; CameraDevice matches
        // neither branch and leaves currentView as it was.
        if (mode == EnterMode.MainView)
        {
            currentView = CurrentView.HomeView;
            GetFrame(_PlayerListCanvas).Active(DataMgr.loginInfo.MovieRootId);
        }
        else if (mode == EnterMode.SinglePlay || mode == EnterMode.IMAXPlay || mode == EnterMode.SinglePlayImage)
        {
            currentView = CurrentView.PlayView;
        }
        GetFrame(_VR_TipsFrame).Active();

        GetFrame(_VR_PlayEndFrame).Active();
        VR_MaskFrame.Ins.ViewMaskOut(null);
        Notifications.SendNotification("EnterVR");
    }

    public static void ExitVR()
    {
        UI_Root.Ins.ChangeOrentationView(false);
        CameraController.Ins.LeaveVR();
        // Every cached frame is closed, whether or not it is in OpenFrame, and then the current
        // frame of FrameMgr is refreshed.
        foreach (var item in Frame)
        {
            item.Value.Close();
        }
        FrameMgr.GetCurrentFrame().Refresh();
        Notifications.SendNotification("LeaveVR");
    }
    void ResetQute()
    {
        quit = false;
    }

    public enum EnterMode
    {
        MainView,
        SinglePlay,
        IMAXPlay,
        SinglePlayImage,
        CameraDevice,
        VRFirstMenu = MainView
    }
    enum TouchStatus
    {
        None,
        Touch,
        Press,
        PressUp
    }

    public static void AddFrame(BaseFrame frame)
    {
        // Dictionary.Add throws if a frame with the same name is already cached.
        Frame.Add(frame.Name, frame);
    }
    public static BaseFrame GetFrame(string name)
    {
        // Frames are loaded lazily on first request and reused after that, so later calls return
        // the same instance.
        if (!Frame.ContainsKey(name))
        {
            Frame.Add(name, LoadObject(name));
        }
        return Frame[name];
    }
    public static BaseFrame GetCurrentFrame()
    {
        if (OpenFrame.Count == 0)
        {
            return null;
        }
        return OpenFrame[OpenFrame.Count - 1];
    }
    /// <summary>
    /// Closes the current top frame, activates the requested one and moves it to the end of
    /// OpenFrame so it appears once: with [A, B] open, ActiveFrame("A") closes B, activates A and
    /// leaves [B, A].
    /// </summary>
    public static void ActiveFrame(string name, params object[] data)
    {
        BaseFrame currentFrame = GetCurrentFrame();
        if (currentFrame != null)
        {
            currentFrame.Close();
        }
        BaseFrame activeFrame = GetFrame(name);
        activeFrame.Active(data);
        if (OpenFrame.Contains(activeFrame))
        {
            OpenFrame.Remove(activeFrame);
        }
        OpenFrame.Add(activeFrame);
    }
    public static void DeactiveFrame(int n = 1)
    {
        // Nothing happens with one or no open frame. Otherwise the top is closed, n entries are
        // popped and the new top is activated: with [A, B, C] and n = 2, C closes and A is
        // activated with [A] left.
        if (OpenFrame.Count > 1)
        {
            GetCurrentFrame().Close();
            for (int i = 0; i < n; i++)
            {
                OpenFrame.RemoveAt(OpenFrame.Count - 1);
            }
            GetCurrentFrame().Active();
        }
    }

    public static BaseFrame LoadObject(string name)
    {
        GameObject frame = Resources.Load<GameObject>(name);
        Transform parent = Ins.transform;
        // The rotateFrame check runs second, so a name in both lists ends up under the main
        // camera.
        if (forwardFrame.Contains(name))
        {
            parent = new GameObject("parent_" + name).transform; parent.transform.parent = Ins.transform;
        }
        if (rotateFrame.Contains(name))
        {
            parent = Camera.main.transform;
        }
        GameObject obj = Instantiate<GameObject>(frame, parent);
        BaseFrame _frame = obj.GetComponent<BaseFrame>();
        _frame.Addlistener();
        // Listeners are hooked up and the instance is placed at its parent's origin before
        // GetFrame caches it.
        obj.transform.localPosition = Vector3.zero;
        return _frame;
    }
    
    private void TouchEvent()
    {
        
    }

    /// <summary>
    /// 控制界面
    /// </summary>
    void HandleView()
    {
        //非播放界面需要显示控制器
        if (currentView != CurrentView.PlayView)
        {
            // The pointer parts are switched back on only if the idle timer hid them, so outside
            // playback they stay visible without being set every frame; the timer starts again.
            if (viewHandle == false)
            {
                viewHandle = true;
                handleStopTime = 0f;
                CameraController.Ins.HandleNode.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                CameraController.Ins.HandleNode.transform.GetChild(1).gameObject.SetActive(true);
            }
            return;
        }
        //判断当前控制状态，如果长时间无控制 则隐藏控制器
        if (CameraController.Ins.HandleNode == null)
        {
            return;
        }

        float angleX = Mathf.Abs(CameraController.Ins.HandleNode.transform.localEulerAngles.x - lastEuler.x);
        float angleY = Mathf.Abs(CameraController.Ins.HandleNode.transform.localEulerAngles.y - lastEuler.y);
        float angleZ = Mathf.Abs(CameraController.Ins.HandleNode.transform.localEulerAngles.z - lastEuler.z);
        // Euler angles wrap at 360, so a difference above 180 is taken the short way round: 359°
        // to 1° gives 358, corrected to 2.
        if (angleX > 180)
        {
            angleX = 360 - angleX;
        }
        if (angleY > 180)
        {
            angleY = 360 - angleY;
        }
        if (angleZ > 180)
        {
            angleZ = 360 - angleZ;
        }
        //角度变化低于1度 5秒隐藏
        if ( angleX < angle && angleY < angle && angleZ < angle)
        {
            handleStopTime += Time.deltaTime;
            if (handleStopTime > maxStopTime)
            {
                viewHandle = false;
                CameraController.Ins.HandleNode.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                CameraController.Ins.HandleNode.transform.GetChild(1).gameObject.SetActive(false);
                // Clamping just past the limit stops the timer from growing while the pointer
                // stays hidden; the parts are not toggled again until it moves.
                handleStopTime = maxStopTime + 1;
            }
        }
        else
        {
            // A turn of 1° or more on any axis restarts the 5-second idle count and shows the
            // pointer parts.
            viewHandle = true;
            handleStopTime = 0f;
            CameraController.Ins.HandleNode.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
            CameraController.Ins.HandleNode.transform.GetChild(1).gameObject.SetActive(true);
        }
        // Stored every frame, so the test compares consecutive frames rather than a fixed
        // reference.
        lastEuler = CameraController.Ins.HandleNode.transform.localEulerAngles;
    }

    public override string[] Listeners()
    {
        return new string[] { "VideoStalled" };
    }

    public override void HandleNotifications(string notificationName, params object[] data)
    {
        if (notificationName == "VideoStalled")
        {
            // data[0] tells whether the video stalled; the spinner's parent is shown or hidden to
            // match, the retry timer restarts and the playback position in milliseconds is saved
            // for the retry.
            loadingRotate = (bool)data[0];
            loadingObj.transform.parent.gameObject.SetActive(loadingRotate);
            loadingTime = 0f;
            currentPlayTime = DevideScreenPlayer.Ins.player.Control.GetCurrentTimeMs();
        }
    }

    bool loadingRotate;
    float loadingTime;
    float currentPlayTime;
    void LoadingRotate()
    {
        if (loadingObj == null)
        {
            return;
        }
        // The spinner object itself is visible only in PlayView, apart from the stall flag that
        // controls its parent.
        loadingObj.SetActive(currentView == CurrentView.PlayView);
        if (loadingRotate)
        {
            loadingObj.transform.localEulerAngles -= new Vector3(0, 0, 360 * Time.deltaTime);

            loadingTime += Time.deltaTime;
            // While the stall lasts, a "RePlayVideo" request with the current URL and the position
            // saved at the stall is sent every 5 seconds.
            if (loadingTime > 5)
            {
                Notifications.SendNotification("RePlayVideo", DevideScreenPlayer.Ins.currentPlayUrl, currentPlayTime);
                loadingTime = 0;
            }
        }
    }

    /// <summary>
    /// Only takes effect while the player controller frame is active: true sets viewTimes to −1,
    /// pausing the auto-hide countdown in ViewBoard, and false restarts it from zero.
    /// </summary>
    public static void StopViewTimeAdd(bool stop)
    {
        //需要播放器控制界面激活
        if (!GetFrame(_VR_PlayerControllerFrame).gameObject.activeSelf)
        {
            return;
        }
        if (stop)
        {
            Ins.viewTimes = -1f;
        }
        else
        {
            Ins.viewTimes = 0f;
        }
    }

    /// <summary>
    /// −1 means no countdown; any value from 0 up counts seconds until the controls are hidden.
    /// </summary>
    float viewTimes = -1f;
    bool hitView = false;
    public static Action<bool> ControllerViewChange;

    public void ViewBoard()
    {
        if (Input.GetKeyDown(KeyCode.V))
        {
            ControllerViewChange?.Invoke(true);
            return;
        }
        if (Input.GetKeyDown(KeyCode.N))
        {
            ControllerViewChange?.Invoke(false);
            return;
        }
        // The V and N keys work in every mode; the rest runs only outside cursor mode.
        if (AppConst.uIMode == AppConst.UIMode.CursorMode)
        {
            return;
        }
        hitView = currentView != CurrentView.PlayView;
        // The focus point is shown outside playback, and SetActive is called only when its state
        // has to change.
        if (hitView != FocusPoint.Ins.gameObject.activeSelf)
        {
            FocusPoint.Ins.gameObject.SetActive(hitView);
        }
        //播放器开启
        if (viewTimes > -1f)
        {
            viewTimes += Time.deltaTime;
            // After 3 seconds the controls are hidden and the look-down check below runs again
            // from the next frame.
            if (viewTimes > 3f)
            {
                viewTimes = -1f;
                ControllerViewChange?.Invoke(false);
            }
        }
        else
        {
            //用户抬起屏幕查看控制条
            if (Vector3.Dot(Camera.main.transform.TransformDirection(new Vector3(0, 0, 1)), new Vector3(0, 1, 0)) < -0.5)
            {
                // haveViewController makes each look-down show the controls once; the countdown
                // starts only if the controller frame actually became active.
                if (!haveViewController)
                {
                    ControllerViewChange?.Invoke(true);
                    if (GetFrame(_VR_PlayerControllerFrame).gameObject.activeSelf)
                    {
                        haveViewController = true;
                        viewTimes = 0f;
                    }
                }
            }
            else
            {
                // Looking back up rearms the check for the next look-down.
                haveViewController = false;
            }
        }
    }

    bool haveViewController = false;
}
