/*
 * Builds a VR home screen: a row of category tabs laid on an arc and a paged grid of poster tiles,
 * six columns by three rows, on a curved surface in front of the viewer. A tab click sets
 * currentNode and either asks the server for that node's list through ClientCommond or, for the
 * extra tab, redraws at once. When a VideoDataUpdate or NormalVideoUpdate notification matches
 * currentNode, ListView fades the list out, refills the tiles from DataMgr's proxy for that node
 * and fades back in. Posters load asynchronously and are dropped if their slot now shows another
 * item. A tile's play button lends the tile to VR_DetailFrame and closes this frame; ImageTween
 * with Update, RevertGameObject and ChangeTweenObject later put a lent tile back into its grid
 * slot.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Singleton frame. selectIdx, currentPages, currentNode, currentFlags and btnFlags are shared by
/// the click handlers, the notifications and the layout methods.
/// </summary>
public class PlayerList : BaseFrame {
    private static PlayerList ins;

    /// <summary>
    /// 添加物
    /// </summary>
    private const int InsertCount = 1;

    //添加数量
    private int AddCount;

    /// <summary>
    /// Created on first use from the "PlayerListCanvas" resource under VRMgr, scaled to 0.004 and
    /// placed VRMgr.Distance ahead; Loaded restores the same transform each time.
    /// </summary>
    public static PlayerList Ins {
        get {
            if (ins == null) {
                var go = GameObject.Instantiate(Resources.Load<GameObject>("PlayerListCanvas"), VRMgr.Ins.transform);
                ins = go.GetComponent<PlayerList>();
                ins.transform.localScale = Vector3.one * 0.004f;
                ins.transform.localPosition = new Vector3(0f, 0f, VRMgr.Distance);
            }
            return ins;
        }
    }

    public GameObject grid;
    public GameObject prefab;
    private int currentPages;
    public UIEventListener btnLast, btnNext;
    public UIEventListener btnLastButton, btnNextButton;

    private string[] InsertName = new string[] { "推荐" };

    private string[] AddName = new string[] { "巨幕影院" };

    public UIEventListener btnRecommend, btnAll, btnNormal;
    public GameObject btnPrefab;

    private List<PlayerListPrefab> playerlist = new List<PlayerListPrefab>();
    private List<string> flags = new List<string>();
    private List<UIEventListener> btns = new List<UIEventListener>();

    public UIEventListener btnLogo;

    /// <summary>
    /// Each entry is "label:host:port" and SelectIp splits it on ':', so a label must not contain
    /// ':'.
    /// </summary>
    private string[] ips = new string[] {
        "公司内网232:192.168.11.232:9005",
        "公司内网143:192.168.2.143:9005",
        "公司外网:203.0.113.10:9005",
        "山东滨州:vrapp-one.example:9005",
        "山东济南:10.191.241.108:9005",
        "广西:vrapp-two.example:9005",
        "陕西:10.43.127.248:9005",
        "广东:172.31.134.196:9005",
        "示例客户:172.23.12.16:9005",
        "吉林:172.28.12.13:9005"};

    private List<Text> ipTexts = new List<Text>();
    public Text version;

    public CanvasTweenAlpha listCanvas;

    public Text flagsView;

    /// <summary>
    /// -1 means idle; while it runs, Update counts it up and after 3 s sets logoClickTimes back to
    /// 0.
    /// </summary>
    private float lastClickTime = -1f;
    private float destTime = 10f;
    private float viewTime = -1f;
    /// <summary>
    /// -1 means no return tween is running; ImageTween sets it to 0 and Update advances it.
    /// </summary>
    private float tweenTime = -1f;
    /// <summary>
    /// False while a tile is lent to another frame; Loaded then calls RevertGameObject to put it
    /// back.
    /// </summary>
    private bool revertGameObject = true;

    /// <summary>
    /// Tab spacing, grid size (6 × 3 = 18 tiles per page) and tile width, all in canvas units,
    /// which GetAngle turns into arc angles.
    /// </summary>
    private int btnStep = 240;
    private int cols = 6, raws = 3;
    private int imageStep = 330;

    public System.Action<JsonData> DataCallBack;

    private int currentFlags;

    private float smallOffset = 0.5f;
    private float distance;

    private int btnFlags = 0;

    /// <summary>
    /// Full arc width of one tile row, set in Start; SetFlagsView starts a new tab page once the
    /// summed tab angles pass it.
    /// </summary>
    private float maxBtnAngle;

    private int startBtnIdx;

    private int endBtnIdx;

    /// <summary>
    /// Tab page boundaries: page k holds tabs from startBtnIndex[k] up to, but not including,
    /// startBtnIndex[k+1]. There are Count - 1 pages, so btnFlags ranges over 0 to Count - 2.
    /// </summary>
    private List<int> startBtnIndex;

    private string currentNode;

    private void Awake() {
    }

    private void Start() {
        btnFlags = 0;
        var rate = Mathf.Tan(Camera.main.fieldOfView / 2 * Mathf.PI / 180) * VRMgr.Distance / transform.localScale.z;

        // Grid paging stops at page 0 and at pageCount - 1, the count _ListView last computed.
        btnLast.onClick = delegate (PointerEventData eventData) {
            if (currentPages == 0) return;
            currentPages--;
            ListView();
        };
        btnNext.onClick = delegate (PointerEventData eventData) {
            if (currentPages == pageCount - 1) return;
            currentPages++;
            ListView();
        };

        btnLast.onEnter = delegate (PointerEventData eventData) {
            btnLast.GetComponent<Image>().color = new Color(66 / 255f, 73 / 255f, 238 / 255f, 0.2f);
        };
        btnLast.onExit = delegate (PointerEventData eventData) {
            btnLast.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0);
        };
        btnLast.onDown = delegate (PointerEventData eventData) {
            CameraController.ClickAudio();
        };

        btnNext.onEnter = delegate (PointerEventData eventData) {
            btnNext.GetComponent<Image>().color = new Color(66 / 255f, 73 / 255f, 238 / 255f, 0.2f);
        };
        btnNext.onDown = delegate (PointerEventData eventData) {
            CameraController.ClickAudio();
        };
        btnNext.onExit = delegate (PointerEventData eventData) {
            btnNext.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0);
        };
        // Radius of the curved layout in canvas units: horizontal distance to the origin divided
        // by the scale. For example, a distance of 2 at scale 0.004 gives 500 units.
        distance = Vector2.Distance(new Vector2(transform.localPosition.x, transform.localPosition.z), Vector2.zero) / transform.localScale.z;
        // These two buttons sit at mirrored points one 300-unit arc step from the centre, with
        // mirrored rotations so both face the viewer; btnAll stays at the centre.
        var angle = SetUIDircition.GetAngle(distance, 300);
        var p = SetUIDircition.GetPosition(new Vector2(0, distance), angle);
        btnRecommend.transform.localPosition = new Vector3(-p.x, 0, p.y - distance);
        btnRecommend.transform.localEulerAngles = -SetUIDircition.GetRotation(p.x, p.y);

        btnNormal.transform.localPosition = new Vector3(p.x, 0, p.y - distance);
        btnNormal.transform.localEulerAngles = SetUIDircition.GetRotation(p.x, p.y);

        btnAll.transform.localEulerAngles = Vector3.zero;
        btnAll.transform.localPosition = Vector3.zero;

        // Half a full row of tiles (cols × imageStep), less an 8-unit margin, places the tab
        // arrows at the row's edges. Doubling it gives the widest arc one tab page may fill.
        angle = SetUIDircition.GetAngle(distance, imageStep) * cols * 1f / 2f;
        angle -= SetUIDircition.GetAngle(distance, 8);
        maxBtnAngle = angle * 2;
        p = SetUIDircition.GetPosition(new Vector2(0, distance), angle);
        btnLastButton.transform.localPosition = new Vector3(-p.x, 0, p.y - distance);
        btnNextButton.transform.localPosition = new Vector3(p.x, 0, p.y - distance);
        btnLastButton.transform.localEulerAngles = -SetUIDircition.GetRotation(p.x, p.y);
        btnNextButton.transform.localEulerAngles = SetUIDircition.GetRotation(p.x, p.y);

        btnLastButton.onClick = delegate (PointerEventData eventData) {
            // Tab paging stops at the first page and at the last page, index startBtnIndex.Count -
            // 2.
            if (btnFlags == 0) return;
            btnFlags--;
            SetBtnViews(btnTexts);
        };
        btnNextButton.onClick = delegate (PointerEventData eventData) {
            if (btnFlags == startBtnIndex.Count - 2) return;
            btnFlags++;
            SetBtnViews(btnTexts);
        };

        btnLastButton.onEnter = delegate (PointerEventData eventData) {
            btnLastButton.transform.GetChild(0).GetComponent<Graphic>().color = Color.white;
        };
        btnNextButton.onEnter = delegate (PointerEventData eventData) {
            btnNextButton.transform.GetChild(0).GetComponent<Graphic>().color = Color.white;
        };

        btnLastButton.onExit = delegate (PointerEventData eventData) {
            btnLastButton.transform.GetChild(0).GetComponent<Graphic>().color = new Color(1f, 1f, 1f, 0.4f);
        };
        btnNextButton.onExit = delegate (PointerEventData eventData) {
            btnNextButton.transform.GetChild(0).GetComponent<Graphic>().color = new Color(1f, 1f, 1f, 0.4f);
        };

        btnLastButton.transform.GetChild(0).GetComponent<TweenPosition>().AddEvent();
        btnNextButton.transform.GetChild(0).GetComponent<TweenPosition>().AddEvent();

        BaseStart();
    }

    public override void Loaded() {
        base.Loaded();
        VRMgr.currentView = VRMgr.CurrentView.HomeView;
        // A tile lent out by a play click is returned to the grid before the frame is shown again.
        if (!revertGameObject) RevertGameObject();
        transform.localScale = Vector3.one * 0.004f;
        transform.localPosition = new Vector3(0f, 0f, VRMgr.Distance);
        // The default background is set only when no return tween is running; otherwise Update
        // swaps it when the tween ends.
        if (tweenTime == -1f) {
            DevideScreenPlayer.Ins.CurrentVideoType = DevideScreenPlayer.VideoType.NONE_VIDEO;
            DevideScreenPlayer.Ins.PlayFullImageAsBg(Resources.Load<Texture>("斯里兰卡(1)"));
        }

        canvasTweenAlpha.canvasGroup.alpha = 1;
        // data[0], when given, is the node id to list; the tab highlight and the page both restart
        // at 0.
        if (data.Length != 0 && data[0] != null) {
            currentNode = (string)data[0];
            currentFlags = 0;
            currentPages = 0;

            SetFlagsView();
            ListView();
        }
    }

    public void TweenAlphaIn() {
        canvasTweenAlpha.InitAlpha(0f);
        canvasTweenAlpha.FadeIn();
    }

    /// <summary>
    /// Maps a global item index to a page and slot. For example, idx 20 gives page floor(20 / 3 /
    /// 6) = 1 and slot 20 % 18 = 2. The pose of the lent tile is saved, that tile is reverted, and
    /// the page is rebuilt without a fade so the new slot's tile exists. The new tile then takes
    /// the saved pose and stays lent out.
    /// </summary>
    public void ChangeTweenObject(int idx) {
        int page = Mathf.FloorToInt(idx * 1.0f / raws / cols);
        int changeIndex = idx % (raws * cols);
        if (page == currentPages && changeIndex == selectIdx) {
            return;
        }
        currentPages = page;

        var parent = playerlist[selectIdx].transform.parent;
        var pos = playerlist[selectIdx].transform.localPosition;
        var euler = playerlist[selectIdx].transform.localEulerAngles;
        var size = playerlist[selectIdx].bg.GetComponent<RectTransform>().sizeDelta;
        RevertGameObject();

        _ListView();

        playerlist[changeIndex].transform.parent = parent;
        playerlist[changeIndex].transform.localPosition = pos;
        playerlist[changeIndex].transform.localEulerAngles = euler;
        playerlist[changeIndex].bg.GetComponent<RectTransform>().sizeDelta = size;
        playerlist[changeIndex].bg.material.SetFloat("_Alpha", 1);

        revertGameObject = false;
        selectIdx = changeIndex;
    }

    public override string[] Listeners() {
        return new string[] { "HeadInfoUpdate", "VideoDataUpdate", "NormalVideoUpdate" };
    }

    public override void HandleNotifications(string notificationName, params object[] data) {
        // Notifications are handled only in VRUI mode.
        if (AppConst.uIMode == AppConst.UIMode.VRUI) {
            if (notificationName == "HeadInfoUpdate") {
                // The first tab's node is the login root; its listing arrives later through
                // VideoDataUpdate.
                currentNode = DataMgr.loginInfo.MovieRootId;
                SetFlagsView();
                int rootId = int.Parse(DataMgr.loginInfo.MovieRootId);
                ClientCommond.GetAssociated(rootId, 1, null, 1, null, 0, "OTT");
            }
            else if (notificationName == "VideoDataUpdate") {
                // Only a reply for the node now shown redraws, so replies for tabs the user has
                // left are ignored.
                if (!string.IsNullOrEmpty(currentNode) && currentNode.CompareTo(data[0].ToString()) == 0) {
                    ListView();
                }
            }
            else if (notificationName == "NormalVideoUpdate") {
                // Adds or removes the trailing tab, then redraws if that tab is the one shown.
                AddCount = DataMgr.HaveNormalVideo ? 1 : 0;
                SetFlagsView();  //副节点添加物
                if (!string.IsNullOrEmpty(currentNode) && currentNode.CompareTo("NormalVideo") == 0) {
                    ListView();
                }
            }
        }
    }

    public override void Close() {
        base.Close();
    }

    public void SetActions() {
    }

    /// <summary>
    /// 还原GameObject
    /// </summary>
    public void RevertGameObject() {
        // Skipped while the return tween runs, because Update is then moving the tile itself.
        if (tweenTime != -1f) return;
        revertGameObject = true;
        playerlist[selectIdx].btn.GetComponent<Graphic>().raycastTarget = true;
        playerlist[selectIdx].transform.parent = grid.transform;
        playerlist[selectIdx].transform.localScale = Vector3.one;
        // Same slot pose as _ListView: selectIdx / cols is integer division, and the vertical
        // offset is +190, 0 and -190 for rows 0, 1 and 2.
        int row = Mathf.FloorToInt(selectIdx / cols);
        int col = selectIdx % cols;
        var p = SetUIDircition.GetPosition(distance, angle1, cols, col, (row - 1) * -190);
        playerlist[selectIdx].transform.localPosition = p.Position;
        playerlist[selectIdx].transform.localEulerAngles = p.EulerAngle;
        playerlist[selectIdx].bg.GetComponent<RectTransform>().sizeDelta = new Vector2(320f, 180f);
        var pre = playerlist[selectIdx].GetComponent<PlayerListPrefab>();
        pre.box.enabled = true;
        pre.tweenAlpha.gameObject.SetActive(true);
    }

    private GameObject otherFrameObj;
    private Vector3 fromPos;
    private Vector3 fromEuler;
    private RectTransform fromRectTransfrom;
    private Vector2 fromSize;
    private Vector2 targetSize;
    private Vector3 targetPos;
    private Vector3 targetEuler;

    /// <summary>
    /// Starts the 0.3 s move of the lent tile from its current pose and size back to its grid slot
    /// at 320 × 180; Update performs the move while the canvas fades in.
    /// </summary>
    public void ImageTween(RectTransform rectTransform) {
        tweenTime = 0f;
        Active();
        canvasTweenAlpha.canvasGroup.alpha = 0f;
        canvasTweenAlpha.FadeIn();
        otherFrameObj = playerlist[selectIdx].gameObject;
        otherFrameObj.transform.parent = grid.transform;
        otherFrameObj.transform.localScale = Vector3.one;
        fromPos = otherFrameObj.transform.localPosition;
        fromEuler = otherFrameObj.transform.localEulerAngles;
        fromRectTransfrom = playerlist[selectIdx].bg.transform.GetComponent<RectTransform>();
        fromSize = fromRectTransfrom.sizeDelta;
        var pre = otherFrameObj.GetComponent<PlayerListPrefab>();
        pre.box.enabled = true;
        pre.tweenAlpha.gameObject.SetActive(true);
        int row = Mathf.FloorToInt(selectIdx / cols);
        int col = selectIdx % cols;
        var p = SetUIDircition.GetPosition(distance, angle1, cols, col, (row - 1) * -190);
        targetPos = p.Position;
        targetEuler = p.EulerAngle;
        targetSize = new Vector2(320, 180);
    }

    private float angle2;

    void Update() {
        if (tweenTime > -1) {
            tweenTime += Time.deltaTime;
            // Progress runs from 0 to 1 over 0.3 s; at 0.15 s it is 0.5. At the end the tween
            // stops, the tile takes clicks again, and the background is changed behind a mask
            // transition.
            float lastness = tweenTime / 0.3f;
            if (lastness > 1f) {
                lastness = 1f;
                tweenTime = -1f;
                playerlist[selectIdx].btn.GetComponent<Graphic>().raycastTarget = true;
                var frame = VR_MaskFrame.Ins;
                var tex = Resources.Load<Texture>("斯里兰卡(1)");
                frame.ViewMaskIn(() => {
                    DevideScreenPlayer.Ins.CurrentVideoType = DevideScreenPlayer.VideoType.NONE_VIDEO;
                    DevideScreenPlayer.Ins.PlayFullImageAsBg(null);
                    DevideScreenPlayer.Ins.fullImage = tex;
                    frame.ViewMaskOut();
                });
            }
            Vector3 p = fromPos + lastness * (targetPos - fromPos);
            otherFrameObj.transform.localPosition = p;
            float fromEulerAngleY = fromEuler.y;
            // localEulerAngles gives 0 to 360, so 350 becomes -10 and the angle moves the short
            // way to a target near 0.
            if (fromEulerAngleY > 180f) {
                fromEulerAngleY -= 360f;
            }
            else if (fromEulerAngleY < -180f) {
                fromEulerAngleY += 360f;
            }
            fromEulerAngleY += lastness * (targetEuler.y - fromEulerAngleY);
            otherFrameObj.transform.localEulerAngles = new Vector3(0, fromEulerAngleY, 0);
            Vector2 s = fromSize + lastness * (targetSize - fromSize);
            fromRectTransfrom.sizeDelta = s;
        }

        if (lastClickTime > -1f) {
            lastClickTime += Time.deltaTime;
            if (lastClickTime > 3f) {
                lastClickTime = -1f;
                logoClickTimes = 0;
            }
        }
    }

    /// <summary>
    /// 节点按钮
    /// </summary>
    private void SetFlagsView() {
        // angle2 is computed once; the distance recomputed here is the same shared field that the
        // grid uses.
        if (angle2 == 0) {
            distance = Vector2.Distance(new Vector2(transform.localPosition.x, transform.localPosition.z - smallOffset), Vector2.zero) / transform.localScale.z;
            angle2 = SetUIDircition.GetAngle(distance, btnStep);
        }
        // Tab objects are reused and created only when more are needed; every tab is hidden first
        // and SetBtnViews shows the current page.
        btns.ForEach(i => i.gameObject.SetActive(false));

        btnTexts = new List<Text>();
        for (int i = 0; i < HeadTitleInfo.nodes.Count + InsertCount + AddCount; i++) {
            if (btns.Count <= i) {
                GameObject go = Instantiate(btnPrefab, btnPrefab.transform.parent);
                btns.Add(go.GetComponent<UIEventListener>());
            }
            // A straight-line position that SetBtnViews later replaces with a position on the arc.
            float p = i * btnStep - (HeadTitleInfo.nodes.Count - 1 + InsertCount + AddCount) / 2 * btnStep;
            btns[i].transform.localPosition = new Vector3(p, 0, 0);
            Text text = btns[i].GetComponentInChildren<Text>(true);
            // Index ranges: the first InsertCount tabs, then one tab per node, then AddCount added
            // tabs.
            if (i < InsertCount) {
                text.text = InsertName[i]; //插入
            }
            else if (i < HeadTitleInfo.nodes.Count + InsertCount) {
                text.text = HeadTitleInfo.headTitleInfo[HeadTitleInfo.nodes[i - InsertCount]].name; //OTT、超清电影等
            }
            else {
                text.text = AddName[i - InsertCount - HeadTitleInfo.nodes.Count];
            }
            btnTexts.Add(text);
            // The highlight child is shown only on the selected tab.
            btns[i].transform.GetChild(0).gameObject.SetActive(i == currentFlags);

            btns[i].transform.GetChild(0).GetComponent<Image>().color = currentFlags == i ? new Color(1f, 1f, 1f, 0.5f) : new Color(1f, 1f, 1f, 0.5f);
            SetBtnActions(i);

        }

        //按钮截断
        startBtnIndex = new List<int>();
        // Each tab is sized to its text width + 100 and takes the arc angle of that width + 20.
        // When the running sum before tab i is past maxBtnAngle, a new page starts at i - 1 and
        // the sum restarts.
        startBtnIndex.Add(0);
        float tempAngle = 0;
        for (int i = startBtnIdx; i < btnTexts.Count; i++) {
            if (tempAngle > maxBtnAngle) {
                startBtnIndex.Add(i - 1);
                tempAngle = 0;
            }
            int len = CommonFunc.GetTextLenth(btnTexts[i]) + 100;
            var tempRectTran = btns[i].GetComponent<RectTransform>();
            tempRectTran.sizeDelta = new Vector2(len, tempRectTran.sizeDelta.y);
            float angle = SetUIDircition.GetAngle(distance, len + 20);
            tempAngle += angle;
        }
        // The end boundary closes the last page; with five tabs that fit, the list is {0, 5},
        // giving one page.
        if (!startBtnIndex.Contains(btnTexts.Count)) startBtnIndex.Add(btnTexts.Count);
        // Fewer tabs may give fewer pages; the page shown stays within them.
        btnFlags = Mathf.Min(btnFlags, startBtnIndex.Count - 2);
        SetBtnViews(btnTexts);
    }

    private void SetBtnViews(List<Text> texts) {

        // Each arrow shows only when a page exists on its side.
        btnLastButton.gameObject.SetActive(btnFlags > 0);
        btnNextButton.gameObject.SetActive(btnFlags < startBtnIndex.Count - 2);
        List<float> angles = new List<float>();
        float btnAngles = 0;
        for (int i = startBtnIndex[btnFlags]; i < startBtnIndex[btnFlags + 1]; i++) {
            int len = CommonFunc.GetTextLenth(texts[i]) + 100;
            var tempRectTran = btns[i].GetComponent<RectTransform>();
            tempRectTran.sizeDelta = new Vector2(len, tempRectTran.sizeDelta.y);
            float angle = SetUIDircition.GetAngle(distance, len + 20);
            angles.Add(angle);
            btnAngles += angle;
        }

        btns.ForEach(i => i.gameObject.SetActive(false));
        // Centres the page's tabs on the arc. Each step adds half the current tab's angle and half
        // the previous one's. For example, angles 10 and 20 give a start of -15, then tab 0 at -10
        // and tab 1 at 5.
        var offsetAngle = btnAngles / -2;
        for (int i = startBtnIndex[btnFlags]; i < startBtnIndex[btnFlags + 1]; i++) {
            int _index = i - startBtnIndex[btnFlags];
            offsetAngle += angles[_index] / 2 + (_index > 0 ? angles[_index - 1] / 2 : 0);
            var p = SetUIDircition.GetPosition(distance, offsetAngle);
            btns[i].transform.localPosition = p.Position;
            btns[i].transform.localEulerAngles = p.EulerAngle;
            // Tabs appear one after another, 0.1 s apart.
            DelayView(i, _index * 0.1f);
        }
    }

    private void DelayView(int idx, float time) {
        AppConst.Delay(() => {
            btns[idx].gameObject.SetActive(true);
        }, time);
    }

    private void SetBtnActions(int i) {
        // The same index ranges as SetFlagsView: tab 0 asks for the root node, node tabs ask for
        // their tree, and the extra tab shows the local "NormalVideo" list at once. The trees
        // arrive through VideoDataUpdate.
        btns[i].onClick = delegate (PointerEventData eventData) {
            // Turns off the highlight on the previously selected tab.
            btns[currentFlags].transform.GetChild(0).gameObject.SetActive(false);
            btns[i].transform.GetChild(0).gameObject.SetActive(true);
            btns[i].transform.GetChild(0).GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.5f);
            currentFlags = i;
            // A new tab always opens on its first grid page.
            currentPages = 0;
            if (i < InsertCount) {
                currentNode = DataMgr.loginInfo.MovieRootId;
                int rootId = int.Parse(DataMgr.loginInfo.MovieRootId);
                ClientCommond.GetAssociated(rootId, 1, null, 1, null, 0, "OTT");
                ClientCommond.SetWatchRecordExt("-1", "推荐");
            }
            else if (i < HeadTitleInfo.nodes.Count + InsertCount) {
                currentNode = HeadTitleInfo.nodes[i - InsertCount];
                ClientCommond.GetTree(int.Parse(currentNode), null, null, 1, null, 0, "OTT");
                ClientCommond.SetWatchRecordExt(currentNode, HeadTitleInfo.headTitleInfo[currentNode].name);
            }
            else {
                currentNode = "NormalVideo";
                ListView();
            }
        };

        btns[i].onEnter = delegate (PointerEventData eventData) {
            btns[i].transform.GetChild(0).gameObject.SetActive(true);
            btns[i].transform.GetChild(0).GetComponent<Image>().color = currentFlags == i ? new Color(1f, 1f, 1f, 0.5f) : new Color(1f, 1f, 1f, 0.2f);
        };
        btns[i].onDown = delegate (PointerEventData eventData) {
            CameraController.ClickAudio();
        };
        btns[i].onExit = delegate (PointerEventData eventData) {
            btns[i].transform.GetChild(0).gameObject.SetActive(currentFlags == i);
            btns[i].transform.GetChild(0).GetComponent<Image>().color = currentFlags == i ? new Color(1f, 1f, 1f, 0.5f) : new Color(1f, 1f, 1f, 0.5f);
        };
    }

    private int selectIdx;

    /// <summary>
    /// The list canvas fades out, the tiles are rebuilt while it is hidden, then it fades back in.
    /// </summary>
    public void ListView() {
        listCanvas.FadeOut(delegate {
            _ListView();
            listCanvas.FadeIn();
        });
    }

    public void _ListView() {
        // angle1, the arc step of one tile, is computed once and then reused for every slot
        // position.
        if (angle1 == 0) {
            distance = Vector2.Distance(new Vector2(transform.localPosition.x, transform.localPosition.z - smallOffset), Vector2.zero) / transform.localScale.z;
            angle1 = SetUIDircition.GetAngle(distance, imageStep);
        }
        VRMgr.GetFrame("VR_PlayerControllerFrame").Close();
        viewTime = 0f;
        // The proxy for currentNode supplies the ordered keys and the data for each key.
        BaseProxy proxy = DataMgr.GetProxy(currentNode);

        playerlist.ForEach(i => i.gameObject.SetActive(false));
        // For example, 40 keys give ceil(40 / 18) = 3 pages.
        pageCount = Mathf.CeilToInt(proxy.keys.Count * 1f / (cols * raws));
        flagsView.text = (currentPages + 1) + "/" + pageCount;
        // Loops over at most 18 slots. On a last page the slots past the end are skipped: page 2
        // of 40 keys covers indices 36 to 53, and only 36 to 39 show.
        int imageIcount = proxy.keys.Count > cols * raws ? cols * raws : proxy.keys.Count;
        int imageIndex = currentPages * raws * cols;
        for (int i = 0; i < imageIcount; i++) {
            // Tiles are created on first need, each with its own material copy so posters do not
            // share a texture. They are named with three digits, and each gets its fixed slot
            // pose.
            if (playerlist.Count <= i) {
                GameObject go = Instantiate(prefab, grid.transform);
                go.name = i.ToString("D3");
                var pre = go.GetComponent<PlayerListPrefab>();
                var material = Instantiate(pre.bg.material);

                playerlist.Add(pre);
                pre.bg.material = material;

                int row = Mathf.FloorToInt(i / cols);
                int col = i % cols;
                var pos = SetUIDircition.GetPosition(distance, angle1, cols, col, (row - 1) * -190);
                go.transform.localPosition = pos.Position;
                go.transform.localEulerAngles = pos.EulerAngle;
            }
            var idx = i + imageIndex;
            if (idx >= proxy.keys.Count) continue;
            var k = proxy.keys[idx];
            var data = proxy.vidoDatas[k];
            playerlist[i].gameObject.SetActive(true);
            playerlist[i].btnPlay.gameObject.SetActive(false);
            // The hover overlay starts transparent; the onEnter tween in SetEvent fades it in.
            foreach (var graphic in playerlist[i].tweenAlpha.GetComponentsInChildren<Graphic>()) {
                graphic.color = new Color(1f, 1f, 1f, 0f);
            }
            playerlist[i].videoName.text = data.GetName();
            playerlist[i].videoName.transform.parent.GetComponent<TextTween>().ReSize();
            {
                string post = data.GetPoster();
                // A placeholder background and the loading child stay visible until ImageLoadTex
                // delivers the poster.
                playerlist[i].bg.material.mainTexture = VRMgr.Ins.GetBG();
                playerlist[i].bg.transform.GetChild(0).gameObject.SetActive(true);

                playerlist[i].box.enabled = true;
                playerlist[i].money.SetActive(data.IsPay());
                playerlist[i].tweenAlpha.gameObject.SetActive(true);
                if (post != null && !string.IsNullOrEmpty(post)) {
                    ImageLoadTex(post, playerlist[i].bg, idx);
                }

                //button events
                SetEvent(i);
            }
        }
    }

    private void SetEvent(int i) {
        playerlist[i].btn.onDown = delegate (PointerEventData eventData) {
            CameraController.ClickAudio();
        };
        playerlist[i].btn.onEnter = delegate (PointerEventData eventData) {
            playerlist[i].btnPlay.gameObject.SetActive(true);
            playerlist[i].transform.SetSiblingIndex(grid.transform.childCount - 1);
            playerlist[i].tweenAlpha.from = 0f;
            playerlist[i].tweenAlpha.to = 1f;
            playerlist[i].tweenAlpha.during = 0.2f;
            playerlist[i].tweenAlpha.StartTween();
            playerlist[i].bg.transform.GetChild(2).gameObject.SetActive(true);
        };
        playerlist[i].btn.onExit = delegate (PointerEventData eventData) {
            // Leaving for a child of the same tile, such as its play button, keeps the hover
            // state.
            if (RayEventMgr.currentHoverObj != null && RayEventMgr.currentHoverObj.transform.IsChildOf(playerlist[i].transform))
                return;
            playerlist[i].btnPlay.gameObject.SetActive(false);
            playerlist[i].tweenAlpha.from = 1f;
            playerlist[i].tweenAlpha.to = 0f;
            playerlist[i].tweenAlpha.during = 0.2f;
            playerlist[i].tweenAlpha.StartTween();
            playerlist[i].bg.transform.GetChild(2).gameObject.SetActive(false);
        };
        playerlist[i].btnPlay.onClick = delegate (PointerEventData eventData) {
            VRMgr.ListenButtonClick = false;
            DataMgr.CurrentPlayNodeIdx = currentNode;
            // Global index: slot plus the items on earlier pages.
            DataMgr.CurrentPlayIdx = i + currentPages * raws * cols;
            string key = DataMgr.GetProxy(currentNode).keys[DataMgr.CurrentPlayIdx];
            BaseData data = DataMgr.GetDatas(currentNode)[key];
            selectIdx = i;
            if (data.GetVideoType() == DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE)
                DataMgr.CurrentImageIdx = 0;
            // The tile stops taking clicks while it is lent to the detail frame; RevertGameObject
            // and Update turn this back on.
            playerlist[i].btn.GetComponent<Graphic>().raycastTarget = false;
            var frame = (VR_DetailFrame)VRMgr.GetFrame("VR_DetailFrame");
            frame.Active(data);
            revertGameObject = false;
            frame.ImageTween(playerlist[i].gameObject, playerlist[i].bg.GetComponent<RectTransform>());
            canvasTweenAlpha.FadeOut(() => {
                Close();
            });
        };
        playerlist[i].btnDetail.onClick = delegate (PointerEventData eventData) {
        };
        playerlist[i].tweenPosition.AddEvent();
    }

    /// <summary>
    /// 加载图片
    /// </summary>
    private void ImageLoadTex(string url, RawImage image, int idx = -1) {
        // The loaded texture is applied to this RawImage's own material, so only this tile
        // changes.
        LoadImage.Ins.ImageLoad(url, (tex) => {
            // A poster that arrives after its slot (idx's place on the page) was given another
            // item, by a page or tab change, is dropped.
            int shown = currentPages * raws * cols + idx % (raws * cols);
            BaseProxy proxy = DataMgr.GetProxy(currentNode);
            if (shown >= proxy.keys.Count || proxy.vidoDatas[proxy.keys[shown]].GetPoster() != url) return;
            // The image is hidden and shown again around the texture change, and the loading child
            // is then hidden.
            image.gameObject.SetActive(false);
            image.material.SetTexture("_MainTex", tex);
            image.gameObject.SetActive(true);
            image.transform.GetChild(0).gameObject.SetActive(false);
            var tempURL = "http://192.168.11.232:9005/poster/content/201904/26183653750.png";
            // Only one specific poster URL gets _VideoType 2; all others get 0.
            if (url.CompareTo(tempURL) == 0) {
                image.material.SetInt("_VideoType", 2);
            }
            else {
                image.material.SetInt("_VideoType", 0);
            }
        });
    }

    private void SetIPs() {
        // List entries are created only when needed and stacked 35 units apart.
        for (int i = 0; i < ips.Length; i++) {
            if (ipTexts.Count <= i) {
                Text t = Instantiate(btnSingleIp, btnSingleIp.transform.parent);
                ipTexts.Add(t);
            }
            ipTexts[i].gameObject.SetActive(true);
            ipTexts[i].text = ips[i];
            SelectIp(i);
            ipTexts[i].transform.localPosition = new Vector3(0, -35 * i, 0);
        }
    }

    private void SelectIp(int i) {
        // Picking a server clears the cached data and requests new info. It stores "host:port"
        // under the "IpAndPort" key and hides the panel.
        ipTexts[i].GetComponent<UIEventListener>().onClick = delegate (PointerEventData eventData) {
            string[] fields = ips[i].Split(':');
            ClientCommond.IP = fields[1];
            ClientCommond.Port = int.Parse(fields[2]);
            DataMgr.Clear();
            ClientCommond.GetAsgInfo();
            PlayerPrefs.SetString("IpAndPort", fields[1] + ":" + fields[2]);
            changeIp.SetActive(false);
        };
    }

    public Text btnSingleIp;

    public GameObject changeIp;

    /// <summary>
    /// Set by _ListView; the next-page click stops at pageCount - 1.
    /// </summary>
    private int pageCount;

    private int logoClickTimes;

    /// <summary>
    /// Rebuilt by SetFlagsView in tab order, so an index here is a tab index into btns.
    /// </summary>
    private List<Text> btnTexts;
    /// <summary>
    /// 0 means not yet computed; _ListView fills it on its first call.
    /// </summary>
    private float angle1;
}
