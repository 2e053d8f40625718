/*
 * Drives the top tab strip and the bottom navigation bar. SetTitle builds one header button per
 * HeadTitleInfo node plus a leading inserted tab, lays them out left to right and sizes their
 * parent. Header clicks and the ChangeFlag notification move the highlight held in currentFlag,
 * and clicks also broadcast JumpFlag. The bottom buttons, wired once in Start, open frames or VR
 * and swap the highlighted icon through CloseChange and ShowChange, tracked by LastObj and
 * lastObjText.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TitleFrame : BaseFrame
{
	private static TitleFrame ins;
	/// <summary>
	/// Fetched from FrameMgr by name on first access and cached; if the lookup gives null, the next
	/// access tries again.
	/// </summary>
	public static TitleFrame Ins
	{
		get
		{
			if (ins == null)
			{
				ins = (TitleFrame)FrameMgr.GetFrame("TitleFrame");
			}

			return ins;
		}
	}

	// 顶部大小的常量
	public const int TopHeight = 160;
	public const int BottomHeight = 180;

	// 当前表头选择下标号
	private int currentFlag;
	/// <summary>
	/// Template for header buttons: hidden in Start and cloned under its own parent by SetTitle;
	/// each clone needs a Text on its root and a child named Image.
	/// </summary>
	public GameObject btnPrefab;
	/// <summary>
	/// Moved sideways by ChangeFlag by the width of the newly selected button.
	/// </summary>
	public GameObject Count;
	// 顶部
	public GameObject Top;
	private ZScrollView Scroll;
	private GameObject ScrollView;

	// 底部
	public GameObject Buttom;
	public Button Selection;
	public Text Selectiontext;
	public Button Find;
	public Text Findtext;
	public Button Steep;
	public Text Steeptext;
	public Button IMAX;
	public Text IMAXtext;
	public Button Mine;
	public Button RichScan;
	public Text Minetext;
	/// <summary>
	/// Parallel lists: entry i is header button i and its highlight child; they only grow, and
	/// surplus entries stay hidden.
	/// </summary>
	private List<Button> btns = new List<Button>();
	private List<GameObject> btnsImage = new List<GameObject>();
	/// <summary>
	/// The bottom button currently highlighted and its label; CloseChange resets them before
	/// another button is highlighted.
	/// </summary>
	private Button LastObj;
	private Text lastObjText;

	// 表头名数组
	private string[] InsertName = new string[] { "推荐" };
	public const int InsertCount = 1;

	private string currentNode;

	/// <summary>
	/// Selection starts as the highlighted bottom tab, and the template is hidden so only its
	/// clones show.
	/// </summary>
	void Start()
	{
		LastObj = Selection;
		lastObjText = Selectiontext;
		btnPrefab.gameObject.SetActive(false);
		base.BaseStart();
		SetButtom();
	}

	public override void Loaded()

	{
		TopView(true);
		BottomView(true);
	
        // With exactly one frame open, the bottom highlight returns to Selection whatever was
        // highlighted before.
        if (FrameMgr.OpenCount() == 1)
        {
			CloseChange(LastObj, LastObj.name.ToString(), lastObjText);
			ShowChange(Selection, "HomePage/Selection1", Selectiontext);
			LastObj = Selection;
			lastObjText = Selectiontext;
		}
	}

	/// <summary>
	/// The notification names HandleNotifications acts on.
	/// </summary>
	public override string[] Listeners()
	{
		return new string[]
		{
			"HeadInfoUpdate",
			"ChangeFlag"
		};
	}

	public override void HandleNotifications(string notificationName, params object[] data)
	{
		if (notificationName == "HeadInfoUpdate")
		{
			SetTitle();
		}
		else if (notificationName == "ChangeFlag")
		{
			// data[0] must be a boxed int; a value equal to currentFlag is ignored.
			int newFlag = (int)data[0];
			if (newFlag == currentFlag) return;
			btns[newFlag].transform.GetComponent<Text>().color = new Color(0, 0.5137255f, 0.9372549f, 1.0f);
			btnsImage[newFlag].SetActive(true);
			btns[currentFlag].transform.GetComponent<Text>().color = new Color(0, 0, 0, 1.0f);
			btnsImage[currentFlag].SetActive(false);
			currentFlag = newFlag;
			// Every index passes exactly one of the two tests, so Count moves left by the new
			// button's width for index 4 or more and right by it otherwise.
			if (newFlag >= 4)
			{
				Count.transform.localPosition -= new Vector3(btns[newFlag].gameObject.GetComponent<RectTransform>().rect.width, 0, 0);
			}

			if (newFlag <= 3)
			{
				Count.transform.localPosition += new Vector3(btns[newFlag].gameObject.GetComponent<RectTransform>().rect.width, 0, 0);
			}
		}
	}

	public void SetTitle()
	{
		// Layout starts at x = -40; each button is its text length plus 40 wide and centred at
		// currentWidth + width/2, e.g. widths 100 and 140 give centres 10 and 130 and a total of
		// 200, which becomes the parent's width.
		int currentWidth = -40;
		btns.ForEach(btn => { btn.gameObject.SetActive(false); });

		// Runs nodes.Count + 1 times: index 0 is the inserted tab, index i from 1 on shows nodes[i
		// - 1]; missing buttons are cloned and get their click handler once.
		for (int i = 0; i < HeadTitleInfo.nodes.Count + 1; i++)
		{
			if (i >= btns.Count)
			{
				GameObject obj = GameObject.Instantiate(btnPrefab, btnPrefab.transform.parent);
				btns.Add(obj.transform.GetComponent<Button>());
				btnsImage.Add(obj.transform.Find("Image").gameObject);

				SetTitlBtnAction(i);
			}

			btns[i].gameObject.SetActive(true);
			Text btnTmp = btns[i].transform.GetComponent<Text>();

			if (i < 1)
				btnTmp.text = InsertName[i];
			else if (i < HeadTitleInfo.nodes.Count + 1)
				btnTmp.text = HeadTitleInfo.headTitleInfo[HeadTitleInfo.nodes[i - 1]].name;

			int currentWid = CommonFunc.GetTextLenth(btnTmp) + 40;
			btns[i].transform.GetComponent<RectTransform>().sizeDelta = new Vector2(currentWid, 80);
			btns[i].transform.localPosition = new Vector3(currentWidth + currentWid / 2, 18, 0);
			currentWidth += currentWid;
		}

		// 默认第一个菜单背景高亮
		btns[currentFlag].transform.GetComponent<Text>().color = new Color(0, 0.5137255f, 0.9372549f, 1.0f);
		btnsImage[currentFlag].SetActive(true);

		// 提前设置总宽度
		btnPrefab.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(currentWidth, 100);
		// Cycling the parent's active state after the resize gives its children OnDisable and
		// OnEnable calls.
		btnPrefab.transform.parent.gameObject.SetActive(false);
		btnPrefab.transform.parent.gameObject.SetActive(true);
		// A visible home frame is activated again with the movie root ID.
		if (FrameMgr.GetFrame("HomeFrame").gameObject.activeSelf)
		{
			FrameMgr.ActiveFrame("HomeFrame", false, DataMgr.loginInfo.MovieRootId);
		}
	}

	//表头点击事件。
	private void SetTitlBtnAction(int idx)
	{
		// idx is captured per button; JumpFlag carries the previous and the new index, so
		// currentFlag is updated only after sending.
		btns[idx].onClick.AddListener(
			() => {
				if (idx == currentFlag) return;
				btns[idx].transform.GetComponent<Text>().color = new Color(0, 0.5137255f, 0.9372549f, 1.0f);
				btnsImage[idx].SetActive(true);
				btns[currentFlag].transform.GetComponent<Text>().color = new Color(0, 0, 0, 1.0f);
				btnsImage[currentFlag].SetActive(false);

				Notifications.SendNotification("JumpFlag", currentFlag, idx);

				currentFlag = idx;
			});
	}
	public void SetButtom()
	{
		// Selection and Mine skip the login check; RichScan and Steep open their target without
		// changing the highlighted tab.
		RichScan.onClick.AddListener(() => {
			if (!DataMgr.loginInfo.ChackStatus()) return;

			if (DevideScreenPlayer.Ins.IsPlay)
			{
				DevideScreenPlayer.Ins.Close();
			}
			FrameMgr.ActiveFrame("AndroidScanningCode", true);
		});
		Selection.onClick.AddListener(() => {
			if (FrameMgr.OpenCount()==2)
			{
				FrameMgr.DeactiveFrame();
			}

            Top.SetActive(true);
            CloseChange(LastObj, LastObj.name.ToString(), lastObjText);
			ShowChange(Selection, "HomePage/Selection1", Selectiontext);
			LastObj = Selection;
			lastObjText = Selectiontext;
		});
		Find.onClick.AddListener(() => {
			if (!DataMgr.loginInfo.ChackStatus()) return;

			if (FrameMgr.OpenCount() == 2)
			{
				FrameMgr.DeactiveFrame();
			}

			if (DevideScreenPlayer.Ins.IsPlay)
			{
				DevideScreenPlayer.Ins.Close();
			}

			FrameMgr.ActiveFrame("FindFrame", true);
			CloseChange(LastObj, LastObj.name.ToString(), lastObjText);
			ShowChange(Find, "HomePage/Find1", Findtext);
			LastObj = Find;
			lastObjText = Findtext;
		});
		Steep.onClick.AddListener(() => {
			if (!DataMgr.loginInfo.ChackStatus()) return;
			if (DevideScreenPlayer.Ins.IsPlay)
			{
				DevideScreenPlayer.Ins.Close();
			}

			VRMgr.EnterVR(VRMgr.EnterMode.MainView);
		});
		IMAX.onClick.AddListener(() => {
			if (!DataMgr.loginInfo.ChackStatus()) return;
			if (FrameMgr.OpenCount() == 2)
			{
				FrameMgr.DeactiveFrame();
			}

			if (DevideScreenPlayer.Ins.IsPlay)
			{
				DevideScreenPlayer.Ins.Close();
			}

			FrameMgr.ActiveFrame("IMAXFrame", true);
			CloseChange(LastObj, LastObj.name.ToString(), lastObjText);
			ShowChange(IMAX, "HomePage/IMAX1", IMAXtext);
			LastObj = IMAX;
			lastObjText = IMAXtext;

		});
		Mine.onClick.AddListener(() => {
			if (FrameMgr.OpenCount() == 2)
			{
				FrameMgr.DeactiveFrame();
			}

			if (DevideScreenPlayer.Ins.IsPlay)
			{
				DevideScreenPlayer.Ins.Close();
			}

			FrameMgr.ActiveFrame("MineListFrame", true);
			CloseChange(LastObj, LastObj.name.ToString(), lastObjText);
			ShowChange(Mine, "HomePage/Mine1", Minetext);
			LastObj = Mine;
			lastObjText = Minetext;
		});
	}
	/// <summary>
	/// Loads the highlighted icon from the Resources path given and tints the label blue.
	/// </summary>
	void ShowChange(Button Obj, string Res, Text ObjText)
    {
		Obj.GetComponent<RawImage>().texture = Resources.Load<Texture2D>(Res);
		ObjText.color = new Color(0f, 0.48f, 1f, 9f);
	}
	/// <summary>
	/// Res is the button's GameObject name, so the idle icon must exist at Resources/HomePage/
	/// followed by that name.
	/// </summary>
	void CloseChange(Button Obj, string Res, Text ObjText)
    {
		Obj.GetComponent<RawImage>().texture = Resources.Load<Texture2D>("HomePage/"+Res);
		ObjText.color = new Color(0f, 0.0f, 0.1f, 9f);
    }
	void Update()
	{
	}
	public void TopView(bool view)
	{
		Top.SetActive(view);
	}
	public void BottomView(bool view)
	{
		Buttom.SetActive(view);
	}
}
