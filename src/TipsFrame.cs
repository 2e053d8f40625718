/*
 * Shows the app's pop-up notices from one frame reached through the lazy Ins lookup: a floating
 * text notice, a save notice, a bind prompt and a dialog with two layouts. Each notice is a child
 * object switched on by its Set method. The dialog and the bind prompt go through viewRect and
 * viewBind, whose setters keep the object's active state in step with the flag. Current records
 * the Mode of the last floating notice or dialog, and CloseTips or CloseFlowTips close only when
 * the caller passes that same Mode.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TipsFrame : BaseFrame
{
    public enum Mode
    {
        None,
        NetOff
    }

    /// <summary>
    /// Shared by floating notices and dialogs, so showing one with another mode changes what the
    /// close methods act on. For example, a NetOff dialog followed by a default floating notice
    /// leaves Current at None, and CloseTips(Mode.NetOff) then keeps the dialog open.
    /// </summary>
    public Mode Current;

    Color defaultTitleColor = Color.black;
    Color defaultDescColor = Color.black;
    Color defaultBtnColor = Color.black;

    static TipsFrame ins;
    public static TipsFrame Ins
    {
        get
        {
            if (ins == null)
            {
                // The frame is found once through FrameMgr by name and cached. A null result is
                // not cached and is looked up again on the next access.
                ins = (TipsFrame)FrameMgr.GetFrame("TipsFrame");
            }
            return ins;
        }
    }

    /// <summary>
    /// 浮动提示
    /// </summary>
    public GameObject flowTips;
    public Image image;
    public Text text;
    public RectTransform textRect;
    public RectTransform bgRect;
    Parameter flowTimer = new Parameter(false);

    /// <summary>
    /// 方框提示
    /// </summary>
    public GameObject rectTips;
    public UIEventListener mask;
    public RectTransform bg;
    public Text title;
    public Text desc;
    public Button btnLeft, btnRight, btnCenter;
    public Text left, right, center;
    #region 界面展示相关
    private bool _viewRect = false;
    /// <summary>
    /// The setter also switches rectTips on or off; every dialog show and hide in this class goes
    /// through it.
    /// </summary>
    public bool viewRect
    {
        get
        {
            return _viewRect;
        }
        set
        {
            _viewRect = value;
            rectTips.SetActive(_viewRect);
        }
    }
    #endregion

    #region 保存提示
    /// <summary>
    /// 保存提示
    /// </summary>
    public GameObject SaveTips;
    public Button isSave;
    public Text sTxt;
    #endregion

    private bool _viewBind = false;
    public bool viewBind 
    {
        get 
        {
            return _viewBind; 
        }
        set 
        {
            _viewBind = value;
            bindTips.SetActive(_viewBind);
        }
    }
    public GameObject bindTips;

    /// <summary>
    /// 绑定提示
    /// </summary>
    public Button btnSure;
    public Button btnClose;

    #region 生命周期
    void Start()
    {
    }

    void Update()
    {
        
    }
    #endregion

    /// <summary>
    /// 浮动提示
    /// </summary>
    /// <param name="s">要提示的内容</param>
    /// <param name="bgCol">提示框的颜色</param>
    /// <param name="textCol">文字颜色</param>
    /// <param name="time">停留时间</param>
    public void SetFlowTips(string s, Color? bgCol = null, Color? textCol = null, float time = 3.0f, Mode mode = Mode.None)
    {
        flowTips.SetActive(true);
        Current = mode;
        text.text = s;
        int len = CommonFunc.GetTextLenth(text);
        // Width is capped at the text rect. For example, text 700 long in a 500-wide rect gives a
        // background 640 wide and 110 high.
        int screenlen = (int)(textRect.rect.xMax - textRect.rect.xMin);
        if (len > screenlen)
        {
            len = screenlen;
        }

        bgCol = new Color(31f / 255f, 31f / 255f, 31f / 255f, 1f);
        bgRect.sizeDelta = new Vector2(len + 140, 110);

        if (bgCol == null)
        {
            bgCol = Color.white;
        }
        image.color = bgCol.Value;

        textCol = new Color(1f, 1f, 1f, 1f);
        if (textCol == null)
        {
            textCol = Color.black;
        }
        text.color = textCol.Value;
        // A time of 0 or less keeps the notice up until CloseFlowTips hides it. A new notice
        // cancels the timer of the one it replaces.
        flowTimer.value = false;
        flowTimer = new Parameter(true);
        if (time > 0f)
        {
            AppConst.Delay(delegate
            {
                flowTips.SetActive(false);
            }, time, flowTimer);
        }
    }

    /// <summary>
    /// 保存提示
    /// </summary>
    /// <param name="s"></param>
    /// <param name="save"></param>
    /// <param name="time"></param>
    /// <param name="mode"></param>
    public void SetSaveTips(string s, bool save = true, float time = 3.0f, Mode mode = Mode.None)
    {
        SaveTips.SetActive(true);
        sTxt.text = s;
        isSave.interactable = save;

        // A time of 0 or less leaves the save notice up until something hides SaveTips.
        if (time > 0f)
        {
            AppConst.Delay(delegate
            {
                SaveTips.SetActive(false);
            }, time);
        }
    }

    public void SetBindTips( UnityAction sureClick = null)
    {
        viewBind = true;
        // Listeners from a previous call are removed first so handlers do not pile up. Both
        // buttons hide the prompt, and sureClick is added after the hide listener on the sure
        // button.
        btnSure.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();

        btnSure.onClick.AddListener(delegate { viewBind = false; }) ;
        btnClose.onClick.AddListener(delegate { viewBind = false; });

        if (sureClick != null)
        {
            btnSure.onClick.AddListener(sureClick);
        }
    }

    /// <summary>
    /// 方框提示
    /// </summary>
    /// <param name="isCenter">是否是中心按钮</param>
    /// <param name="desc">提示文字</param>
    /// <param name="title">标题</param>
    /// <param name="center">中心点击按钮显示</param>
    /// <param name="left">左侧按钮显示</param>
    /// <param name="right">右侧按钮显示</param>
    /// <param name="titleCol">标题颜色</param>
    /// <param name="descCol">内容颜色</param>
    /// <param name="btnCol">按钮颜色</param>
    /// <param name="centerClick">中心按钮点击事件</param>
    /// <param name="leftClick">左侧按钮点击事件</param>
    /// <param name="rightClick">右侧按钮点击事件</param>
    /// <param name="mode">事件模式，用于批量操作弹窗事件时的判定</param>
    public void SetRectTips(bool isCenter ,string desc, string title = "温馨提示", string center = "确定", string left = "取消", string right = "确定",Color? titleCol = null,Color? descCol = null,Color? btnCol= null, UnityAction centerClick = null, UnityAction leftClick = null, UnityAction rightClick = null, Mode mode = Mode.None)
    {
        // In VR UI mode the call does nothing: no dialog is shown and Current keeps its old value.
        if(AppConst.uIMode == AppConst.UIMode.VRUI)
        {
            return;
        }
        Current = mode;

        viewRect = true;
        btnCenter.gameObject.SetActive(isCenter);
        btnLeft.gameObject.SetActive(!isCenter);
        btnRight.gameObject.SetActive(!isCenter);

        this.title.text = title;
        this.desc.text = desc;

        // Height grows with the description: a preferred height of 44 gives 400, and 132 gives
        // 488.
        bg.sizeDelta = new Vector2(bg.sizeDelta.x, 400 - 44 + this.desc.preferredHeight);

        // Each color falls back to black when not given.
        var _titleCol = defaultTitleColor;
        if(titleCol != null)
        {
            _titleCol = titleCol.Value;
        }
        this.title.color = _titleCol;

        var _descCol = defaultTitleColor;
        if(descCol != null)
        {
            _descCol = descCol.Value;
        }
        this.desc.color = _descCol;

        var _btnCol = defaultBtnColor;
        if (btnCol != null)
        {
            _btnCol = btnCol.Value;
        }

        if (isCenter)
        {
            this.center.text = center;
            // Old listeners are removed so only this dialog's handlers run; the hide listener is
            // registered ahead of the caller's action.
            btnCenter.onClick.RemoveAllListeners();
            btnCenter.onClick.AddListener(delegate { viewRect = false; });
            if(centerClick != null)
            {
                btnCenter.onClick.AddListener(centerClick);
            }

            this.center.color = _btnCol;
        }
        else
        {
            this.left.text = left;
            this.right.text = right;
            btnLeft.onClick.RemoveAllListeners();
            btnRight.onClick.RemoveAllListeners();
            // Both side buttons close the dialog whatever the caller attaches.
            btnLeft.onClick.AddListener(delegate { viewRect = false; });
            btnRight.onClick.AddListener(delegate { viewRect = false; });
            if(leftClick != null)
            {
                btnLeft.onClick.AddListener(leftClick);
            }
            if (rightClick != null)
            {
                btnRight.onClick.AddListener(rightClick);
            }

            this.left.color = _btnCol;
            this.right.color = _btnCol;
        }
    }

    public void CloseTips(Mode mode = Mode.None)
    {
        // Closes only when mode matches Current; for example, a dialog shown with NetOff stays
        // open on CloseTips() with the default None.
        if(Current == mode)
        {
            viewRect = false;
        }
    }

    public void CloseFlowTips(Mode mode = Mode.None)
    {
        // Same matching rule as CloseTips, applied to the floating notice.
        if (Current == mode)
        {
            flowTips.gameObject.SetActive(false);
        }
    }
}
