/*
 * Drives one AVPro MediaPlayer and switches among several display meshes according to
 * CurrentVideoType: two eye spheres, a single sphere, a pair of eye planes, a half-sphere pair and
 * cube or cylinder models. Callers set the type and IsPlay, then call Play or PlayToTime. Play
 * spaces out rapid requests through the time field and Update, then routes to one Play* method
 * that sets UVs and stereo packing and opens the file. The listener wired once in Ins shows the
 * meshes at the first frame, seeks to a stored resume position and advances to the next item when
 * playback ends. Background images reach the single sphere through fullImage, which Update applies
 * once, and a trial limit from DataMgr.playInfo caps seeks and pauses playback past it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Ins is the only place shown that fills the private renderer and ApplyToMesh fields, so the
/// methods that use them need the instance Ins returns.
/// </summary>
public class DevideScreenPlayer : MonoBehaviour
{
    public GameObject left;
    public GameObject right;
    public GameObject both;
    public GameObject mediaPlayer;
    public GameObject plane;
    public GameObject lrplane;
    /// <summary>
    /// Each Play* method sets this: left for top-bottom 3D, and both for the single-sphere, image
    /// and model paths.
    /// </summary>
    public GameObject CurrentSphere;
    /// <summary>
    /// Each Play* method sets this to the renderer that will show the media, for example
    /// LPlaneMeshRender for flat video or CubeMeshRender for models.
    /// </summary>
    [HideInInspector] public MeshRenderer currentMeshRender;
    /// <summary>
    /// Assigned in Ins from the mediaPlayer object; all playback, seeking and closing go through
    /// it.
    /// </summary>
    public MediaPlayer player;

    MeshRenderer LSphereMeshRender;
    MeshRenderer RSphereMeshRender;
    MeshRenderer BMeshRender;
    MeshRenderer CubeMeshRender;

    ApplyToMesh LSphereApplyToMesh;
    ApplyToMesh RSphereApplyToMesh;
    public MeshRenderer LPlaneMeshRender;
    MeshRenderer RPlaneMeshRender;
    ApplyToMesh LPlaneApplyToMesh;
    ApplyToMesh RPlaneApplyToMesh;

    public GameObject HalfSphere;
    MeshRenderer LHalfSphereMR;
    MeshRenderer RHalfSphereMR;
    ApplyToMesh LHalfSphereATM;
    ApplyToMesh RHalfSphereATM;

    ApplyToMesh BSphereApplyToMesh;
    public GameObject playerModelObj;
    public PlayerModel leftPlayerModel;
    public PlayerModel rightPlayerModel;
    public GameObject normalPLayerBg;

    /// <summary>
    /// Invoked after each Play* setup method has opened its file, including the empty-url setup
    /// calls made by SetVideoType; PlayLocalVideo and PlayFullImageAsBg do not invoke it.
    /// </summary>
    public Action ReStartVideo;
    public Action<bool> Loading;
    private bool pause;
    /// <summary>
    /// Assigning the current value does nothing. A change first forwards the state to the remote
    /// controller when the node is ProjectionScreen, then broadcasts PlayerPlayPuaseChange, then
    /// pauses or plays the local control. PlaySetPause changes the same field without touching
    /// either player.
    /// </summary>
    public bool Pause
    {
        get { return pause; }
        set
        { if (pause==value)
            {
                return;
            }
            pause = value;
            if (DataMgr.CurrentPlayNodeIdx== "ProjectionScreen")
            {
                if (pause)
                     VideoControl.ActiveController.VideoPause();
                else
                     VideoControl.ActiveController.VideoPlay();
            }
            Notifications.SendNotification("PlayerPlayPuaseChange");
            if (pause)
            {
                player.Control?.Pause();
            }
            else
                player.Control.Play();
        }
    }
    [HideInInspector]
    public bool IsPlay;
    /// <summary>
    /// Clock that spaces out Play requests: 2 means idle, -1 stops Update from advancing it, and
    /// any other value counts seconds since the last accepted Play.
    /// </summary>
    float time = 2;
    /// <summary>
    /// Position in milliseconds, the unit SeekFast takes, to seek to at FirstFrameReady; -1 means
    /// none. PlayToTime and SetJumpTime set it, and Play clears it when given a new url.
    /// </summary>
    float replayTime=-1;
    float lastCloseTime=-1;

    [HideInInspector]
    public VideoType CurrentVideoType;
    [HideInInspector]
    public bool lockScreen;
    public static bool CancelHandle;

    #region 背景图
    [HideInInspector]
    public string fullImageUrl;
    private static DevideScreenPlayer ins;
    /// <summary>
    /// Builds the DevideScreenPlayer prefab from Resources on first access and returns the same
    /// object afterwards. Unity's overloaded null check means a destroyed instance gets rebuilt on
    /// the next access. The event listener and the DownLoaded handler are attached only here, once
    /// for each instance created.
    /// </summary>
    public static DevideScreenPlayer Ins
    {
        
        get {
            if (ins == null)
            {
                GameObject obj = GameObject.Instantiate(Resources.Load("DevideScreenPlayer") as GameObject);
                ins = obj.GetComponent<DevideScreenPlayer>();
                ins.player= ins.mediaPlayer.GetComponent<MediaPlayer>();
                // The only event handler that does work. It reads the ins fields when an event
                // arrives, so it acts on whatever CurrentVideoType and IsPlay hold at that moment,
                // not at the time the file was opened.
                ins.player.Events.AddListener(delegate (MediaPlayer mplayer, MediaPlayerEvent.EventType eventType, ErrorCode errorCode)
                {
                    // Buffering notices are suppressed for images, where the player carries only
                    // the background audio that PlayFullImage opens.
                    if (eventType == MediaPlayerEvent.EventType.Stalled)
                    {
                        if (ins.CurrentVideoType != VideoType.ASSET_TYPE_VR_IMAGE)
                        {
                            Notifications.SendNotification("VideoStalled", true);
                        }
                    }
                    else if (eventType == MediaPlayerEvent.EventType.Unstalled)
                    {
                        if (ins.CurrentVideoType != VideoType.ASSET_TYPE_VR_IMAGE)
                        {
                            Notifications.SendNotification("VideoStalled", false);
                        }
                    }
                    else if (eventType == MediaPlayerEvent.EventType.Closing)
                    {
                        // A closing player always clears the stall notice first. For normal and
                        // left-right 3D video the single sphere stays on as a backdrop (openbg
                        // true), other video types hide every mesh, and images keep theirs.
                        Notifications.SendNotification("VideoStalled", false);
                        if (DataMgr.CurrentPlayNodeIdx.CompareTo("ProjectionScreen")==0)
                        {
                            VideoControl.ActiveController?.VideoClose();
                        }
                        if (ins.CurrentVideoType != VideoType.ASSET_TYPE_VR_IMAGE)
                        {
                            bool openbg = ins.CurrentVideoType ==  VideoType.ASSET_TYPE_NORMAL_VIDEO|| ins.CurrentVideoType == VideoType.ASSET_TYPE_NORMAL_VIDEO_LEFT_RIGHT_3D;
                            ins.CloseSphere(openbg);
                         
                        }
                    }
                    else if(eventType == MediaPlayerEvent.EventType.FirstFrameReady)
                        {
                        // Meshes are switched on only here, once a frame exists. If IsPlay is
                        // false by now, the media that just loaded is closed instead of shown.
                        CameraController.Ins.ResetCameraRotation();
                        Notifications.SendNotification("VideoStalled", false);
                        if (!ins.IsPlay)
                        {
                            ins.Close();
                        }
                        else if (ins.CurrentVideoType != VideoType.ASSET_TYPE_VR_IMAGE)
                        {
                            ins.OpenSplere();

                        }
                        // Applies the resume position from PlayToTime or SetJumpTime through
                        // SeekFast, which also enforces the trial cap.
                        if (ins.replayTime!=-1)
                        {
                            ins.SeekFast(ins.replayTime);
                        }
                    }
                    else if (eventType ==MediaPlayerEvent.EventType.FinishedPlaying)
                    {
                        // The order of checks matters. A projection-screen session hands off to
                        // the remote controller and stops. A live stream closes with a tip.
                        // Otherwise the next item plays only in UI3D mode while DetailVideoFrame
                        // is the current frame; in UI3D mode with a next item but another frame
                        // current, the player closes, and with no next item nothing happens.
                        Notifications.SendNotification("FinishedPlaying");
                        if (DataMgr.CurrentPlayNodeIdx.CompareTo("ProjectionScreen") == 0)
                        {
                            VideoControl.ActiveController?.VideoClose();
                            return;
                        }
                        if (DataMgr.GetDatas().IsLiveVideo())
                        {
                            ins.player.CloseVideo();
                            TipsFrame.Ins.SetFlowTips("直播结束了");

                            return;
                        }
                        var nextdata = DataMgr.GetNextData();
                        if (nextdata!=null &&AppConst.uIMode==AppConst.UIMode.UI3D)
                        {
                            if (FrameMgr.GetCurrentFrame().Equals(FrameMgr.GetFrame("DetailVideoFrame")))
                            {
                                // The index moves to the item GetNextData found, past any images.
                                DataMgr.CurrentPlayIdx = DataMgr.GetProxy(DataMgr.CurrentPlayNodeIdx).keys.IndexOf(nextdata.GetAssetId());
                                if (nextdata.GetVideoType()== VideoType.ASSET_TYPE_VR_IMAGE)
                                {
                                    BaseProxy bs = DataMgr.GetProxy(DataMgr.CurrentPlayNodeIdx);
                                    // Images are skipped while auto-advancing. The loop starts
                                    // after the new CurrentPlayIdx and plays the first later
                                    // non-image item it finds, with the index moved to it.
                                    for (int i = DataMgr.CurrentPlayIdx+1; i < bs.keys.Count; i++)
                                    {
                                        nextdata = bs.vidoDatas[bs.keys[i]];
                                        if (nextdata.GetVideoType() != VideoType.ASSET_TYPE_VR_IMAGE)
                                        {
                                            DataMgr.CurrentPlayIdx = i;
                                            FrameMgr.GetFrame("DetailVideoFrame").Active(nextdata);
                                            break;
                                        }

                                    }
                                    // When no later non-image item exists, the loop ends without
                                    // playing anything and CurrentPlayIdx stays on the image that
                                    // GetNextData found.
                                    return;
                                }
                                FrameMgr.GetFrame("DetailVideoFrame").Active(nextdata);
                            }
                            else
                            ins.player.CloseVideo();
                        }

                    }
                   
                });
                //分屏
                //左眼天球
                ins.LSphereMeshRender = ins.left.GetComponent<MeshRenderer>();
                //右眼天球
                ins.RSphereMeshRender = ins.right.GetComponent<MeshRenderer>();
                //左眼平面
                ins.LPlaneMeshRender = ins.lrplane.transform.GetChild(0).GetComponent<MeshRenderer>();
                //右眼平面
                ins.RPlaneMeshRender = ins.lrplane.transform.GetChild(1).GetComponent<MeshRenderer>();

                //单眼天球
                ins.BMeshRender = ins.both.GetComponent<MeshRenderer>();
                //模型
                ins.CubeMeshRender = ins.playerModelObj.transform.GetChild(0).GetComponent<MeshRenderer>();




                ins.LSphereApplyToMesh = ins.left.GetComponent<ApplyToMesh>();
                ins.RSphereApplyToMesh = ins.right.GetComponent<ApplyToMesh>();

                //单眼
                ins.BSphereApplyToMesh = ins.both.GetComponent<ApplyToMesh>();

                // The code takes child 0 for the L fields and child 1 for the R fields under both
                // lrplane and HalfSphere, so the prefab must keep that child order.
                ins.LPlaneApplyToMesh = ins.lrplane.transform.GetChild(0).GetComponent<ApplyToMesh>();
                ins.RPlaneApplyToMesh = ins.lrplane.transform.GetChild(1).GetComponent<ApplyToMesh>();

                ins.LHalfSphereMR= ins.HalfSphere.transform.GetChild(0).GetComponent<MeshRenderer>();
                ins.RHalfSphereMR = ins.HalfSphere.transform.GetChild(1).GetComponent<MeshRenderer>();
                ins.LHalfSphereATM = ins.HalfSphere.transform.GetChild(0).GetComponent<ApplyToMesh>();
                ins.RHalfSphereATM = ins.HalfSphere.transform.GetChild(1).GetComponent<ApplyToMesh>();



                // Turns the root 90 degrees about Y, mirrors it on X with scale -1, and detaches
                // it to the scene root.
                obj.transform.localEulerAngles = new Vector3(0, 90, 0);
                obj.transform.localScale = new Vector3(-1, 1, 1);
                obj.name = "MediaPlayer";
                obj.transform.parent = null;
                ins.plane.SetActive(false);
                // Loads the background thumbnails. currentBgIdx counts them from 1, so 0 means no
                // background and k picks textures[k-1], whose name is then loaded from VRBG_b; for
                // example, currentBgIdx 3 loads VRBG_b/ plus textures[2].name.
                ins.textures = Resources.LoadAll<Texture>("VRBG_s/");
                // Finishes a pending PlayWebImage. Only the url that is still current is accepted;
                // the texture goes through fullImage for Update to apply, and the background
                // audio, opened without autoplay, is started.
                CacheImage.DownLoaded += (string url) => {
                    if (ins.currentFullImageUrl == url)
                    {
                        ins.fullImage = CacheImage.GetCacheImage(url);
                        if (AppConst.uIMode == AppConst.UIMode.VRUI)
                        {
                            VR_MaskFrame.Ins.ViewMaskOut();
                        }
                        ins.player.Play();
                    }
                };
            }
            return ins;
        }
    }


    /// <summary>
    /// Play clears replayTime when given a url, so the resume position has to be stored after the
    /// call; swapping the two lines would lose it.
    /// </summary>
    public void PlayToTime(string url,float time)
    {
        Play(url);
        replayTime = time;
    }

    /// <summary>
    /// Stores the position without starting anything; it takes effect at the next FirstFrameReady.
    /// </summary>
    public void SetJumpTime(float jumptime)
    {
        replayTime = jumptime;
    }
    #endregion

    /// <summary>
    /// Loads the home model on first use and caches it in sceenModel; Close and OpenSplere reach
    /// the cached field directly so that they never trigger a load.
    /// </summary>
    public GameObject SceenModel
    {
        get {
            if (sceenModel==null)
            {
                sceenModel= HomeModel.LoadHome();
            }
            return sceenModel; }
    }

    /// <summary>
    /// Copies the left plane's current texture onto both home-model screens.
    /// </summary>
    public void SetModelTexture()
    {
            HomeModel.PlayScreenLeft.sharedMaterial.mainTexture = LPlaneMeshRender.sharedMaterial.mainTexture;
            HomeModel.PlayScreenRight.sharedMaterial.mainTexture = LPlaneMeshRender.sharedMaterial.mainTexture;
    }

    /// <summary>
    /// true shows the home model with its screen textures cleared and puts both eye planes on layer
    /// 0; false hides the model and puts the planes back on layers 15 (left) and 16 (right).
    /// OpenSplere picks between the two from currentBgIdx.
    /// </summary>
    public void SetModelView(bool view)
    {
        if (view)
        {
            SceenModel.SetActive(true);
                HomeModel.PlayScreenLeft.sharedMaterial.mainTexture = null;
                HomeModel.PlayScreenRight.sharedMaterial.mainTexture = null;
                LPlaneMeshRender.gameObject.layer = 0;
                RPlaneMeshRender.gameObject.layer = 0;
        }
        else
        {
            SceenModel.SetActive(false);
            LPlaneMeshRender.gameObject.layer = 15;
            RPlaneMeshRender.gameObject.layer = 16;
        }
    }



    /// <summary>
    /// A call less than 0.3 s after the last accepted one only stores the url and returns. Once
    /// time passes 0.2, Update calls Play every frame, and the call that sees time reach 0.3 starts
    /// the stored url, so the latest request wins. For example, Play(a) at 0 s starts a, Play(b) at
    /// 0.1 s is deferred, and b starts at about 0.3 s.
    /// </summary>
    public void Play(string _url=null)
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Ins.gameObject.SetActive(true);
        // A new url drops a pending resume time; the debounced call from Update, with no url,
        // keeps the one PlayToTime stored.
        if (_url!=null)
        {
            replayTime = -1;
            url = _url;
        }
        if (time<0.3f)
        {
            // -1 means the clock was halted; setting it to 0 lets Update advance it again and
            // retry.
            if (time==-1)
            {
                time = 0;
            }
            return;
        }

        // The request is accepted from here. If IsPlay is false or url is empty, url is kept, so
        // Update retries about every 0.3 s until IsPlay turns true.
        time = 0;
        if (!IsPlay)
        {
            return;
        }
        VideoType videoType = CurrentVideoType;
        // PlaySetPause has already cleared the pause flag, so the Pause = false below returns at
        // its equality check and does not call Play on the control.
        Ins.PlaySetPause(false);
        if (string.IsNullOrEmpty(url))
        {
            return;
        }
        Pause = false;
        player.m_Loop = false;
        // Reattaches the single sphere to the player on every start, because PlayFullVideo3D,
        // PlayerModel's callers and CloseSphere can leave it detached.
        BSphereApplyToMesh.Player = this.player;
        if ( videoType== VideoType.ASSET_TYPE_NORMAL_VIDEO)
        {
            PlayNormalVideo(url);
        }
        else if (videoType == VideoType.ASSET_TYPE_VR_VIDEO)
        {
            PlayFullVideo(url);
        }
        else if (videoType == VideoType.ASSET_TYPE_VR_VIDEO_UP_DOWN_3D)
        {
            PlayFullVideo3D(url);
        }
        else if (videoType == VideoType.ASSET_TYPE_NORMAL_VIDEO_LEFT_RIGHT_3D)
        {
            PlayLeftRightVideo3D(url);
        }
        else if (videoType == VideoType.ASSET_TYPE_VR_IMAGE)
        {
            // The background audio loops for as long as the image is shown.
            player.m_Loop = true;
            // The poster field may hold several urls separated by ';'. The last one is shown and
            // url becomes the background audio; for example, "a.jpg;b.jpg" shows b.jpg.
            string[] urls = ((ImageData)DataMgr.GetDatas(DataMgr.CurrentPlayNodeIdx, DataMgr.CurrentPlayIdx)).GetChild(DataMgr.CurrentImageIdx).Data.GetValue("posterUrl").ToString().Split(';');
            PlayFullImage(urls[urls.Length - 1], url);
        }
        else if(videoType == VideoType.ASSET_TYPE_HALF_SHPERE_3D)
        {
                PlayHalfShpere3D(url);
        }
        else if (videoType == VideoType.ASSET_TYPE_HALF_SHPERE_2D)
        {
            PlayHalfShpere2D(url);

        }else if(videoType== VideoType.ASSET_TYPE_CUBE_HORIZONTAL|| videoType == VideoType.ASSET_TYPE_CUBE_VERTICAL || videoType == VideoType.ASSET_TYPE_CUBE_LEFT_RIGHT_3D || videoType == VideoType.ASSET_TYPE_CYLINDER)
        {
            Ins.PlayerModel(url);
        }
        else
        {
            // Types without a branch, ASSET_TYPE_NORMAL_LIVE among them, end here with a log
            // entry, a dialog and a SetTips notification.
            Debug.LogError("当前视频类型为"+ CurrentVideoType+",不在可播放范围内");
            TipsFrame.Ins.SetRectTips(true, "当前视频类型为" + CurrentVideoType + ",不在可播放范围内","温馨提示","确定","取消","确定");
            Notifications.SendNotification("SetTips", "当前视频类型为" + CurrentVideoType + ",不在可播放范围内");
        }
        // currentPlayUrl records what was started, and url is cleared so that Update's next check
        // sets time back to idle.
        currentPlayUrl = url;
        url = null;
    }




    /// <summary>
    /// Sets the flag and broadcasts the change without pausing or playing either player.
    /// </summary>
    public void PlaySetPause(bool pause=false)
    {
        this.pause = pause;
        Notifications.SendNotification("PlayerPlayPuaseChange");

    }
    private GameObject sceenModel;
    [HideInInspector]
    public MediaPlayer.FileLocation fileLocation;
    [HideInInspector]
    public Texture fullImage;




    /// <summary>
    /// Flat video is drawn on the eye planes. The eye spheres and the single sphere lose their
    /// textures, and a chosen background (currentBgIdx &gt; 0) is queued through fullImage for
    /// Update to put on the single sphere.
    /// </summary>
    public void PlayNormalVideo(string url)
    {
        currentMeshRender = LPlaneMeshRender;
        LSphereMeshRender.sharedMaterial.mainTexture = null;
        RSphereMeshRender.sharedMaterial.mainTexture = null;
        BMeshRender.sharedMaterial.mainTexture = null;
        if (currentBgIdx > 0)
        {
            fullImage = Resources.Load<Texture>("VRBG_b/" + textures[currentBgIdx - 1].name);
        }
        player.m_StereoPacking = StereoPacking.None;
        if (!string.IsNullOrEmpty(url))
        {
            // An empty url, as SetVideoType passes, sets up the meshes without opening anything.
            player.OpenVideoFromFile(fileLocation, url, true);
        }

        player.Events.AddListener(delegate(MediaPlayer mplayer, MediaPlayerEvent.EventType eventType, ErrorCode errorCode) {
        });

        if (ReStartVideo != null)
        {
            ReStartVideo();
        }
    }

    /// <summary>
    /// Monoscopic 360 video on the single sphere; ForceUpdate asks its ApplyToMesh to refresh the
    /// material now instead of waiting.
    /// </summary>
    public void PlayFullVideo(string url)
    {
        currentMeshRender = BMeshRender;
        BMeshRender.sharedMaterial.mainTexture = null;
        BSphereApplyToMesh.ForceUpdate();
        CurrentSphere = both;


        player.m_StereoPacking = StereoPacking.None;
        if (!string.IsNullOrEmpty(url))
        {
            player.OpenVideoFromFile(fileLocation, url, true);

        }
        if (ReStartVideo != null)
        {
            ReStartVideo();
        }
    }

    /// <summary>
    /// true shows one eye's image to both eyes, and false restores the stereo pair. Only the
    /// right-eye side changes, and types without a branch are left alone.
    /// </summary>
    public void Set2DVideo(bool to2D)
    {
        if (CurrentVideoType == VideoType.ASSET_TYPE_NORMAL_VIDEO_LEFT_RIGHT_3D)
        {
            // Off Android the V axis stays flipped (scale -1, offset 1), as PlayLeftRightVideo3D
            // set it.
            bool android = Application.platform == RuntimePlatform.Android;
            // The left plane reads U from 0.5, so moving the right plane's offset to 0.5 makes
            // both eyes sample the same half.
            if (to2D)
            {
                //缩放到原来的50%，偏移到右眼一半的位置
                RPlaneMeshRender.sharedMaterial.SetTextureOffset("_MainTex", new Vector2(0.5f, android ? 0 : 1));
                RPlaneMeshRender.sharedMaterial.SetTextureScale("_MainTex", new Vector2(0.5f, android ? 1 : -1));
            }
            else
            {
                //缩放到原来的50%,不便宜
                RPlaneMeshRender.sharedMaterial.SetTextureOffset("_MainTex", new Vector2(0, android ? 0 : 1));
                RPlaneMeshRender.sharedMaterial.SetTextureScale("_MainTex", new Vector2(0.5f, android ? 1 : -1));
            }
        }
        else if (CurrentVideoType == VideoType.ASSET_TYPE_VR_VIDEO_UP_DOWN_3D)
        {
            if (to2D)
            {
                // Makes the right sphere sample the left eye's half, as the left sphere does.
                right.GetComponent<UpdateStereoMaterial>().ForceEyeMode= StereoEye.Left;
            }
            else
            {
                right.GetComponent<UpdateStereoMaterial>().ForceEyeMode = StereoEye.Right;
            }
        }
        else if (CurrentVideoType == VideoType.ASSET_TYPE_HALF_SHPERE_3D)
        {
            if (to2D)
            {
                // The right half-sphere's _LeftRight value and its Y rotation change together; the
                // false branch restores 1 and -90.
                RHalfSphereMR.sharedMaterial.SetFloat("_LeftRight", -1);
                RHalfSphereMR.transform.localEulerAngles = new Vector3(90, 90, 0);
            }
            else
            {
                RHalfSphereMR.sharedMaterial.SetFloat("_LeftRight", 1);
                RHalfSphereMR.transform.localEulerAngles = new Vector3(90, -90, 0);
            }
        }
        else if (CurrentVideoType == VideoType.ASSET_TYPE_CUBE_LEFT_RIGHT_3D)
        {

            // SetMesh rebuilds the right model from the newly assigned value, so both lines are
            // needed for the switch to show.
            var model = to2D ? global::PlayerModel.Model.CubeRightPlane : global::PlayerModel.Model.CubeRight;
            rightPlayerModel.model = model;
            rightPlayerModel.SetMesh();
        }

    }

    /// <summary>
    /// Top-bottom stereo 360: each eye sphere gets its own ApplyToMesh refresh. The single sphere,
    /// which OpenSplere still turns on for this type, is detached from the player and cleared.
    /// </summary>
    public void PlayFullVideo3D(string url)
    {
        currentMeshRender = BMeshRender;
        BSphereApplyToMesh.Player = null;
        CurrentSphere = left;
        BMeshRender.sharedMaterial.mainTexture = null;


        player.m_StereoPacking = StereoPacking.TopBottom;
        //左眼
        LSphereApplyToMesh.ForceUpdate();
        //右眼
        RSphereApplyToMesh.ForceUpdate();
        if (!string.IsNullOrEmpty(url))
        {
            player.OpenVideoFromFile(fileLocation, url, true);
        }
        if (ReStartVideo != null)
        {
            ReStartVideo();
        }
    }

    /// <summary>
    /// Side-by-side 3D on the eye planes. Each plane samples half the width (scale 0.5), the left
    /// plane from U 0.5 and the right plane from U 0. ReSet is raised on both plane ApplyToMesh
    /// components before the UVs are written.
    /// </summary>
    public void PlayLeftRightVideo3D(string url)
    {
        currentMeshRender = LPlaneMeshRender;
        LSphereMeshRender.sharedMaterial.mainTexture = null;
        RSphereMeshRender.sharedMaterial.mainTexture = null;
        BMeshRender.sharedMaterial.mainTexture = null;
        //平面观看

        LPlaneApplyToMesh.ReSet = true;
        RPlaneApplyToMesh.ReSet = true;
        if (Application.platform== RuntimePlatform.Android)
        {
            LPlaneMeshRender.sharedMaterial.SetTextureOffset("_MainTex",new Vector2(0.5f, 0));
            LPlaneMeshRender.sharedMaterial.SetTextureScale("_MainTex",new Vector2(0.5f, 1));

            RPlaneMeshRender.sharedMaterial.SetTextureOffset("_MainTex", new Vector2(0, 0));
            RPlaneMeshRender.sharedMaterial.SetTextureScale("_MainTex", new Vector2(0.5f, 1));
        }
        else
        {
            LPlaneMeshRender.sharedMaterial.SetTextureOffset("_MainTex",new Vector2(0.5f, 1));
            LPlaneMeshRender.sharedMaterial.SetTextureScale("_MainTex",new Vector2(0.5f, -1));

            RPlaneMeshRender.sharedMaterial.SetTextureOffset("_MainTex", new Vector2(0, 1));
            RPlaneMeshRender.sharedMaterial.SetTextureScale("_MainTex", new Vector2(0.5f, -1));
        }

        // Clearing the image url makes a late image download or load for an older url fail its
        // match, so it cannot replace the background set below.
        SetFullImageUrl();
        if (currentBgIdx > 0)
        {
            fullImage = Resources.Load<Texture>("VRBG_b/" + textures[currentBgIdx - 1].name);
        }

        player.m_StereoPacking = StereoPacking.None;
        if (!string.IsNullOrEmpty(url))
        {
            player.OpenVideoFromFile(fileLocation, url, true);
        }
        player.Events.AddListener(delegate (MediaPlayer mplayer, MediaPlayerEvent.EventType eventType, ErrorCode errorCode) {
        });

        if (ReStartVideo != null)
        {
            ReStartVideo();
        }
    }

    /// <summary>
    /// Both half-spheres are reset. On Android their V axis is flipped (scale -1, offset 1);
    /// elsewhere the materials keep the UV they already had. The left half goes to layer 15, the
    /// value SetModelView gives the left plane.
    /// </summary>
    public void PlayHalfShpere3D(string url)
    {
        currentMeshRender = LHalfSphereMR;
        LHalfSphereMR.gameObject.layer = 15;
        LHalfSphereATM.ReSet = true;
        RHalfSphereATM.ReSet = true;
        if (Application.platform == RuntimePlatform.Android)
        {
            LHalfSphereMR.sharedMaterial.SetTextureScale("_MainTex", new Vector2(1, -1));
            LHalfSphereMR.sharedMaterial.SetTextureOffset("_MainTex", new Vector2(0,1));

            RHalfSphereMR.sharedMaterial.SetTextureScale("_MainTex", new Vector2(1, -1));
            RHalfSphereMR.sharedMaterial.SetTextureOffset("_MainTex", new Vector2(0, 1));
        }

        player.m_StereoPacking = StereoPacking.None;
        if (!string.IsNullOrEmpty(url))
        {
            player.OpenVideoFromFile(fileLocation, url, true);
        }

        if (ReStartVideo != null)
        {
            ReStartVideo();
        }
    }
    /// <summary>
    /// Only the left half-sphere is used here, since OpenSplere hides the right one for the 2D
    /// type. Its layer is 17, the value PlayerModel gives models that are not left-right 3D.
    /// </summary>
    public void PlayHalfShpere2D(string url)
    {
        currentMeshRender = LHalfSphereMR;
        LHalfSphereMR.gameObject.layer = 17;
        LHalfSphereATM.ReSet = true;

        player.m_StereoPacking = StereoPacking.None;
        if (!string.IsNullOrEmpty(url))
        {
            player.OpenVideoFromFile(fileLocation, url, true);
        }

        if (ReStartVideo != null)
        {
            ReStartVideo();
        }
    }


    /// <summary>
    /// The meshes are shown at once, because there is no video frame to wait for. The audio
    /// autoplays only when the image is already cached; otherwise the DownLoaded handler in Ins
    /// starts it when the image arrives.
    /// </summary>
    public void PlayFullImage(string imageUrl, string bgmUrl)
    {
        currentMeshRender = both.GetComponent<MeshRenderer>();
        OpenSplere();
        LSphereMeshRender.sharedMaterial.mainTexture = null;
        RSphereMeshRender.sharedMaterial.mainTexture = null;
        CurrentSphere = both;

        player.m_StereoPacking = StereoPacking.None;
        player.CloseVideo();

        bool hasCache = CacheImage.GetCacheImage(imageUrl) != null;
        if (!string.IsNullOrEmpty(bgmUrl))
        {
            player.OpenVideoFromFile(fileLocation, bgmUrl, hasCache);
        }
        PlayWebImage(imageUrl);

        if (ReStartVideo != null)
        {
            ReStartVideo();
        }
    }

    /// <summary>
    /// Shows a texture on the single sphere with no media. The type becomes NONE_VIDEO, so
    /// OpenSplere turns on only that sphere; the url is cleared, so pending downloads are ignored;
    /// and the UV is reset to the full range. A null tex keeps the texture already there.
    /// </summary>
    public void PlayFullImageAsBg(Texture tex=null)
    {
        currentFullImageUrl = null;
        player.CloseVideo();
        currentMeshRender = both.GetComponent<MeshRenderer>();
        CurrentVideoType = VideoType.NONE_VIDEO;
        OpenSplere();
        LSphereMeshRender.sharedMaterial.mainTexture = null;
        RSphereMeshRender.sharedMaterial.mainTexture = null;
        lrplane.SetActive(false);
        CurrentSphere = both;
        BMeshRender.sharedMaterial.SetTextureOffset("_MainTex",Vector2.zero);
        BMeshRender.sharedMaterial.SetTextureScale("_MainTex", Vector2.one);
        if (tex!=null)
        {
            BMeshRender.sharedMaterial.mainTexture = tex;
        }
    }


    /// <summary>
    /// Uses the cached image when there is one. Otherwise it starts a download unless that url is
    /// already the one loading, and the DownLoaded handler in Ins picks up the result.
    /// VR_MaskFrame.ViewMaskOut is called only in VRUI mode.
    /// </summary>
    public void PlayWebImage(string url)
    {
        currentFullImageUrl = url;
        Texture2D tex = CacheImage.GetCacheImage(url);
        if (tex == null)
        {
            if (CacheImage.currentLoadUrl.CompareTo(url)!=0)
            {
                CacheImage.RefreshDownLoad(new string[] { url });
            }

        }
        else
        {
            fullImage = tex;
            if (AppConst.uIMode == AppConst.UIMode.VRUI)
            {
                VR_MaskFrame.Ins.ViewMaskOut();
            }
        }
    }

    /// <summary>
    /// Cube and cylinder types share this path. The right model is active only for
    /// CUBE_LEFT_RIGHT_3D, and the left model gets layer 15 in that case and 17 otherwise.
    /// </summary>
    public void PlayerModel(string url)
    {
        currentMeshRender = CubeMeshRender;

        CubeMeshRender.sharedMaterial.mainTexture = null;
        // Detaches the eye spheres from the player so that only the model shows the video.
        LSphereApplyToMesh.Player = null;
        RSphereApplyToMesh.Player = null;
        CurrentSphere = both;
        player.m_StereoPacking = StereoPacking.None;
        if (!string.IsNullOrEmpty(url))
        {
            player.OpenVideoFromFile(fileLocation, url, true);
        }

        rightPlayerModel.gameObject.SetActive(this.CurrentVideoType == VideoType.ASSET_TYPE_CUBE_LEFT_RIGHT_3D);
        leftPlayerModel.gameObject.layer = CurrentVideoType == VideoType.ASSET_TYPE_CUBE_LEFT_RIGHT_3D ? 15 : 17;

        if (CurrentVideoType== VideoType.ASSET_TYPE_CUBE_HORIZONTAL)
        {
            leftPlayerModel.model = global::PlayerModel.Model.CubeHorizontal;
        }else if(CurrentVideoType== VideoType.ASSET_TYPE_CUBE_VERTICAL)
        {
            leftPlayerModel.model = global::PlayerModel.Model.CubeVertical;
        }else if (CurrentVideoType == VideoType.ASSET_TYPE_CUBE_LEFT_RIGHT_3D)
        {
            leftPlayerModel.model = global::PlayerModel.Model.CubeLeft;
            rightPlayerModel.model = global::PlayerModel.Model.CubeRight;
        }else if (CurrentVideoType == VideoType.ASSET_TYPE_CYLINDER)
        {
            leftPlayerModel.model = global::PlayerModel.Model.Cylinder;
        }


        if (ReStartVideo != null)
        {
            ReStartVideo();
        }
    }

    /// <summary>
    /// The end-of-play upload runs only if something was playing, and before IsPlay is cleared.
    /// Clearing IsPlay also stops a queued Play retry before it opens anything and makes
    /// FirstFrameReady close media that is still loading.
    /// </summary>
    public void Close()
    {
        if (IsPlay) ClientCommond.PlayEndUpLoad();
        IsPlay = false;
        SetVideoUrl();
        player.Stop();
        player.CancelInvoke();
        player.CloseVideo();
        CloseSphere();
        normalPLayerBg.SetActive(false);
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        sceenModel?.SetActive(false);
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Coroutine download that drops its result if currentFullImageUrl changed while it waited. On
    /// success it hands the texture to Update through fullImage and starts the player; the request
    /// is disposed by the using block.
    /// </summary>
    IEnumerator GetWebImage2(string url)
    {
        currentFullImageUrl = url;
        using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(url))
        {

            yield return uwr.SendWebRequest();
            if (currentFullImageUrl == url)
            {
                if (uwr.error != null)
                {
                    Debug.Log(uwr.error);
                }
                else
                {
                    fullImage = DownloadHandlerTexture.GetContent(uwr);
                    VR_MaskFrame.Ins.ViewMaskOut();
                    player.Play();
                }
            }
        }
    }

    /// <summary>
    /// Sets up left-right 3D and shows the meshes immediately instead of at FirstFrameReady.
    /// </summary>
    public void TTT(string s)
    {
        PlayLeftRightVideo3D(s);
        OpenSplere();
    }
    /// <summary>
    /// Hides every display mesh and disables the sphere ApplyToMesh components; openBg leaves only
    /// the single sphere visible.
    /// </summary>
    public void CloseSphere(bool openBg=false)
    {
        left.SetActive(false);
        right.SetActive(false);
        both.SetActive(openBg);
        plane.SetActive(false);
        lrplane.SetActive(false);
        playerModelObj.SetActive(false);
        HalfSphere.gameObject.SetActive(false);
        BSphereApplyToMesh.enabled = false;
        LSphereApplyToMesh.enabled = false;
        RSphereApplyToMesh.enabled = false;
        BSphereApplyToMesh.Player = null;
    }
    /// <summary>
    /// Turns on exactly the meshes for CurrentVideoType. For example, VR_VIDEO_UP_DOWN_3D turns on
    /// left, right and both with only the two eye ApplyToMesh components enabled, while
    /// NORMAL_VIDEO turns on both and lrplane with none of them enabled.
    /// </summary>
    public void OpenSplere()
    {
        left.SetActive(CurrentVideoType == VideoType.ASSET_TYPE_VR_VIDEO_UP_DOWN_3D);
        right.SetActive(CurrentVideoType == VideoType.ASSET_TYPE_VR_VIDEO_UP_DOWN_3D);
        both.SetActive(CurrentVideoType == VideoType.ASSET_TYPE_VR_VIDEO || CurrentVideoType == VideoType.ASSET_TYPE_VR_VIDEO_UP_DOWN_3D || CurrentVideoType == VideoType.ASSET_TYPE_VR_IMAGE|| CurrentVideoType == VideoType.ASSET_TYPE_NORMAL_VIDEO || CurrentVideoType == VideoType.NONE_VIDEO|| CurrentVideoType== VideoType.ASSET_TYPE_NORMAL_VIDEO_LEFT_RIGHT_3D);
        lrplane.SetActive(CurrentVideoType == VideoType.ASSET_TYPE_NORMAL_VIDEO_LEFT_RIGHT_3D|| CurrentVideoType== VideoType.ASSET_TYPE_NORMAL_VIDEO);
        playerModelObj.SetActive(CurrentVideoType == VideoType.ASSET_TYPE_CUBE_HORIZONTAL || CurrentVideoType == VideoType.ASSET_TYPE_CUBE_VERTICAL ||CurrentVideoType == VideoType.ASSET_TYPE_CUBE_LEFT_RIGHT_3D||CurrentVideoType == VideoType.ASSET_TYPE_CYLINDER);
        HalfSphere.SetActive(CurrentVideoType == VideoType.ASSET_TYPE_HALF_SHPERE_2D || CurrentVideoType == VideoType.ASSET_TYPE_HALF_SHPERE_3D);
        RHalfSphereMR.gameObject.SetActive(CurrentVideoType == VideoType.ASSET_TYPE_HALF_SHPERE_3D);
        BSphereApplyToMesh.enabled = CurrentVideoType == VideoType.ASSET_TYPE_VR_VIDEO;
        LSphereApplyToMesh.enabled = CurrentVideoType == VideoType.ASSET_TYPE_VR_VIDEO_UP_DOWN_3D;
        RSphereApplyToMesh.enabled = CurrentVideoType == VideoType.ASSET_TYPE_VR_VIDEO_UP_DOWN_3D;
        if (CurrentVideoType == VideoType.ASSET_TYPE_VR_VIDEO)
            BSphereApplyToMesh.Player = player;


        // Flat types show the home screen model when no background is chosen (currentBgIdx 0),
        // passing 0 to its _VideoType for normal video and 2 otherwise. With a background chosen,
        // the model is hidden and the planes go back to layers 15 and 16.
        if (CurrentVideoType== VideoType.ASSET_TYPE_NORMAL_VIDEO_LEFT_RIGHT_3D|| CurrentVideoType== VideoType.ASSET_TYPE_NORMAL_VIDEO|| CurrentVideoType == VideoType.ASSET_TYPE_NORMAL_LIVE)
        {
            if (currentBgIdx == 0)
            {
                SetModelView(true);
                int id = CurrentVideoType == VideoType.ASSET_TYPE_NORMAL_VIDEO ? 0 : 2;
                HomeModel.PlayScreenLeft.sharedMaterial.SetInt("_VideoType", id);
                HomeModel.PlayScreenRight.sharedMaterial.SetInt("_VideoType", id);
            }
            else
            {
                SetModelView(false);
            }
        }
        else
        {
            sceenModel?.SetActive(false);
        }
    }

    /// <summary>
    /// Each frame runs the trial check, the remaining time, the Play clock and then any pending
    /// background texture, in that order. It returns early while player.Control is null, so none of
    /// these run before then.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.S))
        {
            Debug.LogError(BMeshRender.sharedMaterial.GetFloat("Stereo"));
        }
        if (player.Control == null)
            return;
        ChackTime();
        if (player.Control.CanPlay())
        {
            float currentTime = Ins.player.Control.GetCurrentTimeMs();
            float duration = Ins.player.Info.GetDurationMs();
            // Remaining time in seconds; for example, a duration of 120000 ms at 30000 ms gives
            // 90. The value is -1 while the control cannot play.
            remainingTime = (duration - currentTime) / 1000f;

        }
        else
        {
            remainingTime = -1;
        }

        if (Input.GetKeyDown(KeyCode.T))
        {
            LSphereMeshRender.material.DisableKeyword("STEREO_CUSTOM_UV");
            LSphereMeshRender.material.EnableKeyword("STEREO_TOP_BOTTOM");
            LSphereMeshRender.material.DisableKeyword("STEREO_LEFT_RIGHT");
            LSphereMeshRender.material.DisableKeyword("MONOSCOPIC");

            RSphereMeshRender.material.DisableKeyword("STEREO_CUSTOM_UV");
            RSphereMeshRender.material.EnableKeyword("STEREO_TOP_BOTTOM");
            RSphereMeshRender.material.DisableKeyword("STEREO_LEFT_RIGHT");
            RSphereMeshRender.material.DisableKeyword("MONOSCOPIC");
            Helper.SetupStereoEyeModeMaterial(LSphereMeshRender.material, StereoEye.Left);
            Helper.SetupStereoEyeModeMaterial(RSphereMeshRender.material, StereoEye.Right);
        }

        // Advances the Play clock only while a request is in flight, that is, not at -1 and not at
        // the idle value 2. After 0.2 s it goes idle if nothing is queued; otherwise it calls
        // Play, which starts the queued url once time reaches 0.3.
        if (time != -1&&time!=2)
        {
            time += Time.deltaTime;
            if (time>0.2f)
            {
                if (url==null)
                {
                    time = 2;
                }
                else
                {
                    Play();
                }
            }
        }
        // Applies a background image handed over by a callback once, then frees unused assets;
        // clearing fullImage makes the next frame skip this.
        if (fullImage!=null)
        {
            BMeshRender.sharedMaterial.mainTexture = fullImage;

            Resources.UnloadUnusedAssets();
            fullImage = null;
        }

    }
    /// <summary>
    /// Opens the url as given for the plane child renderer, without the ReStartVideo callback,
    /// without changing which meshes are active, and without going through the Play clock.
    /// </summary>
    public void PlayLocalVideo(string url)
    {
        currentMeshRender = plane.transform.GetChild(0).GetComponent<MeshRenderer>();
        LSphereMeshRender.sharedMaterial.mainTexture = null;
        RSphereMeshRender.sharedMaterial.mainTexture = null;
        player.m_StereoPacking = StereoPacking.None;

        player.OpenVideoFromFile(fileLocation, url, true);

    }




    /// <summary>
    /// Sets the type and prepares its meshes and UVs by calling the matching Play* method with an
    /// empty url, so no file opens. Types without a branch only update CurrentVideoType. Because
    /// CurrentVideoType already equals vType at the cube check, mixing the two names there selects
    /// the same types.
    /// </summary>
    public void SetVideoType(VideoType vType)
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        CurrentVideoType = vType;
        if (vType == VideoType.ASSET_TYPE_NORMAL_VIDEO)
        {
            PlayNormalVideo("");
        }
        else if (vType == VideoType.ASSET_TYPE_VR_VIDEO)
        {
            PlayFullVideo("");
        }
        else if (vType == VideoType.ASSET_TYPE_VR_VIDEO_UP_DOWN_3D)
        {
            PlayFullVideo3D("");
        }
        else if (vType == VideoType.ASSET_TYPE_NORMAL_VIDEO_LEFT_RIGHT_3D)
        {
            PlayLeftRightVideo3D("");
        }
        else if (vType == VideoType.ASSET_TYPE_VR_IMAGE)
        {
            PlayFullImage("", "");
        }
        else if (vType == VideoType.ASSET_TYPE_CUBE_HORIZONTAL||CurrentVideoType == VideoType.ASSET_TYPE_CUBE_VERTICAL || CurrentVideoType == VideoType.ASSET_TYPE_CUBE_LEFT_RIGHT_3D || CurrentVideoType == VideoType.ASSET_TYPE_CYLINDER)
        {
            PlayerModel("");
        }
    }

    /// <summary>
    /// Obsolete with error set to true, so any call to it fails to compile.
    /// </summary>
    [Obsolete("过时的",true)]
    public void LockScreen(bool locked)
    {
        if (locked == lockScreen)
        {
            return;
        }
        lockScreen = locked;

        if (locked)
        {
            VRMgr.currentView = VRMgr.CurrentView.LockScreenView;
            //锁定的时候固定屏幕, 父节点为Camera
            Ins.lrplane.transform.parent = Camera.main.transform;
            Ins.lrplane.transform.localEulerAngles = new Vector3(0, 180, 0);
            Ins.lrplane.transform.localPosition = new Vector3(0, 0, 40.7f);
            ins.both.SetActive(false);
        }
        else
        {
            //还原父节点
            Ins.lrplane.transform.parent = Ins.transform;
            Ins.lrplane.transform.localEulerAngles = new Vector3(0, -90, 0);
            Ins.lrplane.transform.localPosition = new Vector3(40, 8.3f, 0.6f);
            ins.both.SetActive(true);

            BMeshRender.sharedMaterial.mainTexture = Resources.Load<Texture>("VRBG_b/" + textures[currentBgIdx].name);
        }
    }

    private float currentSize = 1;
    /// <summary>
    /// Sets the plane size to the base (-43.2, 24.3, 1) times currentSize; with currentSize 1 the
    /// base is used as it is, and the negative X mirrors the planes.
    /// </summary>
    public void ChangeScreenSize(bool big)
    {
        lrplane.transform.localScale = new Vector3(-43.2f,24.3f,1)* currentSize;
    }

    [HideInInspector]
    public int currentBgIdx;
    [HideInInspector]
    public Texture[] textures;

    /// <summary>
    /// An empty url clears the sphere texture at once. Otherwise the loaded texture is used only if
    /// its url is still current, but action runs either way.
    /// </summary>
    public void SetFullImage(string _url, Action action=null)
    {
        currentFullImageUrl = _url;
        if (string.IsNullOrEmpty(_url))
        {
            BMeshRender.sharedMaterial.mainTexture = null;
            return;
        }

        LoadImage.Ins.ImageLoad(_url, (string backUrl, Texture tex) =>
        {
            if (backUrl == currentFullImageUrl)
            {
                fullImage = tex;
            }
            action?.Invoke();

        }
        ) ;

    }
    /// <summary>
    /// The default null makes pending image downloads and loads for any url fail their match, so
    /// they are ignored.
    /// </summary>
    public void SetFullImageUrl(string url=null)
    {
        currentFullImageUrl = url;
    }

    public void SetVideoUrl(string url = null)
    {
        currentVideoUrl = url;
    }

    /// <summary>
    /// Queued Play request; null tells Update that nothing is waiting.
    /// </summary>
    private string url;

    [HideInInspector]
    public string currentPlayUrl;
    private string currentFullImageUrl;
    private string currentVideoUrl;

    /// <summary>
    /// Does nothing until the control can play. Outside free mode the target is capped at limitTime
    /// seconds expressed in ms; for example, limitTime 300 turns a seek to 400000 into 300000. A
    /// ProjectionScreen session sends the same position to the remote controller.
    /// </summary>
    public void SeekFast(float ms)
    {
        float time = ms;
        if (!player.Control.CanPlay())
        {
            return;
        }
        if (!DataMgr.playInfo.free)
        {
            if (time> DataMgr.playInfo.limitTime*1000)
            {
                time = DataMgr.playInfo.limitTime * 1000;
            }
        }
        if (DataMgr.CurrentPlayNodeIdx == "ProjectionScreen")
        {
            VideoControl.ActiveController.VideoSeek(time);
        }
        player.Control.SeekFast(time);
    }

    /// <summary>
    /// Trial check. With totalInfo set and free off, playing past limitTime*1000+150 ms pauses and
    /// broadcasts TestPlayEnd; for example, limitTime 300 trips after 300150 ms. Pause stays true
    /// afterwards, so it fires once until playback is resumed. A seek to SeekFast's cap is not
    /// paused until playback moves 150 ms further.
    /// </summary>
    public void ChackTime()
    {
        if (DataMgr.playInfo!=null && DataMgr.playInfo.totalInfo)
        {
            if (!DataMgr.playInfo.free && player.Control.CanPlay())
            {
                if (!Pause)
                {
                    if (player.Control.GetCurrentTimeMs() > DataMgr.playInfo.limitTime * 1000+150)
                    {
                        Pause = true;
                        Notifications.SendNotification("TestPlayEnd");

                    }
                }
            }

        }

    }

    [HideInInspector]
    public float remainingTime = -1;
    /// <summary>
    /// Every value is an explicit integer. Play routes 11 of these types to a Play* method, and any
    /// other type reaches its error branch.
    /// </summary>
    public enum VideoType
    {
        NONE_VIDEO = -10,
        ASSET_TYPE_UNKNOWN = -1,
        ASSET_TYPE_NORMAL_VIDEO = 0,
        ASSET_TYPE_VR_VIDEO = 1,
        ASSET_TYPE_VR_VIDEO_UP_DOWN_3D = 2,
        ASSET_TYPE_VR_VIDEO_LEFT_RIGHT_3D = 3,
        ASSET_TYPE_NORMAL_VIDEO_UP_DOWN_3D = 4,
        ASSET_TYPE_NORMAL_VIDEO_LEFT_RIGHT_3D = 5,
        ASSET_TYPE_VR_IMAGE = 6,
        ASSET_TYPE_VR_IMAGE_UP_DOWN_3D = 7,
        ASSET_TYPE_VR_IMAGE_LEFT_RIGHT_3D = 8,
        ASSET_TYPE_NORMAL_IMAGE = 9,
        ASSET_TYPE_NORMAL_IMAGE_UP_DOWN_3D = 10,
        ASSET_TYPE_NORMAL_IMAGE_LEFT_RIGHT_3D = 11,
        ASSET_TYPE_CYLINDER = 12,
        ASSET_TYPE_CUBE_VERTICAL = 13,
        ASSET_TYPE_CUBE_HORIZONTAL = 14,
        ASSET_TYPE_CUBE_LEFT_RIGHT_3D = 15,
        ASSET_TYPE_HALF_SHPERE_3D = 16,
        ASSET_TYPE_HALF_SHPERE_2D = 17,
        ASSET_TYPE_HALF_SHPERE_2D_LIVE = 18,
        ASSET_TYPE_HALF_SHPERE_3D_LIVE = 19,
        ASSET_TYPE_VR_2D_LIVE = 20,
        ASSET_TYPE_VR_3D_LIVE = 21,
        ASSET_TYPE_NORMAL_LIVE = 22,
        VIDEO_VIEW_TYPE_PANORAMIC = 23,
        ASSET_TYPE_VR_3606MV = 24,

    }
}
