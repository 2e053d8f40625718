/*
 * Drives a detail page for a flat video: playback controls, a seek slider, a settings panel for
 * bookmark, quality and problem reports, an expandable description, and tip overlays. Active sends
 * panoramic and left-right 3D videos straight to VR playback and deactivates the frame; other
 * activations reach base.Active. Loaded reads positional arguments (video, jump time, three view
 * flags), refreshes the text, fills the lower panel and starts playback. Update polls the player
 * every frame for time labels, a pending jump and the slider. Close stores the current position in
 * a PlayInfo so Replay can reopen the frame at that point.
 */
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class DetailVideoFrame : BaseFrame
{
    public DetailVideoFrame_Tips DetailVideoFrame_Tips;
    public DetailVideoFrame_more detailVideoFrame_More;
    public DetailSettingPancel detailSettingPancel;
    public UIEventListener listener;
    public RawImage videoImage;
    public Button btnSmall;
    public Button btnMore;
    public Button btnPlay;
    public Button btnPause;
    public Image mask;
    public Button btnFullScreen;
    public Button btnEyeMode;
    public Button btnResetView;
    public GameObject resetCenter;
    public Text videoName;
    public Text videoMsg;
    public Button btnS;
    public GameObject Show;
    public GameObject desLine;
    /// <summary>
    /// Captured once in Initialized from the line's layout position; the description toggle and
    /// Loaded place the line relative to it, so repeated toggles never drift.
    /// </summary>
    private Vector3 lineOffset;
    
    //满屏
    public Text currentTime;
    public Text totalTime;
    public RawImage icon;
    public Text Company;
    public Text CompanyDesc;
    public Text videoDesc;
    public Text videoMes;
    public Text Text1;
    public Text Text2;
    public Text ShowText;
    public GameObject downOffset;
    
    
    //控制条
    public ZSlider zSlider;
    /// <summary>
    /// Whether the mask overlay and the control bar under btnSmall's parent are shown; a click on
    /// the video area flips it, and SetMaskNotView forces it false.
    /// </summary>
    private bool maskView = true;

    /// <summary>
    /// True when the current asset id is absent from the BookMark proxy keys; btnMore recomputes
    /// it, and btnFavorite uses it to choose between an add and a delete request.
    /// </summary>
    private bool isAdd = true;
    /// <summary>
    /// Teaching frame opened in Start on first use; Close closes it and clears the reference.
    /// </summary>
    BaseFrame First;

    BaseData videoData;
    private int currentId;
    /// <summary>
    /// Milliseconds to seek to once the player can play; 0 means no pending jump, and Update resets
    /// it to 0 after seeking.
    /// </summary>
    int jumpTime;
    /// <summary>
    /// When true, Close also stops the shared player; otherwise playback keeps running after the
    /// frame closes.
    /// </summary>
    private bool closeVideoWhenClose;
    private bool viewRecommond;
    private bool viewAuthology;
    /// <summary>
    /// Set when the problem-report frame opens, so the next Loaded only hides the settings panel
    /// instead of reloading the video.
    /// </summary>
    private bool isReturn;

    /// <summary>
    /// Initialized runs before SetButtons, so lineOffset is captured before any handler can move
    /// desLine.
    /// </summary>
    void Start()
    {
        Initialized();
        BaseStart();
        SetButtons();
        // The teaching frame opens only while the PlayerPrefs key is missing.
        if (!PlayerPrefs.HasKey("TeachDetail"))
        {
            First = FrameMgr.GetFrame(nameof(FirstTeachFrame));
            First.Active("TeachDetail");
        }
    }

    void Initialized()
    {
        detailSettingPancel.Initialized();
        lineOffset = desLine.transform.localPosition;
    }

    void SetButtons()
    {
        // Dragging on the video area enables DragView only for the duration of the drag.
        listener.onDrag = eventData =>
        {
            DragView.CanDrag = true;
        };
        listener.onDragEnd = eventData =>
        {
            DragView.CanDrag = false;
        };
        listener.onClick = eventData =>
        {
            maskView = !maskView;
            mask.gameObject.SetActive(maskView);
            btnSmall.transform.parent.gameObject.SetActive(maskView);
        };

        DevideScreenPlayer.Ins.player.PlayerError += () =>
        {
            DetailVideoFrame_Tips.SetTips(DetailVideoFrame_Tips.TipsType.AvproError);
        };
        
        btnEyeMode.onClick?.AddListener(() =>
        {
            VRMgr.EnterVR(VRMgr.EnterMode.SinglePlay);
        });
        
        btnSmall.onClick?.AddListener(() =>
        {
            FrameMgr.DeactiveFrame();
        });

        btnPlay.onClick?.AddListener(() =>
        {
            DevideScreenPlayer.Ins.Pause = false;
        });

        btnPause.onClick?.AddListener(() =>
        {
            DevideScreenPlayer.Ins.Pause = true;
        });

        btnResetView.onClick?.AddListener(() =>
        {
            CameraController.Ins.ResetCameraRotation();
        });
        
        // Re-reads the bookmark state on every open; for a bookmarked video it looks up the stored
        // bookmark data to get the id that the delete request needs, and the favorite label
        // switches to match. Quality is offered only when playInfo has a non-null, non-empty
        // supportRates list.
        btnMore.onClick?.AddListener(() =>
        {
            isAdd = !(DataMgr.GetProxy("BookMark") as BookMarkProxy).keys.Contains(videoData.GetAssetId());
            if (!isAdd)
            {
                BaseData data = DataMgr.GetDatas("BookMark")[videoData.GetAssetId()];
                currentId = ClientCommond.GetMyBookMarkID(videoData.GetAssetId(), data.Data);
                detailSettingPancel.btnFavorite.GetComponentInChildren<Text>().text = "取消收藏";
            }
            else
            {
                currentId = 0;
                detailSettingPancel.btnFavorite.GetComponentInChildren<Text>().text = "收藏";
            }

            detailSettingPancel.OnQualityPancelEnable =
                DataMgr.playInfo.supportRates != null && DataMgr.playInfo.supportRates.Count != 0;
            PancelVideoSettingActive(true);
        });
        
        // Both quality and btnCancel2 pass childTrans true to the panel; the other callers use the
        // default false.
        detailSettingPancel.btnQuality.onClick.AddListener(() =>
        {
            PancelVideoSettingActive(true, true);
        });

        detailSettingPancel.btnCancel2.onClick.AddListener(() =>
        {
            PancelVideoSettingActive(false, true);
        });
        
        // The panel closes first; without an OTT binding no request is sent, otherwise an add, or
        // a delete using the currentId found when the panel opened.
        detailSettingPancel.btnFavorite.onClick.AddListener(() =>
        {
            PancelVideoSettingActive(false);
            if (!CommonFunc.OTTHaveCombine())
            {
                return;
            }
            if (isAdd)
            {
                ClientCommond.Isbookmark(videoData.GetAssetId(), videoData.GetName(), videoData.GetPoid(), type:"add");
                return;
            }
            ClientCommond.Isbookmark(videoData.GetAssetId(), videoData.GetName(), videoData.GetPoid(), type:"delete", id: currentId);
        });
        
        // Invoking btnPause's onClick runs its listeners, pausing playback before the report frame
        // opens with this frame's data.
        detailSettingPancel.btnQuestion.onClick.AddListener(() =>
        {
            btnPause.onClick.Invoke();
            FrameMgr.ActiveFrame(nameof(UpLoadErrorFrame), true, data);
            isReturn = true;
        });

        detailSettingPancel.btnCancel.onClick.AddListener(() =>
        {
            PancelVideoSettingActive(false);
        });

        // Expanding pushes the lower content down by the summary's height: with preferredHeight
        // 120, downOffset moves to y -300 and desLine 120 below lineOffset; collapsing restores
        // -150 and lineOffset, and the arrow turns back from 180 to 0 degrees.
        btnS.onClick.AddListener(()=>
        {
            if (Show.activeInHierarchy)
            {
                Show.SetActive(false);
                btnS.transform.localEulerAngles = new Vector3(0,0,0);
                downOffset.transform.localPosition = new Vector3(0, -150, 0);
                desLine.transform.localPosition = lineOffset;
            }
            else
            {
                Show.SetActive(true);
                btnS.transform.localEulerAngles = new Vector3(0,0,180);
                downOffset.transform.localPosition = new Vector3(0, -180-ShowText.preferredHeight, 0);
                desLine.transform.localPosition = lineOffset + new Vector3(0, -ShowText.preferredHeight, 0);
            }
        });
        
        // The slider gives a 0..1 fraction scaled by the duration in milliseconds, so 0.25 of
        // 200000 ms seeks to 50000 ms; nothing happens until the player can play.
        zSlider.OnValueChange = value =>
        {
            if (DevideScreenPlayer.Ins.player.Control.CanPlay())
            {
                float duration = DevideScreenPlayer.Ins.player.Info.GetDurationMs();
                DevideScreenPlayer.Ins.SeekFast(value * duration);
            }
        };

        // Pressing shows the time bubble and snaps the slider to the pointer; enterSlider makes
        // Update follow the pointer and stop overwriting the slider until release.
        zSlider.listener.onDown = eventData =>
        {
            enterSlider = true;
            selectTime.transform.parent.gameObject.SetActive(true);
            zSlider.SetValue(zSlider.GetValue(Input.mousePosition));
        };
        zSlider.listener.onUp = eventData =>
        {
            enterSlider = false;
            selectTime.transform.parent.gameObject.SetActive(false);
        };

    }

    /// <summary>
    /// Only panoramic and left-right 3D videos take the VR path, which returns without base.Active;
    /// calls with no data or any other type fall through to base activation.
    /// </summary>
    public override void Active(params object[] data)
    {
        if (data.Length != 0)
        {
            var _videoData = (BaseData)data[0];
            if (_videoData.GetVideoType() == DevideScreenPlayer.VideoType.VIDEO_VIEW_TYPE_PANORAMIC ||
                _videoData.GetVideoType() == DevideScreenPlayer.VideoType.ASSET_TYPE_NORMAL_VIDEO_LEFT_RIGHT_3D)
            {
                DevideScreenPlayer.Ins.CurrentVideoType = _videoData.GetVideoType();
                ClientCommond.GetVideoURL(_videoData.GetAssetId(), _videoData.GetPoid());
                VRMgr.EnterVR(VRMgr.EnterMode.IMAXPlay);
                FrameMgr.DeactiveFrame();
                return;
            }
        }
        base.Active(data);
    }

    /// <summary>
    /// Data layout: [0] BaseData, [1] int jump in ms, [2] closeVideoWhenClose, [3] viewRecommond,
    /// [4] viewAuthology. Missing entries default to 0, false, true and true, so Active(data, 0,
    /// false, true, true) matches the defaults.
    /// </summary>
    public override void Loaded()
    {
        // Returning from the report frame skips the reload, so the current video keeps playing at
        // its position.
        if (isReturn)
        {
            isReturn = false;
            PancelVideoSettingActive(false);
            return;
        }
        base.Loaded();
        videoImage.texture = CameraController.Ins.CameraTexure;
        if (data.Length != 0)
        {
            videoData = (BaseData)data[0];
        }

        if (data.Length > 1)
        {
            jumpTime = (int)data[1];
        }
        else
        {
            jumpTime = 0;
        }
        // Defaults are reset on every load, so flags from an earlier activation never carry over.
        closeVideoWhenClose = false;
        viewRecommond = true;
        viewAuthology = true;
        if (data.Length > 2)
        {
            closeVideoWhenClose = (bool)data[2];
        }
        
        if (data.Length > 3)
        {
            viewRecommond = (bool)data[3];
        }

        if (data.Length > 4)
        {
            viewAuthology = (bool)data[4];
        }
        RefreshUI();
        zSlider.SetValue(0);
        detailVideoFrame_More.ShowAll(videoData);
        detailVideoFrame_More.SetViewData(closeVideoWhenClose, viewRecommond, viewAuthology);
        DetailVideoFrame_Tips.SetViewData(closeVideoWhenClose, viewRecommond, viewAuthology);
        btnPlay.gameObject.SetActive(DevideScreenPlayer.Ins.Pause);
        btnPause.gameObject.SetActive(!DevideScreenPlayer.Ins.Pause);
        // Only an activation that carries a video closes the player and requests a new URL; an
        // empty activation keeps the current playback.
        if (data.Length != 0)
        {
            DevideScreenPlayer.Ins.Close();
            DevideScreenPlayer.Ins.CurrentVideoType = videoData.GetVideoType();
            ClientCommond.GetVideoURL(videoData.GetAssetId(), videoData.GetPoid());
            CameraController.Ins.PlayVideo();
            DetailVideoFrame_Tips.CloseTips(DetailVideoFrame_Tips.TipsType.None);
        }
        
        // Every load starts with the description collapsed, matching the collapse branch of btnS.
        Show.SetActive(false);
        btnS.transform.localEulerAngles = new Vector3(0,0,0);
        downOffset.transform.localPosition = new Vector3(0, -150, 0);
        desLine.transform.localPosition = lineOffset;
        
        PancelVideoSettingActive(false);
    }

    /// <summary>
    /// The description and summary come from titleBrief and summaryShort in the video's JSON; the
    /// info line combines the formatted play count and the score.
    /// </summary>
    void RefreshUI()
    {
        videoDesc.text = videoData.Data.GetValue("titleBrief").ToString();
        videoMsg.text = string.Format("{0}次播放 • {1}分", CommonFunc.GetPlayCount(videoData.GetPlayCount()), videoData.GetScore());
        ShowText.text = videoData.Data.GetValue("summaryShort").ToString();
    }

    private bool enterSlider;
    void Update()
    {
        // Rotates the reset indicator about z by the main camera's yaw.
        resetCenter.transform.localEulerAngles = new Vector3(0, 0, Camera.main.transform.eulerAngles.y);
        // total starts at 0, so the clamp shows 0 until the player reports a duration, which is
        // read while total stays 0.
        currentTime.text = CommonFunc.FormatTime(Mathf.Min(DevideScreenPlayer.Ins.player.Control.GetCurrentTimeMs(), total));
        if (total == 0)
        {
            total = DevideScreenPlayer.Ins.player.Info.GetDurationMs();
            totalTime.text = CommonFunc.FormatTime(total);
        }

        // Runs the pending jump once the player can play, then clears it so the seek happens only
        // once.
        if (jumpTime != 0 && DevideScreenPlayer.Ins.player.Control.CanPlay())
        {
            DevideScreenPlayer.Ins.SeekFast(jumpTime);
            jumpTime = 0;
        }

        if (enterSlider)
        {
            float value = zSlider.GetValue(Input.mousePosition);
            // The bubble's x follows the fraction around the slider's centre: value 0.75 gives
            // (0.75 - 0.5) * 533 = 133.25.
            selectTime.transform.parent.localPosition = new Vector3((value - 0.5f) * 533, 0, 0);
            float duration = DevideScreenPlayer.Ins.player.Info.GetDurationMs();
            selectTime.text = CommonFunc.FormatTime(value * duration);
        }
        
        //更新进度条
        if (DevideScreenPlayer.Ins.player.Control.CanPlay())
        {
            float currentTimeMs = DevideScreenPlayer.Ins.player.Control.GetCurrentTimeMs();
            //该数据在当前是多少秒
            var curentSecond = Mathf.FloorToInt(currentTimeMs / 1000);
            // Labels and slider update once per whole second: at 12345 ms the second is 12, and
            // later frames up to 12999 ms return here.
            if (curentSecond == last)
            {
                return;
            }

            last = curentSecond;
            total = DevideScreenPlayer.Ins.player.Info.GetDurationMs();
            currentTime.text = CommonFunc.FormatTime(currentTimeMs);
            totalTime.text = CommonFunc.FormatTime(total);
            
            // Leaving the slider alone while pressed keeps playback from overriding the user's
            // drag.
            float sliderValue = currentTimeMs / total;
            if (!enterSlider)
            {
                zSlider.SetValue(sliderValue);  
            }
        }

        // With no network and no tip showing, a stalled player raises VideoStalled, which
        // HandleNotifications turns into a network or stall tip.
        if (!DevideScreenPlayer.Ins.player.Control.CanPlay())
        {
            if (!AppConst.NetCanArrived && DetailVideoFrame_Tips.CurrentTipsType == DetailVideoFrame_Tips.TipsType.None)
            {
                Notifications.SendNotification("VideoStalled", true);
            }
        }
    }

    void PancelVideoSettingActive(bool isActive, bool childTrans = false)
    {
        detailSettingPancel.SetActive(isActive, childTrans);
    }

    private float total;
    private int last;

    /// <summary>
    /// Unlike a click, this hides the mask but forces the control bar visible.
    /// </summary>
    void SetMaskNotView()
    {
        maskView = false;
        mask.gameObject.SetActive(maskView);
        btnSmall.transform.parent.gameObject.SetActive(true);
    }

    /// <summary>
    /// Notification names this frame receives in HandleNotifications.
    /// </summary>
    public override string[] Listeners()
    {
        return new string[]
        {
            "CurrentPlayUpdate",
            "VideoStalled",
            "PlayInfoUpdate",
            "TestPlayEnd",
            "PlayerPlayPuaseChange",
            "LeaveVR",
            "ChangeNet",
            "CombineTips",
            "OTTCombineSuccess"
        };
    }

    public override void HandleNotifications(string notificationName, params object[] data)
    {
        if (notificationName == "VideoStalled")
        {
            // data[0] true means stalled: no reachability gives a network tip with the mask
            // hidden, otherwise a stall tip; false closes both tips.
            if ((bool) data[0])
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    DetailVideoFrame_Tips.SetTips(DetailVideoFrame_Tips.TipsType.NetWorkError);
                    SetMaskNotView();
                }
                else
                {
                    DetailVideoFrame_Tips.SetTips(DetailVideoFrame_Tips.TipsType.Stalled);
                }
            }
            else
            {
                DetailVideoFrame_Tips.CloseTips(DetailVideoFrame_Tips.TipsType.Stalled);
                DetailVideoFrame_Tips.CloseTips(DetailVideoFrame_Tips.TipsType.NetWorkError);
            }

            return;
        }
        else if (notificationName == "CombineTips")
        {
            DetailVideoFrame_Tips.SetTips(DetailVideoFrame_Tips.TipsType.CombineTips);
            SetMaskNotView();
        }
        else if (notificationName == "OTTCombineSuccess")
        {
            // Only when the binding tip is showing does a successful binding re-request the URL
            // and close tips.
            if (DetailVideoFrame_Tips.CurrentTipsType == DetailVideoFrame_Tips.TipsType.CombineTips)
            {
                ClientCommond.GetVideoURL(videoData.GetAssetId(), videoData.GetPoid());
                DetailVideoFrame_Tips.CloseTips(DetailVideoFrame_Tips.TipsType.None);
            }
        }
        else if (notificationName == "PlayInfoUpdate")
        {
            // Non-free content shows the trial tip as soon as play info arrives.
            if (DataMgr.playInfo.free == false)
            {
                DetailVideoFrame_Tips.SetTips(DetailVideoFrame_Tips.TipsType.TestPlayTips);
                SetMaskNotView();
            }
        }else if (notificationName == "TestPlayEnd")
        {
            DetailVideoFrame_Tips.SetTips(DetailVideoFrame_Tips.TipsType.TeachVIPBuy);
            SetMaskNotView();
        }
        else if (notificationName == "PlayerPlayPuaseChange")
        {
            btnPlay.gameObject.SetActive(DevideScreenPlayer.Ins.Pause);
            btnPause.gameObject.SetActive(!DevideScreenPlayer.Ins.Pause);
        }
        else if (notificationName == "LeaveVR")
        {
            // Handled only while this frame's object is active; the current data is re-read from
            // DataMgr. A VR image opens the full-screen image frame, playing its first child's
            // asset when it has children; any other type only refreshes the page.
            if (gameObject.activeSelf)
            {
                videoData = DataMgr.GetDatas();
                //设置当前VRUI的播放
                if (videoData.GetVideoType() == DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE)
                {
                    var imageData = new ImageData(videoData.NodeId, videoData.Data);
                    DevideScreenPlayer.Ins.CurrentVideoType = videoData.GetVideoType();
                    DataMgr.SetSingleImageDataToList(imageData);
                    string assetID = videoData.GetAssetId();
                    if (imageData.GetChildCount() != 0)
                    {
                        assetID = imageData.GetChild(0).GetAssetId();
                    }
                    ClientCommond.GetVideoURL(assetID, videoData.GetPoid());
                    CameraController.Ins.PlayVideo();
                    FrameMgr.ActiveFrame(nameof(ImageFullScreenFrame), true, imageData);
                }
                else
                {
                    RefreshUI();
                    detailVideoFrame_More.ShowAll(videoData);
                }
               
            }
        }else if (notificationName == "ChangeNet")
        {
            // A network change retries through the tip's retry button, but only if the player
            // cannot play.
            if (!DevideScreenPlayer.Ins.player.Control.CanPlay())
            {
                DetailVideoFrame_Tips.btnRetry.onClick?.Invoke(null);
            }
        }
    }

    /// <summary>
    /// Snapshot written by Close and consumed by Replay.
    /// </summary>
    PlayInfo info;
    
    /// <summary>
    /// Restores DataMgr's play state from the snapshot and reactivates the frame at the stored
    /// position with the current flags; info is cleared, so each snapshot replays once.
    /// </summary>
    public void Replay()
    {
        DataMgr.playInfo = info;
        DataMgr.CurrentPlayNodeIdx = info.nodeId;
        DataMgr.CurrentPlayIdx = info.Idx;
        FrameMgr.ActiveFrame(nameof(DetailVideoFrame), false, info.data, (int)info.jumpTime, closeVideoWhenClose, viewRecommond, viewAuthology);
        info = null;
    }
    
    public override void Close()
    {
        base.Close();
        // Uses the live playInfo or a new one, stamped with the player's current time in ms.
        info = DataMgr.playInfo ?? new PlayInfo();
        info.jumpTime = DevideScreenPlayer.Ins.player.Control.GetCurrentTimeMs();
        if (closeVideoWhenClose)
        {
            
            DevideScreenPlayer.Ins.Close();
        }

        if (First!=null)
        {
            First.Close();
            First = null;
        }
    }

    /// <summary>
    /// Time label inside the slider's bubble; its parent is shown on press and hidden on release.
    /// </summary>
    public Text selectTime;
}
