/*
 * Drives the in-headset playback control panel. When shown it displays the title, play/pause
 * state, a seek bar with time labels, volume and brightness settings and a rate picker, and it
 * steps between neighbouring items in the current playlist node. Start binds every button's click,
 * hover and press handlers once, Regester caches the volume graphics and subscribes to controller
 * view changes that open or close the panel, and Loaded runs on each opening to pick which buttons
 * appear from the enter mode and media type. Shared state lives in DataMgr (play node, play index,
 * play info) and in VRMgr.currentView, which handlers rewrite as the user moves between views.
 * Update polls the player each frame, and HandleNotifications reacts to playlist, stall, rate and
 * swipe events.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class VR_PlayerControllerFrame : BaseFrame {
    #region

    private static VR_PlayerControllerFrame ins;

    /// <summary>
    /// Finds the frame in VRMgr by its registered name on first access and caches it in ins; the
    /// cast assumes that name maps to this type.
    /// </summary>
    public static VR_PlayerControllerFrame Ins
    {
        get
        {
            if (ins == null)
            {
                ins = (VR_PlayerControllerFrame) VRMgr.GetFrame("VR_PlayerControllerFrame");
            }
            return ins;
        }
    }

    #endregion

    /// <summary>
    /// Sprites for the play button: play while the player is paused, pause while it is playing.
    /// </summary>
    [SerializeField] private Sprite play, pause;

    public UIEventListener btnPlay, btnNext, btnLast;

    public Text title;

    public UIEventListener btnBack;

    public Text currentTime, totalTime, selectTime;

    public ZSlider zSlider;

    public Image loading, imgPlay;

    private BaseData currentData;

    public UIEventListener btnLockScrren;

    /// <summary>
    /// Preview surfaces for the previous (left) and next (right) item's poster, shown while the
    /// last/next buttons are hovered.
    /// </summary>
    public RawImage left, right;

    private float remainingTime = -1;

    /// <summary>
    /// Last whole second shown by Update; -1 forces the first refresh, and an unchanged second
    /// skips the label and slider work.
    /// </summary>
    private int last = -1;

    /// <summary>
    /// True while the pointer is over the seek bar; Update then moves and fills the hover time
    /// label.
    /// </summary>
    private bool enterSlider = false;

    /// <summary>
    /// Poster URLs last requested for the left and right previews, so hovering the same neighbour
    /// again does not reload the image; reset to null when there is no neighbour.
    /// </summary>
    private string lastUrl, nextUrl;

    public GameObject ControllerObj;

    //全屏模式
    public UIEventListener btnSetting, btnResetForward, btnBackLast, btnAnthologyView;

    public GameObject PlayerControllerObj;

    public GameObject SettingObj;

    /// <summary>
    /// Volume step buttons; step i sets the device volume to (i+1)/10 of MaxVolumn.
    /// </summary>
    public UIEventListener[] volumn;

    /// <summary>
    /// Graphic on each volume button, filled in Regester and recoloured to show the selected level.
    /// </summary>
    private Graphic[] volumnPic;

    public UIEventListener quality, bright;

    public RectTransform brightFg;

    public UIEventListener btnSet;

    public Text currentRate;

    public UIEventListener btnCurrentRate;

    public GameObject ratesObj;

    public RectTransform ratesBg;

    /// <summary>
    /// Up to three rate labels; SetRatesUI fills them from the bottom, so with fewer supported
    /// rates the top slots hide.
    /// </summary>
    public Text[] rates;

    private UIEventListener[] btnRates;

    /// <summary>
    /// Set by a CombineTips notification and cleared by CurrentPlayUpdate; while set, Loaded hides
    /// the play button and SetUI flips the seek bar visibility.
    /// </summary>
    private bool needBind;

    /// <summary>
    /// View active before the panel opened, captured in Loaded before currentView becomes
    /// ControllerView; the anthology button uses it to choose which frame to close.
    /// </summary>
    private VRMgr.CurrentView lastView;

    /// <summary>
    /// SelectRate and SetVolumn are called per index so each closure captures its own i rather than
    /// the loop variable.
    /// </summary>
    private void Start() {
        imgPlay = btnPlay.transform.GetChild(0).GetChild(0).gameObject.GetComponent<Image>();

        btnRates = new UIEventListener[rates.Length];
        for (int i = 0; i < rates.Length; i++) {
            btnRates[i] = rates[i].transform.GetComponent<UIEventListener>();
            SelectRate(i);
        }

        BaseStart();

        btnBack.onClick = (eventData) => {
            // Each click handler clears ListenButtonClick; the swipe path in HandleNotifications
            // sets it back to true after invoking a click.
            VRMgr.ListenButtonClick = false;

            VRMgr.currentView = VRMgr.CurrentView.HomeView;

            VR_MaskFrame mask = VR_MaskFrame.Ins;
            // Screen is covered first; the panel and player close and the camera resets behind the
            // mask, then the list fades in and the mask lifts.
            mask.ViewMaskIn(() => {
                Close();
                DevideScreenPlayer.Ins.Close();
                CameraController.Ins.ResetCameraRotation();

                VRMgr.GetFrame("PlayerListCanvas").Active();
                VRMgr.GetFrame("PlayerListCanvas").Active();
                ((PlayerList) VRMgr.GetFrame("PlayerListCanvas")).TweenAlphaIn();
                mask.ViewMaskOut();
            }, true, false);
        };

        btnPlay.onClick = (eventData) => {
            VRMgr.ListenButtonClick = false;

            // Flips the player's pause flag and shows the play sprite when now paused, the pause
            // sprite when playing.
            bool pause = !DevideScreenPlayer.Ins.Pause;
            DevideScreenPlayer.Ins.Pause = pause;
            imgPlay.sprite = pause ? play : this.pause;
        };

        btnNext.onClick = (eventData) => {
            VRMgr.ListenButtonClick = false;

            VRMgr.currentView = VRMgr.CurrentView.PlayView;

            BaseProxy proxy = DataMgr.GetProxy(DataMgr.CurrentPlayNodeIdx);
            // Moves only while an item exists after the current index; with 5 keys and index 4 the
            // test 4 < 4 fails and a tip is shown instead.
            if (DataMgr.CurrentPlayIdx < proxy.keys.Count - 1) {
                DevideScreenPlayer.Ins.Close();
                DataMgr.CurrentPlayIdx++;
                currentData = proxy.vidoDatas[proxy.keys[DataMgr.CurrentPlayIdx]];
                if (currentData.GetVideoType() == DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE) {
                    // Image items start from their first picture.
                    DataMgr.CurrentImageIdx = 0;
                }

                VR_MaskFrame mask = VR_MaskFrame.Ins;
                // SetUI and DataMgr.Play run while the mask covers the view, then the panel closes
                // and the mask lifts.
                mask.ViewMaskIn(() => {
                    SetUI();

                    DataMgr.Play();
                    Close();
                    mask.ViewMaskOut();
                }, true, false);
            }
            else {
                Notifications.SendNotification("SetTips", "当前是最后一个视频");
            }
        };
        btnLast.onClick = (eventData) => {
            VRMgr.ListenButtonClick = false;

            VRMgr.currentView = VRMgr.CurrentView.PlayView;

            BaseProxy proxy = DataMgr.GetProxy(DataMgr.CurrentPlayNodeIdx);
            // Mirror of the next button: index 0 has no predecessor and shows a tip.
            if (DataMgr.CurrentPlayIdx > 0) {
                DevideScreenPlayer.Ins.Close();
                DataMgr.CurrentPlayIdx--;
                currentData = proxy.vidoDatas[proxy.keys[DataMgr.CurrentPlayIdx]];
                if (currentData.GetVideoType() == DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE) {
                    DataMgr.CurrentImageIdx = 0;
                }

                VR_MaskFrame mask = VR_MaskFrame.Ins;
                mask.ViewMaskIn(() => {
                    SetUI();

                    DataMgr.Play();
                    Close();
                    mask.ViewMaskOut();
                }, true, false);
            }
            else {
                Notifications.SendNotification("SetTips", "当前是第一个视频");
            }
        };

        // Hover brightens the button frame and icon, then fades in the previous item's poster on
        // the left surface.
        btnLast.onEnter = (eventData) => {
            btnLast.transform.GetChild(0).GetComponent<Graphic>().color = new Color(1, 1, 1, 1);
            btnLast.transform.GetChild(0).GetChild(0).GetComponent<Graphic>().color = new Color(1, 1, 1, 0.8f);
            if (DataMgr.CurrentPlayIdx > 0) {
                TweenAlpha ta = left.GetComponent<TweenAlpha>();
                left.color = new Color(1, 1, 1, 0);
                ta.from = 0;
                ta.to = 1;
                ta.StartTween();
                left.gameObject.SetActive(true);

                BaseProxy proxy = DataMgr.GetProxy(DataMgr.CurrentPlayNodeIdx);
                BaseData data = proxy.vidoDatas[proxy.keys[DataMgr.CurrentPlayIdx - 1]];
                // A new poster URL first shows the VRMgr background with the loading child
                // visible, then swaps in the downloaded texture and hides the loading child; the
                // object is deactivated and reactivated around each mainTexture assignment.
                if (lastUrl != data.GetPoster()) {
                    left.gameObject.SetActive(false);
                    left.material.mainTexture = VRMgr.Ins.GetBG();
                    left.gameObject.SetActive(true);
                    left.transform.GetChild(0).gameObject.SetActive(true);
                    
                    lastUrl = data.GetPoster();
                    LoadImage.Ins.ImageLoad(lastUrl, (tex) => {
                        left.gameObject.SetActive(false);
                        left.material.mainTexture = tex;
                        left.gameObject.SetActive(true);
                        left.transform.GetChild(0).gameObject.SetActive(false);
                    });
                }
            }
            else {
                // No previous item: the cached URL is cleared so a later neighbour always reloads.
                lastUrl = null;
                
                left.gameObject.SetActive(false);
            }
        };
        // Restores the dim colours and fades the preview out, deactivating it when the tween
        // completes.
        btnLast.onExit = (eventData) => {
            btnLast.transform.GetChild(0).GetComponent<Graphic>().color = new Color(1, 1, 1, 0);
            btnLast.transform.GetChild(0).GetChild(0).GetComponent<Graphic>().color = new Color(1, 1, 1, 0.4f);

            TweenAlpha ta = left.GetComponent<TweenAlpha>();
            left.color = new Color(1, 1, 1, 1);
            ta.from = 1;
            ta.to = 0;
            ta.StartTween(() => { left.gameObject.SetActive(false); });
        };
        btnLast.onDown = (eventData) => { CameraController.ClickAudio(); };
        // Same as the left preview, using the item after the current index on the right surface.
        btnNext.onEnter = (eventData) => {
            btnNext.transform.GetChild(0).GetComponent<Graphic>().color = new Color(1, 1, 1, 1);
            btnNext.transform.GetChild(0).GetChild(0).GetComponent<Graphic>().color = new Color(1, 1, 1, 0.8f);

            BaseProxy proxy = DataMgr.GetProxy(DataMgr.CurrentPlayNodeIdx);
            if (DataMgr.CurrentPlayIdx < proxy.keys.Count - 1) {
                TweenAlpha ta = right.GetComponent<TweenAlpha>();
                right.color = new Color(1, 1, 1, 0);
                ta.from = 0;
                ta.to = 1;
                ta.StartTween();
                right.gameObject.SetActive(true);

                BaseData data = proxy.vidoDatas[proxy.keys[DataMgr.CurrentPlayIdx + 1]];
                if (nextUrl != data.GetPoster()) {
                    right.gameObject.SetActive(false);
                    right.material.mainTexture = VRMgr.Ins.GetBG();
                    right.gameObject.SetActive(true);
                    right.transform.GetChild(0).gameObject.SetActive(true);
                    
                    nextUrl = data.GetPoster();
                    LoadImage.Ins.ImageLoad(nextUrl, (tex) => {
                        right.gameObject.SetActive(false);
                        right.material.mainTexture = tex;
                        right.gameObject.SetActive(true);
                        right.transform.GetChild(0).gameObject.SetActive(false);
                    });
                }

                
            }
            else {
                nextUrl = null;
                
                right.gameObject.SetActive(false);
            }
        };
        btnNext.onExit = (eventData) => {
            btnNext.transform.GetChild(0).GetComponent<Graphic>().color = new Color(1, 1, 1, 0);
            btnNext.transform.GetChild(0).GetChild(0).GetComponent<Graphic>().color = new Color(1, 1, 1, 0.4f);

            TweenAlpha ta = right.GetComponent<TweenAlpha>();
            right.color = new Color(1, 1, 1, 1);
            ta.from = 1;
            ta.to = 0;
            ta.StartTween(() => { right.gameObject.SetActive(false); });
        };
        btnNext.onDown = (eventData) => { CameraController.ClickAudio(); };

        btnPlay.onEnter = (eventData) => {
            btnPlay.transform.GetChild(0).GetComponent<Graphic>().color = new Color(1, 1, 1, 1);
            btnPlay.transform.GetChild(0).GetChild(0).GetComponent<Graphic>().color = new Color(1, 1, 1, 0.8f);
        };
        btnPlay.onExit = (eventData) => {
            btnPlay.transform.GetChild(0).GetComponent<Graphic>().color = new Color(1, 1, 1, 0);
            btnPlay.transform.GetChild(0).GetChild(0).GetComponent<Graphic>().color = new Color(1, 1, 1, 0.4f);
        };
        btnPlay.onDown = (eventData) => { CameraController.ClickAudio(); };

        btnBack.onDown = (eventData) => { CameraController.ClickAudio(); };

        // Image items swap frames directly; a video is closed behind the mask and the player type
        // reset to NONE_VIDEO before the detail background is set. currentView becomes DetailView
        // right away in both branches, before the mask callback runs.
        btnBackLast.onClick = (eventData) => {
            if (DataMgr.GetDatas().GetVideoType() == DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE) {
                VRMgr.GetFrame("VR_ImageFrame").Close();
                VRMgr.GetFrame("VR_DetailFrame").Active();
                Close();
            }
            else {
                VR_MaskFrame.Ins.ViewMaskIn(() => {
                    DevideScreenPlayer.Ins.Close();
                    VRMgr.GetFrame("VR_PlayerControllerFrame").Close();
                    VRMgr.GetFrame("VR_PlayEndFrame").Close();
                    VRMgr.GetFrame("VR_ImageFrame").Close();
                    VRMgr.GetFrame("VR_DetailFrame").Active();
                    DevideScreenPlayer.Ins.CurrentVideoType = DevideScreenPlayer.VideoType.NONE_VIDEO;
                  
                VR_DetailFrame.Ins.SetBg();
                }, true, false);
            }

            VRMgr.currentView = VRMgr.CurrentView.DetailView;
        };

        // Recentres by resetting the camera rotation and zeroing the parent rotation that Loaded
        // set.
        btnResetForward.onClick = (eventData) => {
            CameraController.Ins.ResetCameraRotation();
            transform.parent.localEulerAngles = Vector3.zero;
        };

        // The slider value is a 0..1 fraction; the seek goes to value times duration, e.g. 0.25 of
        // 120000 ms is 30000 ms. Ignored while the player cannot play.
        zSlider.OnValueChange = (value) => {
            VRMgr.ListenButtonClick = false;
            if (DevideScreenPlayer.Ins.player.Control.CanPlay()) {
                float total = DevideScreenPlayer.Ins.player.Info.GetDurationMs();
                DevideScreenPlayer.Ins.SeekFast(value * total);
            }
        };

        // Hover shows the time tooltip that Update positions; the exit handler uses ?. so a
        // missing parent tween is tolerated.
        zSlider.listener.onEnter = (eventData) => {
            zSlider.transform.GetComponentInParent<TweenPosition>().OnEnter();
            enterSlider = true;
            selectTime.transform.parent.gameObject.SetActive(true);
        };
        zSlider.listener.onExit = (eventData) => {
            zSlider.transform.GetComponentInParent<TweenPosition>()?.OnExit();
            enterSlider = false;
            selectTime.transform.parent.gameObject.SetActive(false);
        };

        btnBack.transform.GetChild(0).GetComponent<TweenPosition>().AddEventInParent(); 
        btnLast.transform.GetChild(0).GetComponent<TweenPosition>().AddEventInParent();  
        btnNext.transform.GetChild(0).GetComponent<TweenPosition>().AddEventInParent(); 
        btnPlay.transform.GetChild(0).GetComponent<TweenPosition>().AddEventInParent(); 
        
        // Lock button starts hidden; Loaded shows it only for NONE_VIDEO or left-right 3D content.
        btnLockScrren.gameObject.SetActive(false);

        // Shows the settings panel in place of the controls and reads the current device volume
        // and brightness into it.
        btnSetting.onClick = (eventData) => {
            SettingObj.SetActive(true);
            PlayerControllerObj.SetActive(false);

            SetVolumnAndBright();
        };

        for (int i = 0; i < volumn.Length; i++) {
            SetVolumn(i);
        }

        quality.onClick = (eventData) => { };
        bright.onClick = (eventData) => {
            // Hit x in the bar's local space is mapped from -40..40 to 0..1, then scaled to
            // 0..255: x = 0 gives 0.5 and brightness 127.
            float value = (bright.transform.InverseTransformPoint(RayEventMgr.hitPosition).x + 40) / 80;
            AndroidFunc.Ins.SetBright((int) (value * 255));
        };

        btnSet.onClick = (eventData) => { };

        // Per-instance material copies, so setting a poster texture on one surface leaves the
        // other and the shared material unchanged.
        Material screenMat = Instantiate(left.material);
        left.material = screenMat;

        Material screenMat1 = Instantiate(right.material);
        right.material = screenMat1;


        // If the panel was opened from ImageView, the image frame closes and lastView takes the
        // current view. Otherwise the detail frame closes if it was the source, the image frame
        // opens on the current item for image content, and the panel closes.
        btnAnthologyView.onClick = (eventData) => {
            if (lastView == VRMgr.CurrentView.ImageView) {
                VRMgr.GetFrame("VR_ImageFrame").Close();
                lastView = VRMgr.currentView;
            }
            else {
                if (lastView == VRMgr.CurrentView.DetailView) {
                    VRMgr.GetFrame("VR_DetailFrame").Close();
                }
                
                VRMgr.currentView = VRMgr.CurrentView.ImageView;
                if (DataMgr.GetDatas().GetVideoType() == DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE) {
                    ((VR_ImageFrame) VRMgr.GetFrame("VR_ImageFrame")).Active(DataMgr.GetDatas(DataMgr.CurrentPlayNodeIdx,
                        DataMgr.CurrentPlayIdx));
                }

                Close();
            }
        };

        btnCurrentRate.onClick = (eventData) => { SetRatesUI(); };
    }

    /// <summary>
    /// When the controller view turns on, the panel opens only from PlayView, ImageView, or
    /// DetailView showing an image item; when it turns off, the panel closes only if it is the
    /// active view and hands back to PlayView.
    /// </summary>
    public override void Regester() {
        base.Regester();

        // volumnPic must be filled here before any volume click or SetVolumnAndBright call, as
        // both index it.
        volumnPic = new Graphic[volumn.Length];
        for (int i = 0; i < volumn.Length; i++) {
            volumnPic[i] = volumn[i].transform.GetComponent<Graphic>();
        }

        VRMgr.ControllerViewChange += (view) => {
            if (view) {
                if (VRMgr.currentView == VRMgr.CurrentView.PlayView || (VRMgr.currentView == VRMgr.CurrentView.DetailView &&
                                                   DataMgr.GetDatas().GetVideoType() == DevideScreenPlayer.VideoType
                                                       .ASSET_TYPE_VR_IMAGE) ||
                    VRMgr.currentView == VRMgr.CurrentView.ImageView) {
                    Active();
                }
            }
            else {
                if (VRMgr.currentView == VRMgr.CurrentView.ControllerView) {
                    Close();
                    VRMgr.currentView = VRMgr.CurrentView.PlayView;
                }
            }
        };
    }

    private int MaxVolumn;

    /// <summary>
    /// Runs on each opening; data may carry a BaseData, otherwise the current DataMgr item is used.
    /// </summary>
    public override void Loaded() {
        base.Loaded();

        PlayerControllerObj.SetActive(true);
        SettingObj.SetActive(false);
        
        // Device maximum volume, read on each opening and used to scale the volume steps.
        MaxVolumn = AndroidFunc.Ins.GetMaxVolumn();

        if (VRMgr.CurrentEnterMode == VRMgr.EnterMode.VRFirstMenu)
        {
            // Back to the home list is offered only when entered from the VR first menu.
            btnBack.gameObject.SetActive(true);
        }
        else
        {
            btnBack.gameObject.SetActive(false);
        }

        // Image content shows the anthology button and hides play; the back-to-detail button also
        // shows when entered from MainView.
        bool isImage = (DevideScreenPlayer.Ins.CurrentVideoType == DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE);

        btnAnthologyView.gameObject.SetActive(isImage);
        btnBackLast.gameObject.SetActive(isImage || VRMgr.CurrentEnterMode == VRMgr.EnterMode.MainView);

        VRMgr.GetFrame("VR_DetailFrame").Close();
        if (isImage) {
            VRMgr.GetFrame("VR_ImageFrame").Close();
        }

        Debug.Log(needBind);
        btnPlay.gameObject.SetActive(!isImage && !needBind);

        // Order matters: lastView must capture the view before it is overwritten with
        // ControllerView.
        lastView = VRMgr.currentView;
        VRMgr.currentView = VRMgr.CurrentView.ControllerView;

        if (data.Length != 0) {
            currentData = (BaseData) data[0];
        }
        else {
            currentData = DataMgr.GetDatas();
        }

        // Places the panel VRMgr.Distance ahead of its parent at 0.004 scale; the parent is then
        // turned to the camera-derived rotation.
        transform.localScale = Vector3.one * 0.004f;
        transform.localPosition = new Vector3(0, 0, VRMgr.Distance);

        SetUI();

        //遮罩
        VR_MaskFrame.Ins.mask.transform.parent.gameObject.SetActive(true);

        transform.parent.localEulerAngles = CameraController.Ins.ResetRotation();

        // Pairs with Set2DVideo(false) in Close.
        DevideScreenPlayer.Ins.Set2DVideo(true);

        // NONE_VIDEO and left-right 3D content get the lock button and the background-change
        // frame.
        if (DevideScreenPlayer.Ins.CurrentVideoType == DevideScreenPlayer.VideoType.NONE_VIDEO ||
            DevideScreenPlayer.Ins.CurrentVideoType == DevideScreenPlayer.VideoType.ASSET_TYPE_NORMAL_VIDEO_LEFT_RIGHT_3D) {
            btnLockScrren.gameObject.SetActive(true);
            //开始设置导入图片背景
            VRMgr.GetFrame("VR_ChangeBGFrame").Active();
        }
        else {
            btnLockScrren.gameObject.SetActive(false);
        }
    }


    public override string[] Listeners() {
        return new[] {"CurrentPlayUpdate", "TouchMove", "VideoStalled", "CurrentRateUpdate", "CombineTips" };
    }

    /// <summary>
    /// CurrentPlayUpdate replaces the item and clears needBind; VideoStalled starts or stops the
    /// spinning loading image; CombineTips sets needBind for the next SetUI.
    /// </summary>
    public override void HandleNotifications(string notificationName, params object[] data) {
        if (notificationName == "CurrentPlayUpdate") {
            needBind = false;
            currentData = (BaseData) data[0];
            SetUI();
        }
        else if (notificationName == "VideoStalled") {
            rotate = (bool) data[0];
            loading.gameObject.SetActive(rotate);
        }
        else if (notificationName == "CombineTips") {
            needBind = true;
        }

        if (notificationName == "CurrentRateUpdate")
        {
            // RateName is indexed by the current rate id from the play info.
            currentRate.text =GlobalDef.RateName[DataMgr.playInfo.currentRate];
        }

        if (notificationName == "TouchMove") {
                int direction = (int) data[0];
                int moveDirection = (int) data[1];
                // A swipe with direction 0 while playing a non-image item acts as next when
                // moveDirection is 1 and as previous for any other value, reusing the click
                // handlers with null event data.
                if (direction == 0 && DevideScreenPlayer.Ins.IsPlay) {
                    if (DevideScreenPlayer.Ins.CurrentVideoType != DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE
                        && DataMgr.GetDatas().GetVideoType() != DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE) {
                        if (moveDirection == 1) {
                            btnNext.onClick(null);
                        }
                        else {
                            btnLast.onClick(null);
                        }

                        VRMgr.ListenButtonClick = true;
                    }
                }
        }
    }

    /// <summary>
    /// Undoes Loaded's side effects: hides the mask parent, leaves 2D mode, and closes the
    /// background-change frame only if one is registered.
    /// </summary>
    public override void Close() {
        base.Close();

        VR_MaskFrame.Ins.mask.transform.parent.gameObject.SetActive(false);

        DevideScreenPlayer.Ins.Set2DVideo(false);

        if (VRMgr.Frame.ContainsKey("VR_ChangeBGFrame")) {
            VRMgr.GetFrame("VR_ChangeBGFrame").Close();
        }
    }

    private void SetUI() {
        // Refreshes the title, play icon, seek bar and rate text from currentData.
        title.text = currentData.GetName();

        bool pause = DevideScreenPlayer.Ins.Pause;
        imgPlay.sprite = pause ? play : this.pause;


        // Seek bar shows for non-live items when "not an image" differs from needBind: a video
        // without needBind shows it, an image shows it only while needBind is set, and a video
        // with needBind hides it.
        bool isPlayVideo = !currentData.IsLiveVideo() && ((currentData.GetVideoType() != DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE) != needBind);
        zSlider.transform.parent.gameObject.SetActive(isPlayVideo);
        zSlider.listener.gameObject.SetActive(isPlayVideo);

        // The rate list always closes on refresh.
        ratesObj.SetActive(false);

        if (isPlayVideo && DataMgr.playInfo!=null) {
            currentRate.text = GlobalDef.RateName[DataMgr.playInfo.currentRate];
        }
        else {
            currentRate.text = "";
        }
    }

    /// <summary>
    /// Spins the loader, moves the hover tooltip, then refreshes the time labels and slider at most
    /// once per whole second of playback.
    /// </summary>
    private void Update() {
        Rotate();

        if (enterSlider) {
            // Tooltip follows the ray hit along the bar; its text is the hovered fraction times
            // the duration.
            Vector3 hit = zSlider.transform.InverseTransformPoint(RayEventMgr.hitPosition);
            selectTime.transform.parent.localPosition = new Vector3(hit.x, 0, 0);
            float selectValue = zSlider.GetValue(hit);
            float total = DevideScreenPlayer.Ins.player.Info.GetDurationMs();
            selectTime.text = CommonFunc.FormatTime(selectValue * total);
        }

        if (DevideScreenPlayer.Ins.player.Control.CanPlay()) {
            float pos = DevideScreenPlayer.Ins.player.Control.GetCurrentTimeMs(); // 当前视频的位置（以毫秒为单位）
            int sec = Mathf.FloorToInt(pos / 1000);
            // E.g. 12000 ms and 12999 ms both floor to 12, so the second frame returns here.
            if (sec == last) return;
            last = sec;
            float total = DevideScreenPlayer.Ins.player.Info.GetDurationMs(); // 当前视频播放的时长（以毫秒为单位）

            currentTime.text = CommonFunc.FormatTime(pos); // 格式化后的当前时间
            totalTime.text = CommonFunc.FormatTime(total); // 格式化的总时间

            // Rounded up: total 60000 and pos 58500 leave 1.5 s, stored as 2.
            remainingTime = Mathf.CeilToInt((total - pos) / 1000);
            float current = pos / total;
            zSlider.SetValue(current);
            // 播放进度位置值，进度范围从0.0-1.0
        }
    }

    private bool rotate;

    public void Rotate() {
        // Turns the loading image 360 degrees per second on z while a stall is reported.
        if (!rotate) return;
        loading.transform.localEulerAngles -= new Vector3(0, 0, 360 * Time.deltaTime);
    }

    /// <summary>
    /// Binds step i: sets the device volume to round((i+1)/10 times MaxVolumn), e.g. i = 1 with
    /// MaxVolumn 15 gives 3, then marks steps 0..i as selected and the rest as unselected.
    /// </summary>
    private void SetVolumn(int i) {
        volumn[i].onClick = (eventData) => {
            AndroidFunc.Ins.SetVolumn(Mathf.RoundToInt((i + 1) * 0.1f * MaxVolumn));
            for (int j = 0; j < volumn.Length; j++) {
                if (j > i) {
                    volumnPic[j].color = new Color(1, 1, 1, 0.8f);
                }
                else {
                    volumnPic[j].color = new Color(0, 0, 0.8f, 0.8f);
                }
            }
        };
    }

    private void SetVolumnAndBright() {
        //设置亮度和音量
        int current = AndroidFunc.Ins.GetCurrentVolumn();
        // Device brightness 0..255 becomes the bar's right anchor, e.g. 51 gives 0.2.
        float percent = (float) AndroidFunc.Ins.GetBright() / 255f;
        brightFg.anchorMax = new Vector2(percent, 0.5f);

        // Converts device volume to a 0..10 step: with MaxVolumn 15 and current 9, 9/15*10 = 6, so
        // slots 0..5 light up, as slot i stands for (i+1)/10. Volume 0 lights no slot.
        int volumnI = Mathf.RoundToInt(((float) current / (float) MaxVolumn) * 10f);
        for (int i = 0; i < volumn.Length; i++) {
            if (i >= volumnI) {
                volumnPic[i].color = new Color(1, 1, 1, 0.8f);
            }
            else {
                volumnPic[i].color = new Color(0, 0, 0.8f, 0.8f);
            }
        }
    }

    /// <summary>
    /// Returns early without play info or supported rates. The background grows 20 units per rate
    /// plus 10, and labels fill from the bottom: with two rates, slot 0 hides and slots 1 and 2
    /// show rates 0 and 1.
    /// </summary>
    public void SetRatesUI() {
        if (DataMgr.playInfo == null || DataMgr.playInfo.supportRates == null ) return;

        ratesObj.SetActive(true);

        ratesBg.sizeDelta = new Vector2(ratesBg.sizeDelta.x, 10 + DataMgr.playInfo.supportRates.Count * 20);

        for (int i = 0; i < 3; i++) {
            if (i < 3 - DataMgr.playInfo.supportRates.Count) {
                rates[i].gameObject.SetActive(false);
            }
            else {
                rates[i].gameObject.SetActive(true);
                int id = i - 3 + DataMgr.playInfo.supportRates.Count;
                rates[i].text = GlobalDef.RateName[DataMgr.playInfo.supportRates[id]];
            }
        }
    }

    /// <summary>
    /// Slot i maps to rate index i - 3 + count, the mapping SetRatesUI uses to fill labels. The
    /// click requests the URL for that rate of the current asset, then closes the panel and returns
    /// to PlayView.
    /// </summary>
    private void SelectRate(int i) {
        btnRates[i].onClick = (eventData) => {
            int id = i - 3 + DataMgr.playInfo.supportRates.Count;
            ClientCommond.GetVideoURL(DataMgr.playInfo.data.GetAssetId(), DataMgr.playInfo.data.GetPoid(), DataMgr.playInfo.supportRates[id]);

            Close();
            VRMgr.currentView = VRMgr.CurrentView.PlayView;
        };
    }
}
