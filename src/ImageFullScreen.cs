/*
 * Drives one panel of a panorama viewer: it shows one child image of an image set on a sphere, a
 * strip of thumbnails and a description, and it gates paid images behind a purchase view.
 * Initialized wires the buttons and subscribes to CacheImage.DownLoaded, so an image that finishes
 * downloading later is applied to the sphere. SetUIData loads a set and picks a child; ShowImages
 * builds the thumbnail strip; GetVideoPayData records whether paid images may be shown. Update
 * then uses the pay flags each frame to drive the loading indicator, the tips and GetVideoPlay.
 * The texture is assigned only when the set is free, or when pay data has arrived and allows
 * viewing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using LitJson;

public class ImageFullScreen : MonoBehaviour
{
    [HideInInspector]
    public int selfIdx;
    [HideInInspector]
    public Image_ChangeFrame spheres;
    [HideInInspector]
    public ImageData currentData;

    /// <summary>
    /// True when the current asset is not yet bookmarked, so the favorite button adds it;
    /// recomputed each time the more menu opens.
    /// </summary>
    private bool isAdd = true;
    /// <summary>
    /// Bookmark id used for the delete request; 0 when nothing is bookmarked.
    /// </summary>
    private int bookMarkId;
    /// <summary>
    /// Full description text from the child's "titleFull" field, kept so the expand and collapse
    /// states can re-render it.
    /// </summary>
    private string decStr = "";
    /// <summary>
    /// Starts as None, which the texture click treats like MainView and turns into UIView.
    /// </summary>
    private ViewType curViewType = ViewType.None;
    public RawImage tex;
    public DetailSettingPancel detailSettingPancel;

    public UIEventListener btnTex;
    public GameObject mask;
    public GameObject top;
    public GameObject bottom;
    public UIEventListener btnBack;
    public UIEventListener btnEye;
    public Text title;

    /// <summary>
    /// Result of SetTextWithEllipsis for the current description; the expand and collapse button
    /// only relayouts when this is true.
    /// </summary>
    private bool overflow;
    public Text desc;
    /// <summary>
    /// Collapsed anchor of the expand button, captured once in SetButtons and restored on collapse.
    /// </summary>
    private Vector2 showOffset;
    public UIEventListener btnShow;

    public ZScrollView scroll;
    public GameObject grid;
    public GameObject prefab;
    public GameObject Loading;
    /// <summary>
    /// Pool of thumbnail items; ShowImages reuses and hides them instead of destroying, so indices
    /// match child indices.
    /// </summary>
    List<ImageFullScreenTmp> tmps = new List<ImageFullScreenTmp>();
    public Text text_position;
    public Text text_SceeenCount;

    public UIEventListener btnResetRotation;
    public UIEventListener btnMore;
    public CanvasGroup btnGroup;
    public GameObject resetCenter;

    public DetailVideoFrame_Tips Tips;
    /// <summary>
    /// Child index whose full image this panel is showing or waiting for.
    /// </summary>
    int curTmpIdx = 0;
    /// <summary>
    /// Set by GetVideoPayData and cleared by ResetPayData; while false, Update keeps the loading
    /// indicator on.
    /// </summary>
    bool haveGetvideoData = false;
    /// <summary>
    /// Whether paid images may be viewed; only meaningful once haveGetvideoData is true.
    /// </summary>
    bool payImageView = false;
    bool canVideoPlay = false;
    /// <summary>
    /// Starts true so SetTip does nothing until ResetPayData or Update clears it.
    /// </summary>
    private bool haveSetTips = true;

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Mirrors payImageView once pay data has arrived, and stays false before that.
    /// </summary>
    public bool GetVideoPlay
    {
        get
        {
            return canVideoPlay;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (currentData == null)
        {
            return;
        }

        // Keeps the reset-center marker at the combined drag and sphere angle; after a reset the
        // drag angle is the negated sphere yaw, so with yaw 30 the drag z is -30 and the marker
        // reads 0.
        resetCenter.transform.localEulerAngles = new Vector3(0.0f, 0.0f, spheres.imageDragViews[selfIdx].transform.localEulerAngles.z + spheres.sphereDemo.eulerAngles.y);
        detailSettingPancel.PancelMove();

        // Pay data has arrived: free viewing hides loading at once, while paid viewing waits until
        // the current full image is in the cache.
        if (haveGetvideoData)
        {
            if (!payImageView)
            {
                if (Loading.activeSelf)
                {
                    Loading.SetActive(false);
                }
                // SetTip returns early once haveSetTips is true, so in this branch the tip is set
                // on the first frame only.
                SetTip();
                haveSetTips = true;
            }
            else if (CacheImage.GetCacheImage(currentData.GetChild(curTmpIdx).GetFullImage()) != null && Loading.activeSelf)
            {
                Loading.SetActive(false);
                SetTip();
            }
            // Video may play only when paid viewing is allowed.
            canVideoPlay = payImageView;
        }
        else
        {
            // No pay data yet: show loading and clear haveSetTips so a tip is set again once data
            // arrives.
            if (!Loading.activeSelf)
            {
                Loading.SetActive(true);
            }
            haveSetTips = false;
            canVideoPlay = false;
        }
    }

    /// <summary>
    /// Must run before SetUIData or ShowImages, since they index spheres with selfIdx.
    /// </summary>
    public void Initialized(int self, Image_ChangeFrame changeFrame)
    {
        selfIdx = self;
        spheres = changeFrame;

        SetButtons();
        FullImageView();
    }

    void SetButtons()
    {
        btnBack.onClick = (PointerEventData eventData) => {
            DevideScreenPlayer.Ins.Close();
            FrameMgr.DeactiveFrame();
        };

        btnEye.onClick = (PointerEventData eventData) =>
        {
            VRMgr.EnterVR(VRMgr.EnterMode.SinglePlayImage);
        };

        btnTex.onClick = (PointerEventData eventData) =>
        {
            if (curViewType == ViewType.BuyTeachView)
            {
                return;
            }

            // Toggles between UIView (0) and MainView (1); any other value, including None, goes
            // to UIView.
            int viewIdx = (int)curViewType == 0 ? 1 : 0;
            ViewShow((ViewType)viewIdx);
        };
        
        btnTex.onDown = (PointerEventData eventData) =>
        {
            // In MainView the drag goes to this panel's sphere; otherwise it goes to the frame.
            if (curViewType == ViewType.MainView)
            {
                spheres.imageDragViews[selfIdx].CanDrag = true;
                return;
            }

            ImageFullScreenFrame.Ins.OnDragBegin();
        };

        // Release always ends the frame drag and turns sphere dragging off, whichever branch the
        // press took.
        btnTex.onUp = (PointerEventData eventData) =>
        {
            ImageFullScreenFrame.Ins.OnDragEnd();
            spheres.imageDragViews[selfIdx].CanDrag = false;
        };

        btnResetRotation.onClick = (PointerEventData eventData) =>
          {
              // Cancels the sphere yaw so the combined angle returns to 0, as traced above at the
              // Update rotation step.
              spheres.imageDragViews[selfIdx].transform.localEulerAngles = new Vector3(0.0f, 0.0f, -spheres.sphereDemo.eulerAngles.y);
          };

        detailSettingPancel.Initialized();
        btnMore.onClick =(PointerEventData eventData) =>
        {
            if (currentData != null)
            {
                //检测图片是否被收藏
                isAdd = false == ((BookMarkProxy)DataMgr.GetProxy("BookMark")).keys.Contains(currentData.GetAssetId());
                if (!isAdd)
                {
                    BaseData bookMark = DataMgr.GetDatas("BookMark")[currentData.GetAssetId()];
                    bookMarkId = ClientCommond.GetMyBookMarkID(currentData.GetAssetId(), bookMark.Data);
                    detailSettingPancel.btnFavorite.GetComponentInChildren<Text>().text = "取消收藏";
                }
                else
                {
                    bookMarkId = 0;
                    detailSettingPancel.btnFavorite.GetComponentInChildren<Text>().text = "收藏";
                }

                // The quality sub-panel is offered only when the play info lists at least one
                // supported rate.
                detailSettingPancel.OnQualityPancelEnable = (DataMgr.playInfo.supportRates != null && DataMgr.playInfo.supportRates.Count != 0) ? true : false;
                detailSettingPancel.SetActive(true, false);
            }
        };

        detailSettingPancel.btnFavorite.onClick.AddListener(() =>
        {
            detailSettingPancel.SetActive(false, false);

            // Without a combined account the favorite request is skipped, though the panel is
            // already closed.
            if (!CommonFunc.OTTHaveCombine())
            {
                return;
            }

            if (isAdd)
            {
                ClientCommond.Isbookmark(currentData.GetAssetId(), currentData.GetName(), currentData.GetPoid(), "add");
            }
            else
            {
                ClientCommond.Isbookmark(currentData.GetAssetId(), currentData.GetName(), currentData.GetPoid(), "delete", bookMarkId);
            }
        });

        detailSettingPancel.btnCancel.onClick.AddListener(() =>
        {
            detailSettingPancel.SetActive(false, false);
        });

        // Read before any expand so it holds the collapsed position.
        showOffset = btnShow.GetComponent<RectTransform>().anchoredPosition;

        btnShow.onClick = (PointerEventData eventData) =>
        {
            if (btnShow.GetComponent<Text>().text == "展开")
            {
                // Measures the expanded height with a trailing collapse label added, then restores
                // the plain text; with preferredHeight 141 the button moves by (+170, -100) from
                // showOffset.
                if (overflow)
                {
                    desc.GetComponent<Text>().verticalOverflow = VerticalWrapMode.Overflow;
                    desc.GetComponent<RectTransform>().sizeDelta = new Vector2(800.0f, 50.0f);
                    desc.GetComponent<Text>().text = decStr + "    收起";
                    btnShow.GetComponent<RectTransform>().anchoredPosition = showOffset - new Vector2(-170.0f, desc.GetComponent<Text>().preferredHeight - 41.0f);
                    desc.GetComponent<Text>().text = decStr;
                }

                btnShow.GetComponent<Text>().text = "收起";
            }
            else
            {
                // Restores the truncated 542-wide layout and the original button position.
                if (overflow)
                {
                    desc.GetComponent<Text>().verticalOverflow = VerticalWrapMode.Truncate;
                    desc.GetComponent<RectTransform>().sizeDelta = new Vector2(542.0f, 50.0f);
                    desc.SetTextWithEllipsis(decStr);
                    btnShow.GetComponent<RectTransform>().anchoredPosition = showOffset;
                }

                btnShow.GetComponent<Text>().text = "展开";
            }
        };
    }

    void FullImageView()
    {
        // Runs after every finished download, for any url, so both branches check that the url or
        // cache entry belongs to the current child.
        CacheImage.DownLoaded += new Action<string>(delegate (string url) {
            // While the sphere has no texture, the current scene's image is used if cached;
            // otherwise a download is requested for it.
            if (spheres.render[selfIdx].sharedMaterial.mainTexture == null)
            {
                if (currentData == null)
                {
                    return;
                }
                Texture2D cacheImage = CacheImage.GetCacheImage(currentData.GetChild(curTmpIdx).GetFullImage());
                if (cacheImage != null)
                {
                    if ((currentData.IsPay() && haveGetvideoData && payImageView) || !currentData.IsPay())
                    {
                        spheres.render[selfIdx].sharedMaterial.mainTexture = cacheImage;
                    }
                    spheres.imageDragViews[selfIdx].transform.localEulerAngles = new Vector3(0.0f, 0.0f, -spheres.sphereDemo.eulerAngles.y);
                }
                else
                {
                    CacheImage.AddDownLoad(new string[1] { currentData.GetChild(curTmpIdx).GetFullImage() });
                }
            }

            // Unlike the cache branch above, an exact url match assigns the texture without the
            // pay check and restarts playback on the main panel.
            if (currentData != null && currentData.GetChild(curTmpIdx).GetFullImage().CompareTo(url) == 0)
            {
                spheres.render[selfIdx].sharedMaterial.mainTexture = CacheImage.GetCacheImage(url);
                spheres.imageDragViews[selfIdx].transform.localEulerAngles = new Vector3(0.0f, 0.0f, -spheres.sphereDemo.eulerAngles.y);
                //只有当前大图才播放视频
                if (currentData.Data == ImageFullScreenFrame.Ins.mainData.Data)
                {
                    DevideScreenPlayer.Ins.player.Play();
                }
            }
        });
    }

    public void CombineSucess()
    {
        Tips.SetFullImageTip(DetailVideoFrame_Tips.TipsType.TeachVIPBuy);
        // After combining, the tip switches to the purchase prompt and an SD video url is
        // requested for the current asset.
        ClientCommond.GetVideoURL(currentData.GetAssetId(), currentData.GetPoid(), "SD");
    }

    public void ViewPayImage()
    {
        // Ignores play info that belongs to another asset.
        if (DataMgr.playInfo.data.GetAssetId() != currentData.GetAssetId())
        {
            return;
        }
        ViewShow(payImageView ? ViewType.UIView : ViewType.BuyTeachView);
    }

    //数据刷新
    public void SetUIData(BaseData fullData = null, int idx = 0)
    {
        // A new set replaces currentData and clears the pay state; a null argument keeps the
        // current set and only switches child, as thumbnail clicks do.
        if (fullData != null)
        {
            currentData = new ImageData(fullData.NodeId, fullData.Data);
            ResetPayData();
        }
        if (currentData == null)
        {
            return;
        }

        curTmpIdx = idx;
        LoadImageByIdx(curTmpIdx);

        // The purchase view is chosen from the child's own pay flag, while texture assignment
        // checks the parent set's flag.
        BaseData childdata = currentData.GetChild(curTmpIdx);
        if (childdata.IsPay()&& !payImageView)
        {
            ViewShow(ViewType.BuyTeachView);
        }
        else
        {
            ViewShow(ViewType.UIView);
        }

        // A new set hides every thumbnail until ShowImages rebuilds them; idx must be below
        // tmps.Count here.
        if (tmps.Count != 0)
        {
            tmps.ForEach(delegate (ImageFullScreenTmp go)
            {
                if (fullData != null)
                {
                    go.gameObject.SetActive(false);
                }
                go.chosen.gameObject.SetActive(false);
            });
            tmps[idx].chosen.gameObject.SetActive(true);
        }

        title.text = childdata.GetName();

        decStr = ExpandFunc.GetValue(childdata.Data, "titleFull").ToString();
        // Renders the truncated text and records whether it overflowed; the collapsed layout below
        // is applied only in that case.
        overflow = desc.SetTextWithEllipsis(decStr);

        if (overflow)
        {
            desc.GetComponent<Text>().verticalOverflow = VerticalWrapMode.Truncate;
            desc.GetComponent<RectTransform>().sizeDelta = new Vector2(542.0f, 50.0f);
            desc.SetTextWithEllipsis(decStr);
            btnShow.GetComponent<RectTransform>().anchoredPosition = showOffset;
        }

        btnShow.GetComponent<Text>().text = "展开";

        text_position.text = currentData.Country();
        // Shows the child count followed by the scenes label.
        text_SceeenCount.text = currentData.GetChildCount() + "场景";
    }

    //回退支付状态-通常不支持看付费图片
    public void ResetPayData()
    {
        // Clearing these makes Update show loading and lets SetTip run again.
        haveGetvideoData = false;
        payImageView = false;
        haveSetTips = false;
    }

    //获取付费状态
    public void GetVideoPayData(bool canView)
    {
        // Called when pay data arrives; Update reacts to these flags on the next frame.
        haveGetvideoData = true;
        payImageView = canView;
        Debug.LogError(canView);
        if (canView)
        {
            // Uses DataMgr.CurrentImageIdx rather than curTmpIdx, so it follows the index set by
            // ShowImages or a thumbnail click.
            Texture2D fullImage = CacheImage.GetCacheImage(currentData.GetChild(DataMgr.CurrentImageIdx).GetFullImage());
            if (fullImage != null)
            {
                spheres.render[selfIdx].sharedMaterial.mainTexture = fullImage;
            }
            spheres.imageDragViews[selfIdx].transform.localEulerAngles = new Vector3(0.0f, 0.0f, -spheres.sphereDemo.eulerAngles.y);
        }
        else
        {
            ViewShow(ViewType.BuyTeachView);
        }
    }

    /// <summary>
    /// Order matters: the texture click casts UIView and MainView to 0 and 1.
    /// </summary>
    enum ViewType
    {
        UIView,
        MainView,
        BuyTeachView,
        None
    }

    /// <summary>
    /// UIView shows the camera render texture with full controls; MainView hides the overlays and
    /// dims the buttons; BuyTeachView shows the default texture with the buttons invisible.
    /// </summary>
    void ViewShow(ViewType _viewType = 0)
    {
        curViewType = _viewType;

        if (_viewType == ViewType.UIView)
        {
            tex.GetComponent<RawImage>().texture = spheres.cam[selfIdx].targetTexture;
            Tips.gameObject.SetActive(false);
            mask.SetActive(true);
            top.SetActive(true);
            bottom.SetActive(true);
            btnGroup.alpha = 1.0f;
        }
        else if (_viewType == ViewType.MainView)
        {
            mask.SetActive(false);
            top.SetActive(false);
            bottom.SetActive(false);
            btnGroup.alpha = 0.5f;
        }
        else if (_viewType == ViewType.BuyTeachView)
        {
            tex.GetComponent<RawImage>().texture = UI_Root.Ins.defaultTex;
            // The tip is shown only once pay data exists, so a not-yet-answered paid image shows
            // no tip.
            if (haveGetvideoData)
            {
                Tips.gameObject.SetActive(true);
                SetTip();
            }
            else
            {
                Tips.gameObject.SetActive(false);
            }
            mask.SetActive(true);
            top.SetActive(false);
            bottom.SetActive(false);
            btnGroup.alpha = 0.0f;
        }
    }

    public void RefreshTip(DetailVideoFrame_Tips.TipsType tipsType)
    {
        Tips.SetFullImageTip(tipsType);
    }

    public void SetTip()
    {
        // Tip text depends on whether the user has an SnCode: combine first if empty, otherwise
        // the purchase prompt.
        if (haveSetTips)
        {
            return;
        }

        if (string.IsNullOrEmpty(DataMgr.userInfo.SnCode))
        {
            Tips.SetFullImageTip(DetailVideoFrame_Tips.TipsType.CombineTips);
        }
        else
        {
            Tips.SetFullImageTip(DetailVideoFrame_Tips.TipsType.TeachVIPBuy);
        }
    }

    //展示图片
    public void ShowImages(int CurrentIdx = 0, bool closeVideo = true)
    {
        // With closeVideo false the running video and DataMgr.Play are left alone.
        if (closeVideo)
        {
            DevideScreenPlayer.Ins.player.CloseVideo();
        }

        DataMgr.CurrentImageIdx = CurrentIdx;
        // Clearing the texture lets the DownLoaded handler fill it from cache on the next download
        // event.
        spheres.render[selfIdx].sharedMaterial.mainTexture = null;
        spheres.imageDragViews[selfIdx].transform.localEulerAngles = new Vector3(0.0f, 0.0f, -spheres.sphereDemo.eulerAngles.y);
        Texture2D cacheImage = CacheImage.GetCacheImage(currentData.GetChild(DataMgr.CurrentImageIdx).GetFullImage());
        if (cacheImage != null)
        {
            if ((currentData.IsPay() && haveGetvideoData && payImageView) || !currentData.IsPay())
            {
                spheres.render[selfIdx].sharedMaterial.mainTexture = cacheImage;
            }
        }
        else
        {
            // On a cache miss this queues the download; the DownLoaded handler applies it when it
            // arrives.
            LoadImageByIdx(CurrentIdx);
        }

        if (closeVideo)
        {
            DataMgr.Play();
        }
        //加载缩略图
        tmps.ForEach(delegate (ImageFullScreenTmp i)
        {
            i.gameObject.SetActive(false);
        });
        // With no children the thumbnails stay hidden and the scroll view is not initialized.
        if (currentData.GetChildCount() == 0)
        {
            return;
        }

        // Each thumbnail takes 225 units, so 4 children give a content length of 900.
        scroll.Init(1125, 0, 0, -110, (int)(currentData.GetChildCount() * 225.0f));
        for (int i = 0; i < currentData.GetChildCount(); i++)
        {
            // Grows the pool only when there are more children than pooled items.
            if (i >= tmps.Count)
            {
                GameObject a = Instantiate(prefab, grid.transform);
                tmps.Add(a.GetComponent<ImageFullScreenTmp>());
            }
            tmps[i].gameObject.SetActive(true);
            BaseData data = currentData.GetChild(i);
            tmps[i].title.text = data.GetName();
            // Reloads the poster only when its url changed, using poUrl as the per-item cache key.
            if (data.GetPoster() != tmps[i].poUrl)
            {
                LoadImage.Ins.ImageLoad(tmps[i].image, data.GetPoster(), true);
            }
            tmps[i].poUrl = data.GetPoster();
            SelectAction(i);
        }
        if (tmps.Count != 0)
        {
            tmps.ForEach(delegate (ImageFullScreenTmp go)
              {
                  go.chosen.gameObject.SetActive(false);
              });
            // Always marks the first thumbnail, whatever CurrentIdx was passed.
            tmps[0].chosen.gameObject.SetActive(true);
        }
    }

    void SelectAction(int idx)
    {
        // The lambda captures idx, so each thumbnail keeps its own index.
        tmps[idx].btn.onClick = (PointerEventData eventData) =>
          {
              // SetUIData sets curTmpIdx to idx, so the lines below read the clicked child.
              SetUIData(null, idx);
              //显示全景
              string fUrl = currentData.GetChild(curTmpIdx).GetFullImage();
              Texture2D cacheImage = CacheImage.GetCacheImage(fUrl);
              // On a miss the current and next full images are requested together; the next url is
              // empty when the clicked child is the last.
              if (cacheImage == null)
              {
                  string fUrl2 = "";
                  if (curTmpIdx + 1 < currentData.GetChildCount())
                  {
                      fUrl2 = currentData.GetChild(curTmpIdx + 1).GetFullImage();
                  }
                  CacheImage.RefreshDownLoad(new string[2] { fUrl, fUrl2 });
              }
              else
              {
                  if ((currentData.IsPay() && haveGetvideoData && payImageView) || !currentData.IsPay())
                  {
                      spheres.render[selfIdx].sharedMaterial.mainTexture = cacheImage;
                  }
                  spheres.imageDragViews[selfIdx].transform.localEulerAngles = new Vector3(0.0f, 0.0f, -spheres.sphereDemo.eulerAngles.y);
                  // On a hit only the next image is prefetched; on the last child the url passed
                  // is empty.
                  string fUrl2 = "";
                  if (curTmpIdx + 1 < currentData.GetChildCount())
                  {
                      fUrl2 = currentData.GetChild(curTmpIdx + 1).GetFullImage();
                  }
                  CacheImage.AddDownLoad(new string[1] { fUrl2 });
              }

              // Set after the texture work, so the index GetVideoPayData reads matches the clicked
              // child when DataMgr.Play runs.
              DataMgr.CurrentImageIdx = idx;

              //看视频
              DataMgr.Play();
          };
    }

    void LoadImageByIdx(int idx)
    {
        // Shared by SetUIData and ShowImages: a cache hit is applied at once under the pay check,
        // a miss is left to the DownLoaded handler.
        Texture2D cacheImage = CacheImage.GetCacheImage(currentData.GetChild(idx).GetFullImage());
        if (cacheImage != null)
        {
            if ((currentData.IsPay() && haveGetvideoData && payImageView) || !currentData.IsPay())
            {
                spheres.render[selfIdx].sharedMaterial.mainTexture = cacheImage;
            }
            spheres.imageDragViews[selfIdx].transform.localEulerAngles = new Vector3(0.0f, 0.0f, -spheres.sphereDemo.eulerAngles.y);
        }
        else
        {
            CacheImage.AddDownLoad(new string[1] { currentData.GetChild(idx).GetFullImage() });
        }
    }
}
