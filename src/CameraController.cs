/*
 * Switches between a flat view and a side-by-side VR view by changing the main camera's viewport,
 * target texture and depth together with rightCamera, and by toggling UI_Root and VRMgr. Awake
 * stores the instance in the static Ins that ClickAudio uses. Leaving VR from the close button
 * spans several frames: the click asks for portrait and sets close, and Update calls ExitVR only
 * once Screen.width equals AdjustScreen.ScreenWidth.
 */
using UnityEngine;

public class CameraController : BaseFrame
{
    public static CameraController Ins;
    public Camera leftCamera, rightCamera,both;
    public AudioSource audioSource;
    public GameObject HandleNode;
    public UIEventListener btnClose;
    public enum Layers
    {
        Default,
        TransparentFX,
        IngoreRaycast,
        Water = 4,
        UI,
        PostProcessing = 8,
        VRUI = 10,
        EyeUI = 14,  //不在LeftCamera和RightCamera裁剪，只在LeftEye和RightEye裁剪，用于非即时渲染UI（单目992渲染分辨率超过640*640则会卡顿，且只在sceneView中显示）
        Left = 15,//左相机专属
        Right = 16,//右相机专属
        Both = 17,
        VRClip = 18,
        ImageClip1 = 21,
        ImageClip2 = 22,
        ImageClip3 = 23
    }

    private RenderTexture cameraTexure;
    public RenderTexture CameraTexure
    {
        // Created on first read at the screen size of that moment; later size changes don't resize
        // it.
        get
        {
            if (cameraTexure == null)
                cameraTexure = new RenderTexture(Screen.width, Screen.height, 24, RenderTextureFormat.ARGB32);
            return cameraTexure;
        }
    }
    public static void ClickAudio()
    {
        Ins.audioSource.Play();
    }
    void Awake()
    {
        Ins = this;
    }

    void Start()
    {
        BaseStart();
        AppConst.Delay(() =>
        {
            Camera.main.transform.GetChild(0).gameObject.SetActive(false);
        }, 1, null);

        btnClose.onClick = delegate (UnityEngine.EventSystems.PointerEventData eventData)
        {
            Screen.orientation = ScreenOrientation.Portrait;
            close = true;
        };
    }

    void ExitVR()
    {
        // The split-screen player is closed first, only in the camera device and IMAX entry modes,
        // and then VRMgr leaves VR.
        if ((VRMgr.CurrentEnterMode == VRMgr.EnterMode.CameraDevice) || VRMgr.CurrentEnterMode == VRMgr.EnterMode.IMAXPlay)
        {
            if (DevideScreenPlayer.Ins.IsPlay)
                DevideScreenPlayer.Ins.Close();
        }

        VRMgr.ExitVR();
    }

    private bool close;

    void Update()
    {
        if (close && Screen.width == AdjustScreen.ScreenWidth)
        {
            close = false;
            ExitVR();
        }
    }

    public void PlayVideo()
    {
        CameraTexure.Release();
        Camera.main.gameObject.SetActive(true);
        Camera.main.targetTexture = CameraTexure;
    }

    public void EnterVR()
    {
        UI_Root.Ins.gameObject.SetActive(false);
        VRMgr.Ins.gameObject.SetActive(true);
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        AppConst.uIMode = AppConst.UIMode.VRUI;
        // In VR the main camera draws the left half of the screen directly, at depth 2 like
        // rightCamera.
        Camera.main.rect = new Rect(0, 0, 0.5f, 1);
        Camera.main.transform.GetChild(0).gameObject.SetActive(true);
        Camera.main.targetTexture = null;
        Camera.main.depth = 2;
        rightCamera.depth = 2;
        ResetCameraRotation();
        CommonFunc.SetStatusBarView(false);
    }

    public void LeaveVR()
    {
        UI_Root.Ins.gameObject.SetActive(true);
        VRMgr.Ins.gameObject.SetActive(false);

        AppConst.uIMode = AppConst.UIMode.NormalUI;
        Camera.main.rect = new Rect(0, 0, 1, 1);
        Camera.main.transform.GetChild(0).gameObject.SetActive(false);
        // Outside VR the main camera renders into CameraTexure instead of the screen.
        Camera.main.targetTexture = CameraTexure;
        Camera.main.depth = 0;
        rightCamera.depth = 0;
        CommonFunc.SetStatusBarView(true);
    }

    public GameObject testObj;

    /// <summary>
    /// Returns the camera's yaw as seen from parent. testObj is placed in front of the camera with
    /// zero local rotation and then reparented, which keeps its world pose. Example: a yaw of 30
    /// relative to DragView returns (0,30,0), and ResetCameraRotation sets DragView to (0,-30,0).
    /// </summary>
    public Vector3 ResetRotation(Transform parent = null)
    {
        if (testObj == null)
        {
            testObj = new GameObject();
        }

        testObj.transform.parent = Camera.main.transform;
        testObj.transform.localEulerAngles = Vector3.zero;
        testObj.transform.localPosition = new Vector3(0, 0, VRMgr.Distance);
        testObj.transform.parent = parent;
        return new Vector3(0, testObj.transform.localEulerAngles.y, 0);
    }
    public void ResetCameraRotation()
    {
        DragView.Ins.transform.localEulerAngles = ResetRotation(DragView.Ins.transform) * -1;
    }
}
