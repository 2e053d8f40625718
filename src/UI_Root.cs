/*
 * Root of the UI: Awake registers the singleton, hides the video view and wires the share and
 * bookmark buttons. MoreBtnsActive opens a popup at a given position in add or remove mode, and
 * LateUpdate closes it on a later mouse release. OnLaterClick sends the matching add or delete
 * request. ChangeOrentationView shows a one-time orientation guide that pauses the player and
 * resumes it when the rotation animation ends or the guide is hidden. It stores the "TeachVR" key
 * so the guide is not shown again.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画面根节点
/// </summary>
public class UI_Root : MonoBehaviour {

    public static UI_Root Ins;

    public Camera UICamera;
    public Texture2D defaultTex;                        //默认加载图片

    #region vr播放页
    public GameObject videoObj;                         //播放界面
    public Transform MoreBtnsPanel;                      //更多展示
    public Button Btn_Share;                            //分享
    public Button Btn_Later;                            //稍后播放
    public Text Txt_Later;                              //稍后播放
    private BaseData chosenData;                        //播放内容
    /// <summary>
    /// true sends "add"; false sends "delete" with ID.
    /// </summary>
    private bool add = true;                            //收藏和取消收藏
    private bool closeRect;                             //关闭收藏和分享栏位

    public GameObject ModeChangeObj;                    //模式切换UI
    public RawImage ModeChangeTex;                      //模式切换贴图
    private int ID;                                     //取消收藏ID

    private bool orentationView;
    private bool playerPause;
    #endregion

    private void Awake()
    {
        Ins = this;
        videoObj.SetActive(false);
        SetButtons();
    }

    private void SetButtons()
    {
        Btn_Share.onClick.AddListener(OnShareClick);
        Btn_Later.onClick.AddListener(OnLaterClick);
    }

    private void LateUpdate()
    {
        if (Input.GetMouseButtonUp(0))
        {
            // closeRect is cleared when the popup opens, so the release that opened it is skipped.
            // Only a later release anywhere closes it, including one on the popup's own buttons,
            // whose handlers run first.
            if (this.closeRect && this.MoreBtnsPanel != null && this.MoreBtnsPanel.gameObject.activeInHierarchy)
            {
                MoreBtnsActive(false);
            }
            this.closeRect = true;
        }
    }

    #region 更多按钮   分享   收藏

    /// <summary>
    /// 激活更多View
    /// </summary>
    /// <param name="isAcitve"></param>
    public void MoreBtnsActive(bool isAcitve, BaseData data = null, Vector3 pos = default, bool isAdd = true, int dID = 0)
    {
        // Toggles the popup's parent, so the whole container shows or hides.
        MoreBtnsPanel.parent.gameObject.SetActive(isAcitve);
        if (!isAcitve)
        {
            return;
        }

        // When data is null, the previously chosen item stays, so reopening without data acts on
        // the last item.
        if (data != null)
        {
            this.chosenData = data;
        }
        this.closeRect = false;
        Txt_Later.text = isAdd ? "            收藏" : "            取消收藏";
        this.MoreBtnsPanel.position = pos;
        this.add = isAdd;
        this.ID = dID;
    }

    /// <summary>
    /// 分享
    /// </summary>
    private void OnShareClick()
    {
    }

    /// <summary>
    /// 收藏
    /// </summary>
    private void OnLaterClick()
    {
        // Does nothing unless CommonFunc.OTTHaveCombine() returns true.
        if (!CommonFunc.OTTHaveCombine())
        {
            return;
        }
        if (this.add)
        {
            ClientCommond.Isbookmark(chosenData.GetAssetId(), chosenData.GetName(), chosenData.GetPoid(), "add");
        }
        else
        {
            ClientCommond.Isbookmark(chosenData.GetAssetId(), chosenData.GetName(), chosenData.GetPoid(), "delete", ID);
        }
    }

    #endregion
    public void ChackOrentationStatus()
    {
        if (this.orentationView)
        {
            // While the guide is up, this pauses once if playback has started; playerPause
            // prevents repeat pauses.
            if (!this.playerPause && DevideScreenPlayer.Ins.player.Control.IsPlaying())
            {
                this.playerPause = true;
                DevideScreenPlayer.Ins.Pause = true;
            }
        }

    }
    public void ChangeOrentationView(bool view)
    {
        if (this.ModeChangeObj.activeSelf == view)
        {
            return;
        }
        // Once "TeachVR" is stored, the guide stays off.
        if (PlayerPrefs.HasKey("TeachVR"))
        {
            return;
        }
        this.orentationView = view;
        this.ModeChangeObj.SetActive(view);
        if (view)
        {
            this.playerPause = false;
            DevideScreenPlayer.Ins.Pause = true;
            RotationAnimationFrame.Ins.StartOrentationRotation();
            RotationAnimationFrame.Ins.OrentationRotateEnd = () =>
            {
                this.orentationView = false;
                RotationAnimationFrame.Ins.Close();
                DevideScreenPlayer.Ins.Pause = false;
                ModeChangeObj.SetActive(false);
                PlayerPrefs.SetString("TeachVR", "TeachVR");
            };

        }
        else
        {
            if (DevideScreenPlayer.Ins.player.Control.CanPlay())
            {
                DevideScreenPlayer.Ins.Pause = false;
            }
            PlayerPrefs.SetString("TeachVR", "TeachVR");
        }
        if (this.ModeChangeTex.texture == null)
        {
            // The render texture is attached the first time the guide shows and is kept
            // afterwards.
            this.ModeChangeTex.texture = RotationAnimationFrame.Ins.renderTexture;
        }

    }


}
