/*
 * Shows a panorama gallery's scenes as a paged 3 by 3 grid of cards and switches which scene is
 * displayed. Loaded takes the gallery from the frame data, resets to the first page, closes the
 * player controller frame and builds the page. The paging buttons and swipes in image view go
 * through RefreshUI, which fades out, rebuilds through _SetUI and fades back in. Clicking a card
 * stores its index in DataMgr.CurrentImageIdx and shows the full image from the cache, or starts a
 * download and waits for ImageLoaded. In play view, swipes call ChangeImage to step to the next or
 * previous scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class VR_ImageFrame : BaseFrame
{
    /// <summary>
    /// Sprites swapped into the paging buttons' first child on hover and exit.
    /// </summary>
    [SerializeField]
    private Sprite spr_enter;
    [SerializeField]
    private Sprite spr_exit;
    /// <summary>
    /// Card prefab, cloned into grid only when a page needs more cards than objs holds.
    /// </summary>
    public GameObject imageTmpObj;
    public CanvasTweenAlpha tweenAlpha;

    public GameObject grid;

    public UIEventListener btnLast;
    public UIEventListener btnNext;

    public Text pageText;
    public Text title;

    private ImageData currentdata;
    /// <summary>
    /// Zero-based page; totalPages is computed by _SetUI, so it stays 0 until the first build.
    /// </summary>
    private int currentPage = 0;
    private int totalPages;
    /// <summary>
    /// Cards are created once and reused across pages; this list only grows.
    /// </summary>
    private List<PlayerListPrefab> objs = new List<PlayerListPrefab>();
    private bool freeImage = true;
    /// <summary>
    /// Nine cards per page, three by three.
    /// </summary>
    int cols = 3;
    int rows = 3;
    /// <summary>
    /// Angle between columns, worked out on the first build only; 0 means not yet computed.
    /// </summary>
    float angle1 = 0f;
    int imageStep = 330;
    /// <summary>
    /// Taken off the frame's z before measuring its distance from the origin in _SetUI.
    /// </summary>
    private float smallOffset = .5f;

    float distance = 0f;
    Image imageLast;
    Image imageNext;

    void Start()
    {
        imageLast = btnLast.GetComponent<Image>();
        imageNext = btnNext.GetComponent<Image>();
        BaseStart();
        btnLast.onClick = (delegate (UnityEngine.EventSystems.PointerEventData eventData)
        {
            VRMgr.ListenButtonClick = false;
            // On the first page a click only clears ListenButtonClick and does nothing else.
            if(currentPage == 0)
            {
                return;
            }
            currentPage--;
            RefreshUI();
        });
        btnNext.onClick = (delegate (UnityEngine.EventSystems.PointerEventData eventData)
        {
            VRMgr.ListenButtonClick = false;
            // On the last page a click only clears ListenButtonClick.
            if (currentPage == totalPages - 1)
            {
                return;
            }
            currentPage++;
            RefreshUI();
        });

        btnLast.onEnter = (delegate (UnityEngine.EventSystems.PointerEventData eventData)
        {
            imageLast.transform.GetChild(0).GetComponent<Image>().sprite = spr_enter;
        });


        btnLast.onExit = (delegate (UnityEngine.EventSystems.PointerEventData eventData)
        {
            imageLast.transform.GetChild(0).GetComponent<Image>().sprite = spr_exit;
        });

        btnLast.onDown = (delegate (UnityEngine.EventSystems.PointerEventData eventData)
        {
            CameraController.ClickAudio();
        });

        btnNext.onEnter = (delegate (UnityEngine.EventSystems.PointerEventData eventData)
        {
            imageNext.transform.GetChild(0).GetComponent<Image>().sprite = spr_enter;
        });


        btnNext.onExit = (delegate (UnityEngine.EventSystems.PointerEventData eventData)
        {
            imageNext.transform.GetChild(0).GetComponent<Image>().sprite = spr_exit;
        });

        btnNext.onDown = (delegate (UnityEngine.EventSystems.PointerEventData eventData)
        {
            CameraController.ClickAudio();
        });

        btnLast.transform.GetChild(0).GetComponent<TweenPosition>().AddEvent();
        btnNext.transform.GetChild(0).GetComponent<TweenPosition>().AddEvent();
    }

    void Update()
    {
        
    }

    public override void Loaded()
    {
        base.Loaded();
        transform.localScale = Vector3.one * 0.004f;
        transform.localPosition = new Vector3(0, 0, VRMgr.Distance);
        transform.parent.localEulerAngles = CameraController.Ins.ResetRotation();
        VRMgr.currentView = VRMgr.CurrentView.ImageView;
        // Asks the mask view to show 40% black behind the grid.
        Notifications.SendNotification("SetMaskView", new Color(0, 0, 0, .4f));
        
        // With no data passed, the previous gallery and page are kept.
        if(data.Length > 0)
        {
            currentdata = (ImageData)data[0];
            currentPage = 0;
            freeImage = !currentdata.IsPay();
        }
        VRMgr.GetFrame("VR_PlayerControllerFrame").Close();
        SetUI();
        
    }

    public override string[] Listeners()
    {
        return new string[]{"TouchMove"};
    }

    public override void HandleNotifications(string notificationName, params object[] data)
    {
        if(notificationName == "TouchMove")
        {
            // Both values are cast to int, so the sender must pass ints.
            int direction = (int)data[0];
            int moveDirection = (int)data[1];
            

            // Swipes only act while a panorama gallery is both the current data and the type
            // playing. When direction is 0, moveDirection of 1 means forward; any other value
            // means back.
            if (direction == 0 && DevideScreenPlayer.Ins.IsPlay &&
                DevideScreenPlayer.Ins.CurrentVideoType == DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE &&
                DataMgr.GetDatas().GetVideoType() == DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE)
            {
                // In play view a swipe changes the shown scene, in image view it changes the grid
                // page, and in other views it does nothing.
                if (VRMgr.currentView == VRMgr.CurrentView.PlayView)
                {
                    ChangeImage(moveDirection == 1);
                }
                else if (VRMgr.currentView == VRMgr.CurrentView.ImageView)
                {
                    if(moveDirection == 1)
                    {
                        if (currentPage == totalPages - 1)
                        {
                            return;
                        }
                        currentPage++;
                        RefreshUI();
                    }else
                    {
                        if (currentPage == 0)
                        {
                            return;
                        }
                        currentPage--;
                        RefreshUI();
                    }
                    
                }
            }
        }
    }

    /// <summary>
    /// Re-reads the gallery from DataMgr and moves CurrentImageIdx one step within 0 to count-1. At
    /// either end it sends a tip and leaves the index alone. Otherwise it fades the mask in, closes
    /// the grid, loads the last posterUrl entry as the full image and fades the mask out once that
    /// image is set.
    /// </summary>
    void ChangeImage(bool next)
    {
        currentdata = DataMgr.GetDatas() as ImageData;
        if (next)
        {
            if (DataMgr.CurrentImageIdx < currentdata.GetChildCount() - 1)
            {
                DataMgr.CurrentImageIdx++;
            }
            else
            {
                Notifications.SendNotification("SetTips", "当前是最后一个场景");
                return;
            }
        }
        else
        {
            if (DataMgr.CurrentImageIdx > 0)
            {
                DataMgr.CurrentImageIdx--;
            }
            else
            {
                Notifications.SendNotification("SetTips", "当前是第一个场景");
                return;
            }
        }

        VR_MaskFrame maskFrame = VR_MaskFrame.Ins;
        maskFrame.ViewMaskIn(() =>
        {
            Close();
            string[] urls = (ExpandFunc.GetValue(currentdata.GetChild(DataMgr.CurrentImageIdx).Data, "posterUrl")).ToString().Split(';');
            string url = urls[urls.Length - 1];
            DevideScreenPlayer.Ins.SetFullImage(url, () => 
            {
                maskFrame.ViewMaskOut(null);
            });
        }, true, true);
    }

    void RefreshUI()
    {
        tweenAlpha.InitAlpha(1f);
        tweenAlpha.FadeOut(() =>
        {
            SetUI();
        });
    }

    public void SetUI()
    {
        // Alpha goes to 0 before the rebuild so the new cards appear through the fade-in.
        tweenAlpha.InitAlpha(0f);
        _SetUI();
        tweenAlpha.FadeIn();
    }

    void _SetUI()
    {
        if (angle1 == 0)
        {
            // Distance is the frame's horizontal distance from the origin, using x and z - 0.5,
            // divided by scale into grid units; z 2 and scale 0.004 give 1.5 / 0.004 = 375.
            distance = Vector2.Distance(new Vector2(this.transform.localPosition.x, this.transform.localPosition.z - smallOffset), Vector2.zero) / this.transform.localScale.z;
            angle1 = SetUIDircition.GetAngle(distance, imageStep);
        }
        objs.ForEach((i) =>
        {
            i.gameObject.SetActive(false);
        });
        // Cards on this page are min(9, scenes left); 20 scenes on page index 2 give min(9, 20 -
        // 18) = 2.
        int currentCount = Mathf.Min(cols * rows, currentdata.GetChildCount() - (cols * rows) * currentPage);
        for (int i = 0; i < currentCount; i++)
        {
            // Position and rotation are set only when a card is created, from its slot index, so
            // reused cards keep their place.
            if (i >= objs.Count)
            {
                GameObject obj = GameObject.Instantiate(imageTmpObj, grid.transform);
                obj.transform.localScale = Vector3.one;
                // Column is i % rows, and the row offset is (i / rows - 1) * -190, so rows sit at
                // +190, 0 and -190; i = 7 gives column 1 at y -190.
                int colIndex = i % rows;
                int offsetIndex = i / rows;
                PosAndRot data = SetUIDircition.GetPosition(distance, angle1, cols, colIndex, (offsetIndex - 1) * -190);
                obj.transform.localPosition = data.Position;
                obj.transform.localEulerAngles = data.EulerAngle;
                PlayerListPrefab pre = obj.GetComponent<PlayerListPrefab>();
                // Each card gets its own material copy, so setting one poster texture changes only
                // that card.
                Material m = GameObject.Instantiate<Material>(pre.bg.material);
                objs.Add(pre);
                pre.bg.material = m;
            }
            int idx = currentPage * (cols * rows) + i;
            BaseData scene = currentdata.GetChild(idx);
            string _imageUrl = scene.GetPoster();
            // Cards with no poster URL keep the texture their material last had.
            if (_imageUrl != null && !string.IsNullOrEmpty(_imageUrl))
            {
                LoadImgae(_imageUrl, i);
            }
            objs[i].videoName.text = scene.GetName();
            objs[i].videoName.transform.parent.GetComponent<TextTween>().ReSize();
            // Handlers are reassigned on every build and capture slot i.
            SetEvent(i);
            objs[i].gameObject.SetActive(true);
        }
        // totalPages is ceil(scenes / 9), so 20 scenes give 3 pages.
        totalPages = Mathf.CeilToInt((float)currentdata.GetChildCount() / rows / cols);
        pageText.text = (currentPage + 1) + " / " + totalPages;
        title.text = (ExpandFunc.GetValue(currentdata.Data, "titleBrief")).ToString();
    }

    void SetEvent(int i)
    {

        objs[i].btn.onDown = (delegate (UnityEngine.EventSystems.PointerEventData eventData)
        {
            CameraController.ClickAudio();
        });

        objs[i].btn.onEnter = (delegate (UnityEngine.EventSystems.PointerEventData eventData)
        {
            // The hovered card becomes the last sibling so it draws over its neighbours.
            objs[i].transform.SetSiblingIndex(grid.transform.childCount - 1);
            objs[i].tweenAlpha.from = 0f;
            objs[i].tweenAlpha.to = 1f;
            objs[i].tweenAlpha.during = .2f;
            objs[i].tweenAlpha.StartTween();
            objs[i].bg.transform.GetChild(1).gameObject.SetActive(true);
        });


        objs[i].btn.onExit = (delegate (UnityEngine.EventSystems.PointerEventData eventData)
        {
            objs[i].tweenAlpha.from = 1f;
            objs[i].tweenAlpha.to = 0f;
            objs[i].tweenAlpha.during = 0.2f;
            objs[i].tweenAlpha.StartTween();
            objs[i].bg.transform.GetChild(1).gameObject.SetActive(false);
        });

        objs[i].btn.onClick = (delegate (UnityEngine.EventSystems.PointerEventData eventData)
        {
            VR_MaskFrame maskFrame = VR_MaskFrame.Ins;
            maskFrame.ViewMaskIn(() =>
            {
                Close();
                VRMgr.currentView = VRMgr.CurrentView.PlayView;
                // currentPage is read when the click happens, so the index matches the page on
                // screen.
                DataMgr.CurrentImageIdx = currentPage * (cols * rows) + i;
                string _url = currentdata.GetChild(DataMgr.CurrentImageIdx).GetFullImage();
                Texture2D texture = CacheImage.GetCacheImage(_url);
                // On a cache miss it downloads the chosen image and the next scene's (an empty
                // string for the last scene) and subscribes ImageLoaded; the mask stays in until
                // that image arrives.
                if (texture == null)
                {
                    string _urlnext = "";
                    if ((DataMgr.CurrentImageIdx + 1) < currentdata.GetChildCount())
                    {
                        _urlnext = currentdata.GetChild(DataMgr.CurrentImageIdx + 1).GetFullImage();
                    }
                    CacheImage.RefreshDownLoad(new string[] { _url, _urlnext });
                    // Remembered so that ImageLoaded ignores other downloads that finish.
                    currentFullImage = _url;
                    CacheImage.DownLoaded += ImageLoaded;
                }else
                {
                    DevideScreenPlayer.Ins.fullImage = texture;
                    maskFrame.ViewMaskOut(null);
                }
                DataMgr.Play();
            }, true, true);
        });
        objs[i].tweenPosition.AddEvent();
    }

    string currentFullImage;
    /// <summary>
    /// Acts only for currentFullImage, then unsubscribes, so each cache miss handles one
    /// completion.
    /// </summary>
    void ImageLoaded(string url)
    {
        if (currentFullImage != url)
        {
            return;
        }
        DevideScreenPlayer.Ins.fullImage = CacheImage.GetCacheImage(url);
        VR_MaskFrame.Ins.ViewMaskOut(null);
        CacheImage.DownLoaded -= ImageLoaded;
    }

    void LoadImgae(string _imageUrl, int idx)
    {
        // Shows a placeholder texture until the poster arrives. A poster that arrives after the
        // page has changed is dropped, so it does not cover the new page's slot.
        objs[idx].bg.material.mainTexture = VRMgr.Ins.GetBG();
        // Page captured at request time for the check in the callback.
        int page = currentPage;
        LoadImage.Ins.ImageLoad(_imageUrl, (tex) =>
        {
            if (page != currentPage)
                return;
            objs[idx].bg.gameObject.SetActive(false);
            objs[idx].bg.material.mainTexture = tex;
            objs[idx].bg.gameObject.SetActive(true);
            // Hides the card's first child once its poster is applied.
            objs[idx].bg.transform.GetChild(0).gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Fades out first; base.Close and "CloseMaskView" run only after the fade ends.
    /// </summary>
    public override void Close()
    {
        tweenAlpha.FadeOut(() => 
        {
            base.Close();
            Notifications.SendNotification("CloseMaskView");
        });
    }
}
