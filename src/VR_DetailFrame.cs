/*
 * Shows a detail panel for one item, with poster, title, a time or scene-count line, a
 * description, and back and play buttons. Loaded takes the item from the frame's data or from
 * DataMgr, places the panel, lays out the text through SetUI and arranges the buttons by item
 * type. ImageTween takes over a list card; Update then moves, turns and resizes that card onto the
 * panel's image slot over 0.3 seconds. When the tween ends, Update loads a background for the item
 * and drives the mask frame. The back button returns the card, through the RectTransform that
 * ImageTween saved, to the player list's own ImageTween.
 */
using UnityEngine;
using UnityEngine.UI;

public class VR_DetailFrame : BaseFrame
{
    /// <summary>
    /// Cached instance, filled on first use by the Ins getter from VRMgr's frame registry.
    /// </summary>
    private static VR_DetailFrame ins;
    public static VR_DetailFrame Ins
    {
        get
        {
            if (ins == null)
            {
                // Looked up by frame name once; the cast requires the frame registered under that
                // name to be this type.
                ins = (VR_DetailFrame)VRMgr.GetFrame("VR_DetailFrame");
            }
            return ins;
        }
    }
    
    public RawImage image;
    public Text title;
    public Text time;
    public Text desc;
    public UIEventListener btnBack;
    public UIEventListener btnPlay;
    public Image imageLogo;
    Image imgBack;
    Image imgPlay;
    /// <summary>
    /// Item the panel shows; set by Loaded and replaced whenever a "CurrentPlayUpdate" notification
    /// arrives.
    /// </summary>
    public BaseData currentData;

    void Start()
    {
        // Records the image slot's layout size before the slot is hidden, as the end size for the
        // card tween in Update.
        targetSize = image.GetComponent<RectTransform>().sizeDelta;
        image.gameObject.SetActive(false);
        imgBack = btnBack.GetComponent<Image>();
        imgPlay = btnPlay.GetComponent<Image>();
        btnBack.onClick = (delegate (UnityEngine.EventSystems.PointerEventData eventData)
        {
            Close();
            ((PlayerList)VRMgr.GetFrame("PlayerListCanvas")).ImageTween(fromRectTransfrom);
            // For panorama galleries, Update starts playback of the first scene when the tween
            // ends, so leaving the panel also closes that player.
            if (currentData.GetVideoType() == DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE)
            {
                DevideScreenPlayer.Ins.Close();
            }
        });
        btnPlay.onClick = (delegate (UnityEngine.EventSystems.PointerEventData eventData)
        {
            // Marks play view and turns off VRMgr.ListenButtonClick before the mask fades in;
            // closing and playing happen only once the mask is in.
            VRMgr.currentView = VRMgr.CurrentView.PlayView;
            VRMgr.ListenButtonClick = false;
            VR_MaskFrame maskFrame = VR_MaskFrame.Ins;
            maskFrame.ViewMaskIn(() =>
            {
                Close();
                DataMgr.Play();
                // Only non-gallery items fade the mask out in this callback; for panorama
                // galleries it is not faded out here.
                if (currentData.GetVideoType() != DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE)
                {
                    maskFrame.ViewMaskOut(null);
                }
            }, true, false);
        });

        btnBack.onEnter = (delegate (UnityEngine.EventSystems.PointerEventData eventData)
        {
            // Hover sets the button's first child and that child's first child to full opacity;
            // exit drops both to 0.4 alpha.
            imgBack.transform.GetChild(0).GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
            imgBack.transform.GetChild(0).GetChild(0).GetComponent<Graphic>().color = new Color(1f, 1f, 1f, 1f);
        });
        btnBack.onExit = (delegate (UnityEngine.EventSystems.PointerEventData eventData)
        {
            imgBack.transform.GetChild(0).GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.4f);
            imgBack.transform.GetChild(0).GetChild(0).GetComponent<Graphic>().color = new Color(1f, 1f, 1f, 0.4f);
        });
        btnBack.onDown = (delegate (UnityEngine.EventSystems.PointerEventData eventData)
        {
            CameraController.ClickAudio();
        });

        btnPlay.onEnter = (delegate (UnityEngine.EventSystems.PointerEventData eventData)
        {
            imgPlay.transform.GetChild(0).GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
            imgPlay.transform.GetChild(0).GetChild(0).GetComponent<Graphic>().color = new Color(1f, 1f, 1f, 1f);
        });
        btnPlay.onExit = (delegate (UnityEngine.EventSystems.PointerEventData eventData)
        {
            imgPlay.transform.GetChild(0).GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.4f);
            imgPlay.transform.GetChild(0).GetChild(0).GetComponent<Graphic>().color = new Color(1f, 1f, 1f, 0.4f);
        });
        btnPlay.onDown = (delegate (UnityEngine.EventSystems.PointerEventData eventData)
        {
            CameraController.ClickAudio();
        });

        // Hooks the tween on each button's child; BaseStart runs last, after all handlers are
        // assigned.
        btnBack.GetComponentInChildren<TweenPosition>().AddEvent();
        btnPlay.GetComponentInChildren<TweenPosition>().AddEvent();
        BaseStart();
    }

    public override void Loaded()
    {
        base.Loaded();
        VRMgr.currentView = VRMgr.CurrentView.DetailView;
        // Data passed by whoever opened the frame wins; without it the data manager's current item
        // is shown.
        if (data.Length > 0)
        {
            currentData = (BaseData)data[0];
        }
        else
        {
            currentData = DataMgr.GetDatas();
        }

        // Scale 0.004 turns UI pixel units into world size, and the panel sits VRMgr.Distance
        // along the parent's z axis.
        transform.localScale = Vector3.one * 0.004f;
        transform.localPosition = new Vector3(0, 0, VRMgr.Distance);
        SetUI();
        // Outside SinglePlayImage mode, the player list is told which index is now current.
        if (VRMgr.CurrentEnterMode != VRMgr.EnterMode.SinglePlayImage)
        {
            ((PlayerList)VRMgr.GetFrame("PlayerListCanvas")).ChangeTweenObject(DataMgr.CurrentPlayIdx); 
        }
        // Panorama galleries hide play and center back at x 0; other types put back at -84 and
        // play at +84, 168 units apart.
        if (currentData.GetVideoType() == DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE)
        {
            btnBack.transform.localPosition = new Vector3(0, 0f, 0f);
            btnPlay.gameObject.SetActive(false);
        }
        else
        {
            btnBack.transform.localPosition = new Vector3(-84, 0f, 0f);
            btnPlay.transform.localPosition = new Vector3(84f, 0f, 0f);
            btnPlay.gameObject.SetActive(true);
        }

        // In SinglePlayImage mode ImageSetting shows the image slot and hides back; in other modes
        // it does the reverse.
        if (VRMgr.CurrentEnterMode == VRMgr.EnterMode.SinglePlayImage)
        {
            ImageSetting(true);
        }
        else
        {
            ImageSetting(false);
        }
    }

    /// <summary>
    /// Acts only for panorama galleries, closing the panel and switching to play view; other types
    /// are left as they are.
    /// </summary>
    public void ButtonClick()
    {
        if (currentData.GetVideoType() == DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE)
        {
            Close();
            VRMgr.currentView = VRMgr.CurrentView.PlayView;
        }

    }

    /// <summary>
    /// The one subscription keeps currentData in step with the item being played.
    /// </summary>
    public override string[] Listeners()
    {
        return new string[] { "CurrentPlayUpdate" };
    }
    public override void HandleNotifications(string notificationName, params object[] data)
    {
        if(notificationName == "CurrentPlayUpdate")
        {
            currentData = (BaseData)data[0];
        }
    }

    public override void Close()
    {
        base.Close();
    }

    void SetUI()
    {
        LoadImage.Ins.ImageLoad(image, this.currentData.GetPoster(), true);
        title.text = this.currentData.GetName();
        // Moves the time row's parent down by however much the title is taller than 44 units; a
        // title 88 high puts it at y -44.
        time.transform.parent.localPosition = new Vector3(0, 44f - title.preferredHeight, 0);
        // cha is the height saved when the time line is blank; it raises the description and
        // shortens the panel by the same amount.
        string descStr = null;
        float cha = 0f;
        time.transform.localPosition = new Vector3(0, -45.6f, 0f);
        // Three layouts: items under the "NormalVideo" node blank the time text, read "caption"
        // and save 38 units; panorama galleries show a scene count; all others show "runtime".
        if (DataMgr.CurrentPlayNodeIdx == "NormalVideo")
        {
            time.text = "";
            cha = 38f;
            descStr = (ExpandFunc.GetValue(currentData.Data, "caption")).ToString();
        }

        else if (currentData.GetVideoType() == DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE)
        {
            ImageData data = currentData as ImageData;
            // The scene count is at least 1 even with no children.
            time.text = (data.GetChildCount() == 0 ? 1 : data.GetChildCount()) + "场景";
            descStr = ExpandFunc.GetValue(currentData.Data, "summaryShort").ToString();
            // The time text shifts 20 right and the logo sits left of it by half the text length
            // plus 25; a length of 60 puts the logo at x -55.
            time.transform.localPosition = new Vector3(20, -45.6f, 0f);
            int timeCount = CommonFunc.GetTextLenth(time);
            imageLogo.transform.localPosition = new Vector3(timeCount / -2f - 25, 0f, 0f);
        }
        else
        {
            time.text = ExpandFunc.GetValue(currentData.Data, "runtime").ToString();
            descStr = ExpandFunc.GetValue(currentData.Data, "summaryShort").ToString();
        }
        imageLogo.gameObject.SetActive(currentData.GetVideoType() == DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE);
        // Description is cut to at most 7 lines by ExpandFunc.
        ExpandFunc.SetLimitLinesString(desc, descStr, 7, true);

        RectTransform rect = transform.GetChild(0).GetComponent<RectTransform>();
        desc.transform.localPosition = new Vector3(5f, -242f + cha, 0);
        // Panel height is description height + 604 - cha + title height beyond 44; description
        // 200, cha 38 and title 88 give 200 + 604 - 38 + 44 = 810.
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, desc.preferredHeight + 604 - cha + (title.preferredHeight - 44));
    }

    /// <summary>
    /// -1 means no tween is running; ImageTween sets 0 to start one and Update sets -1 again when
    /// it ends.
    /// </summary>
    float tweenTime = -1f;

    /// <summary>
    /// Start pose of the card being tweened, captured by ImageTween.
    /// </summary>
    Vector3 fromPos;
    Vector3 fromEuler;
    RectTransform fromRectTransfrom;

    Vector2 fromSize;
    Vector2 targetSize;

    GameObject otherFrameObj;


    /// <summary>
    /// Reparents the card under the image slot's parent at unit scale, so its position shares a
    /// space with image.transform.localPosition. It then records the start pose and size, disables
    /// the card's box, hides its play button and alpha object, and starts the tween.
    /// </summary>
    public void ImageTween(GameObject go, RectTransform rectTransform)
    {
        otherFrameObj = go;
        go.transform.parent = image.transform.parent;
        go.transform.localScale = Vector3.one;
        fromPos = go.transform.localPosition;
        fromEuler = go.transform.localEulerAngles;
        fromRectTransfrom = rectTransform;
        fromSize = fromRectTransfrom.sizeDelta;

        PlayerListPrefab playerListPrefab = go.GetComponent<PlayerListPrefab>();
        playerListPrefab.box.enabled = false;
        playerListPrefab.btnPlay.gameObject.SetActive(false);
        playerListPrefab.tweenAlpha.gameObject.SetActive(false);

        tweenTime = 0f;
    }

    public void ImageSetting(bool IsSingle)
    {
        image.gameObject.SetActive(IsSingle);
        btnBack.gameObject.SetActive(!IsSingle);
    }

    void Update()
    {
        // Runs only while tweenTime is at least 0; progress is elapsed time over 0.3 seconds,
        // clamped to 1.
        if(tweenTime > -1)
        {
            tweenTime += Time.deltaTime;
            float progress = tweenTime / 0.3f;
            if (progress > 1f)
            {
                progress = 1f;
                tweenTime = -1f;

                VR_MaskFrame maskFrame = VR_MaskFrame.Ins;
                Texture texture = null;

                // Background by type: a "VR3606" resource texture that the mask callback applies;
                // for galleries, the first scene's poster URL followed by playback; for everything
                // else, the item's own poster loaded as the full image.
                if (currentData.GetVideoType() == DevideScreenPlayer.VideoType.ASSET_TYPE_VR_3606MV)
                {
                    texture = Resources.Load<Texture>("VR3606");
                }
                else if (currentData.GetVideoType() == DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE)
                {
                    string[] urls = (ExpandFunc.GetValue((currentData as ImageData).GetChild(0).Data, "posterUrl")).ToString().Split(';');
                    // posterUrl holds ';'-separated URLs and the last one is used, so "a;b" gives
                    // "b".
                    string url = urls[urls.Length - 1];
                    DevideScreenPlayer.Ins.SetFullImageUrl(url);
                    DataMgr.Play();
                }
                else
                {
                    texture = null;
                    string[] urls = (ExpandFunc.GetValue((currentData as VideoData).Data, "posterUrl")).ToString().Split(';');
                    string url = urls[urls.Length - 1];
                    DevideScreenPlayer.Ins.SetFullImage(url, () =>
                    {
                        // Images narrower than 3000 px are dropped from the background rather than
                        // stretched over the sphere; with no image the background stays empty.
                        if (DevideScreenPlayer.Ins.fullImage != null && DevideScreenPlayer.Ins.fullImage.width < 3000)
                        {
                            DevideScreenPlayer.Ins.fullImage = null;
                        }
                        DevideScreenPlayer.Ins.CurrentVideoType = DevideScreenPlayer.VideoType.NONE_VIDEO;
                        DevideScreenPlayer.Ins.PlayFullImageAsBg(null);
                        maskFrame.ViewMaskOut(null);
                    });
                }
                
                // The mask fades in for every type, but this callback fades it out only for the
                // 3606 type; the video branch fades it out from SetFullImage's callback.
                maskFrame.ViewMaskIn(() => 
                {
                    if (currentData.GetVideoType() == DevideScreenPlayer.VideoType.ASSET_TYPE_VR_3606MV)
                    {
                        DevideScreenPlayer.Ins.CurrentVideoType = DevideScreenPlayer.VideoType.NONE_VIDEO;
                        DevideScreenPlayer.Ins.PlayFullImageAsBg(null);
                        DevideScreenPlayer.Ins.SetFullImageUrl(null);
                        if (texture != null)
                            DevideScreenPlayer.Ins.fullImage = texture;
                        maskFrame.ViewMaskOut(null);
                    }
                }, false, false);
            }

            // Straight-line move from the start position to the image slot; at progress 0.5 the
            // card is halfway.
            Vector3 pos = fromPos + progress * (image.transform.localPosition - fromPos);
            otherFrameObj.transform.localPosition = pos;

            // Maps the start Y angle into -180..180 so it turns to 0 the short way; 350 becomes
            // -10, which is -5 at progress 0.5.
            float euler = fromEuler.y;
            if (euler > 180)
                euler -= 360;
            else if (euler < -180)
                euler += 360;
            euler += progress * (0 - euler);
            otherFrameObj.transform.localEulerAngles = new Vector3(0, euler, 0);


            // The card's size moves from its own size to the slot size recorded in Start.
            Vector2 size = fromSize + progress * (targetSize - fromSize);
            fromRectTransfrom.sizeDelta = size;
        }
    }

    /// <summary>
    /// Loads the full image of the item, or of its first scene for galleries, as the background.
    /// Loaded images narrower than 3000 px are swapped for a bundled resource texture, then the
    /// mask fades out.
    /// </summary>
    public void SetBg()
    {
        BaseData data = currentData;
        if (currentData.GetVideoType() == DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE)
        {
            data = (data as ImageData).GetChild(0);
        }
        string url = data.GetFullImage();
        DevideScreenPlayer.Ins.SetFullImage(url, () =>
        {
            if (DevideScreenPlayer.Ins.fullImage != null && DevideScreenPlayer.Ins.fullImage.width < 3000)
            {
                DevideScreenPlayer.Ins.fullImage = Resources.Load<Texture>("10105347219");
            }
            DevideScreenPlayer.Ins.CurrentVideoType = DevideScreenPlayer.VideoType.NONE_VIDEO;
            DevideScreenPlayer.Ins.PlayFullImageAsBg(null);
            VR_MaskFrame maskFrame = VR_MaskFrame.Ins;
            maskFrame.ViewMaskOut(null);
        });
    }
}
