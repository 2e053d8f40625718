/*
 * A full-screen vertical pager for the items of the current play node, built from three reused
 * ImageFullScreen views stacked in fullGrid. Init creates the shared Image_ChangeFrame and the
 * three views. Loaded and Refresh set mainData, queue image downloads, reset positions and fill
 * the main view. Each frame, Update pauses or resumes the shared DevideScreenPlayer and moves the
 * grid, either following a drag or snapping. A snap that crosses a page boundary rotates the views
 * and shifts DataMgr.CurrentPlayIdx.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LitJson;

public class ImageFullScreenFrame : BaseFrame
{
	public static ImageFullScreenFrame ins;
	/// <summary>
	/// Fetched from FrameMgr on first access and then kept in the static field.
	/// </summary>
	public static ImageFullScreenFrame Ins
	{
		get {
			if (ins == null) {
				ins = (ImageFullScreenFrame)FrameMgr.GetFrame ("ImageFullScreenFrame");
			}
			return ImageFullScreenFrame.ins;
		}
	}

	public ImageFullScreen fullScreen;
	public Transform fullGrid;
	public ImageData mainData;

	/// <summary>
	/// The three views form a ring. mainScreenIdx points to the view showing the current item, and
	/// moveScreenIdx to the neighbour placed next in the direction of the last move.
	/// </summary>
	private List<ImageFullScreen> imageFullScreens = new List<ImageFullScreen> ();
	private int mainScreenIdx = 0;
	private int moveScreenIdx = 0;

	public UIEventListener btnTeaching;
	private float dragBegin;
	private float dragEnd;

	void Start()
	{
		// started is static, so Init runs once per process rather than once per instance.
		if (!started) {
			Init ();
		}
		BaseStart ();
		// The key is stored immediately, so the teaching overlay appears only on the first Start.
		// It closes on a tap, or on a press released more than 200 pixels higher than it began.
		if (!PlayerPrefs.HasKey ("TeachImageFull")) {
			btnTeaching.gameObject.SetActive (true);
			btnTeaching.onClick = (PointerEventData eventData) => {
				btnTeaching.gameObject.SetActive(false);
			};

			btnTeaching.onDown = (PointerEventData eventData) => {
				dragBegin = Input.mousePosition.y;
			};

			btnTeaching.onUp = (PointerEventData eventData) => {
				dragEnd = Input.mousePosition.y;
				if(dragEnd-dragBegin>200)
					btnTeaching.gameObject.SetActive(false);
			};
			PlayerPrefs.SetString("TeachImageFull", "TeachImageFull");
		}
	}

	private static bool started = false;
	private static Image_ChangeFrame spheres;
	private void Init()
	{
		started = true;

		// Three screen-sized textures; camera i of spheres renders into texture i.
		List<RenderTexture> rts = new List<RenderTexture>();
		RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 0, RenderTextureFormat.Default);
		rt.name = "rt1";
		rts.Add(rt);
		rt = new RenderTexture(Screen.width, Screen.height, 0,RenderTextureFormat.Default);
		rt.name = "rt2";
		rts.Add(rt);
		rt = new RenderTexture(Screen.width, Screen.height, 0, RenderTextureFormat.Default);
		rt.name = "rt3";
		rts.Add(rt);

		spheres = MonoBehaviour.Instantiate(Resources.Load<GameObject>("Image_ChangeFrame")).GetComponent<Image_ChangeFrame>();
		for (int i = 0; i < 3; i++) {
			spheres.cam[i].targetTexture = rts [i];

			var screen = MonoBehaviour.Instantiate (fullScreen, fullGrid);
			screen.gameObject.SetActive(true);
			screen.name = "ImageFull" + i;
			screen.Initialized (i, spheres);
			imageFullScreens.Add (screen);
		}
		// Reorders siblings from 0,1,2 to 2,0,1, so ResetFull puts view 2 (previous item) above,
		// view 0 (main) at the centre and view 1 (next) below.
		for (int i = 0; i < imageFullScreens.Count; i++) {
			switch (imageFullScreens [i].selfIdx) {
				case 1:
					imageFullScreens [i].transform.SetSiblingIndex (2);
					break;
				case 2:
					imageFullScreens [i].transform.SetSiblingIndex (0);
					break;
			}
		}
	}

	public override void Loaded()
	{
		base.Loaded ();
		// Without data the frame keeps its previous mainData and skips reloading.
		if (data == null) {
			return;
		} else {
			if (data.Length > 0) {
				mainData = (ImageData)data [0];
			}
		}
		// Item count of the current node; it bounds the neighbour checks and the scroll range.
		NodeDataCount = DataMgr.GetProxy (DataMgr.CurrentPlayNodeIdx).keys.Count;
		LoadCache (true);
		ResetFull ();
		ResetFullData (mainData, 0);
	}

	public override void Refresh ()
	{
		// Unlike Loaded, which shows sub-image 0, this shows DataMgr.CurrentImageIdx.
		mainData = (ImageData)DataMgr.GetDatas (DataMgr.CurrentPlayNodeIdx, DataMgr.CurrentPlayIdx);
		LoadCache (true);
		ResetFull ();
		ResetFullData (mainData, DataMgr.CurrentImageIdx);
	}

	public override string[] Listeners ()
	{
		return new string[] {
			"CombineTips",
			"OTTCombineSuccess",
			"PlayInfoUpdate",
			"ImageBGMPlay"
		};
	}

	public override void HandleNotifications (string notificationName, params object[] data)
	{
		// Every case acts on the view at mainScreenIdx. All but CombineTips are ignored while the
		// GameObject is inactive. ImageBGMPlay expects a bool first argument.
		switch (notificationName) {
			case "CombineTips":
				imageFullScreens [mainScreenIdx].Tips.SetTips (DetailVideoFrame_Tips.TipsType.CombineTips);
				imageFullScreens [mainScreenIdx].GetVideoPayData (false);
				break;
			case "OTTCombineSuccess":
				if (gameObject.activeSelf && imageFullScreens [mainScreenIdx].Tips.CurrentTipsType == DetailVideoFrame_Tips.TipsType.CombineTips) {
					imageFullScreens [mainScreenIdx].CombineSucess ();
				}
				break;
			case "PlayInfoUpdate":
				if (gameObject.activeSelf) {
					imageFullScreens [mainScreenIdx].ViewPayImage ();
				}
				break;
			case "ImageBGMPlay":
				if (gameObject.activeSelf) {
					imageFullScreens [mainScreenIdx].GetVideoPayData ((bool)data [0]);
				}
				break;
		}
	}

	private int NodeDataCount = 0;
	/// <summary>
	/// Queues one download batch: the current image, the next and previous items when they exist,
	/// and mainData's second child when it has more than one child. With _SetUI it also fills view
	/// 1 with the next item and view 2 with the previous one, which matches the layout only while
	/// mainScreenIdx is 0.
	/// </summary>
	private void LoadCache(bool _SetUI=false)
	{
		string nextUrl = "";
		if (DataMgr.CurrentPlayIdx + 1 < NodeDataCount) {
			BaseData nextdata = DataMgr.GetDatas (DataMgr.CurrentPlayNodeIdx, DataMgr.CurrentPlayIdx + 1);
			nextUrl = nextdata.GetFullImage ();
			if (_SetUI) {
				imageFullScreens [1].SetUIData (nextdata);
			}
		}
		string lastUrl = "";
		if (DataMgr.CurrentPlayIdx > 0) {
			BaseData lastdata = DataMgr.GetDatas (DataMgr.CurrentPlayNodeIdx, DataMgr.CurrentPlayIdx - 1);
			lastUrl = lastdata.GetFullImage ();
			if (_SetUI) {
				imageFullScreens [2].SetUIData (lastdata);
			}
		}
		string downUrl = "";
		if (mainData.GetChildCount() > 1)
		{
			downUrl = mainData.GetChild(1).GetFullImage();
		}
		string mainUrl = "";

		CacheImage.AddDownLoad (new string[]{
			mainData.GetFullImage(),
			nextUrl,
			lastUrl,
			downUrl,
			mainUrl,
		});
	}

	private float max = 0;
	private float min = 0;
	private Vector3? lastPosition;
	private void ResetFull()
	{
		// One screen height of travel per earlier item downward and per later item upward.
		// Example: height 1920, 5 items, index 1 gives min -1920 and max 5760.
		min = DataMgr.CurrentPlayIdx * AdjustScreen.CurrentHeight * -1;
		max = (NodeDataCount - DataMgr.CurrentPlayIdx - 1) * AdjustScreen.CurrentHeight;
		fullGrid.localPosition = Vector3.zero;
		for (int i = 0; i < fullGrid.childCount; i++) {
			// Child 0 goes one height above, child 1 to the centre, child 2 one height below.
			fullGrid.GetChild (0).localPosition = new Vector3 (0, AdjustScreen.CurrentHeight, 0);
			fullGrid.GetChild (1).localPosition = Vector3.zero;
			fullGrid.GetChild (2).localPosition = new Vector3 (0, -AdjustScreen.CurrentHeight, 0);
		}
	}

	private void ResetFullData(BaseData fullData=null,int idx=0)
	{
		imageFullScreens [0].SetUIData (fullData, idx);
		imageFullScreens[0].ShowImages(idx, true);
	}


	void Update()
	{
		VideoPlay ();
		MoveControl ();
	}

	/// <summary>
	/// Resets the ring and the snap state so the next load starts with view 0 as main. If
	/// DetailVideoFrame is current, FrameMgr receives a callback that calls its Replay.
	/// </summary>
	public override void Close()
	{
		base.Close ();
		mainScreenIdx = 0;
		moveCount = 0;
		selfmove = false;
		DevideScreenPlayer.Ins.Close();
		BaseFrame currentFrame = FrameMgr.GetCurrentFrame();
		if (FrameMgr.Frame.ContainsKey("DetailVideoFrame") && currentFrame.Equals(FrameMgr.GetFrame("DetailVideoFrame"))) {
			FrameMgr.DeactiveFrameFunc = () => {
				(currentFrame as DetailVideoFrame).Replay();
			};
		}
	}


	private void VideoPlay(bool b = false)
	{
		// The shared player is paused while the main view reports video playing and the player can
		// play; otherwise it is unpaused.
		if (imageFullScreens [mainScreenIdx].GetVideoPlay) {
			if (DevideScreenPlayer.Ins.player.Control.CanPlay ()) {
				DevideScreenPlayer.Ins.Pause = true;
			}
		} else {
			DevideScreenPlayer.Ins.Pause = false;
		}
	}


	  
	private Vector3 delta;
	private bool dragging = false;
	//实现开始拖拽事件回调
	public void OnDragBegin()
	{
		dragging = true;
		lastPosition = Input.mousePosition;
	}
	//实现结束拖拽事件回调
	public void OnDragEnd()
	{
		dragging = false;
		lastPosition = null;
		// diff is the distance past the last page boundary, in [0, height). A last-frame movement
		// over 5 pixels snaps in that direction; otherwise the grid snaps to the nearer boundary.
		// Example: height 1000, y 2300 gives diff 300; delta +8 snaps to 3000, delta +2 snaps to
		// 2000.
		float diff = Mathf.Repeat (fullGrid.localPosition.y, AdjustScreen.CurrentHeight);
        float snapOffset = 0;
        if (Mathf.Abs(delta.y)>5) {
            if (delta.y > 0) { snapOffset = AdjustScreen.CurrentHeight - diff; }
            else { snapOffset = -diff; }
        }
        else if(diff>AdjustScreen.CurrentHeight*1f/2)
            snapOffset = AdjustScreen.CurrentHeight - diff;
		else
			snapOffset = -diff;
		
		TargetY = fullGrid.localPosition.y + snapOffset;
		lastCount = moveCount;
		// Pages moved since the start; a change means the main item changed, and RefreshImageFull
		// steps one item in that direction.
		moveCount = Mathf.RoundToInt (TargetY / AdjustScreen.CurrentHeight);
		if (moveCount != lastCount) {
			RefreshImageFull (moveCount > lastCount);
		}
		selfmove = true;
	}

	private float TargetY;
	private bool selfmove = false;
	private int lastCount = 0;
	private int moveCount = 0;
	//实现拖拽中事件回调
	private void MoveControl()
	{
		if (dragging)
			ScreenDragMove ();
		if (selfmove)
			ScreenSelfMove ();
	}

	private void ScreenDragMove()
	{
		//如果lastPosition为空，说明还没有拖拽滑动，则lastPosition等于当前坐标
		if (lastPosition == null)
		{
			lastPosition = Input.mousePosition;
			return;
		}
		//表示实时的delta   
		delta = Input.mousePosition - (Vector3)lastPosition;
		// A move that would reach min or max is dropped and delta is zeroed, so the grid stays
		// inside the range and OnDragEnd sees no fling.
		if (fullGrid.localPosition.y + delta.y >= max || fullGrid.localPosition.y + delta.y <= min) {
			delta = Vector3.zero;lastPosition = Input.mousePosition;
			return;
		}
		fullGrid.localPosition += new Vector3 (0, delta.y, 0);
		lastPosition = Input.mousePosition;
	}

	private void ScreenSelfMove()
	{
		// Halves the remaining distance each frame and lands exactly once within 2 units; 700
		// units settle in nine frames.
		float pos = Mathf.Lerp(fullGrid.localPosition.y, TargetY, 0.5f);
		fullGrid.localPosition = new Vector3 (0, pos, 0);
		if (Mathf.Abs (pos - TargetY) < 2) {
			fullGrid.localPosition = new Vector3 (0, TargetY, 0);
			selfmove = false;
		}
	}

	/// <summary>
	/// Clears the old main view, steps CurrentPlayIdx and rotates mainScreenIdx around 0,1,2. The
	/// following view gets the new neighbour and is moved one height beyond the main view, so the
	/// views leapfrog instead of being rebuilt.
	/// </summary>
	private void RefreshImageFull(bool moveUp)
	{
		imageFullScreens [mainScreenIdx].SetUIData (null, 0);
		if (moveUp) {
			DataMgr.CurrentPlayIdx++;
			mainScreenIdx = mainScreenIdx + 1 > 2 ? 0 : mainScreenIdx + 1;
			moveScreenIdx = mainScreenIdx + 1 > 2 ? 0 : mainScreenIdx + 1;
			if (DataMgr.CurrentPlayIdx + 1 < NodeDataCount) {
				BaseData data = DataMgr.GetDatas (DataMgr.CurrentPlayNodeIdx, DataMgr.CurrentPlayIdx + 1);
				imageFullScreens [moveScreenIdx].SetUIData (data);
				// Prefetches the item two ahead; moving down queues the previous item instead.
				if (DataMgr.CurrentPlayIdx + 2 < NodeDataCount) {
					BaseData nextdata = DataMgr.GetDatas (DataMgr.CurrentPlayNodeIdx, DataMgr.CurrentPlayIdx + 2);
					CacheImage.AddDownLoad (new string[] {
						nextdata.GetFullImage()
					});
				}
				// One height below the main view, where the next item appears when dragging up.
				imageFullScreens [moveScreenIdx].transform.localPosition = imageFullScreens [mainScreenIdx].transform.localPosition - new Vector3 (0, AdjustScreen.CurrentHeight, 0);
			}
		} else {
			DataMgr.CurrentPlayIdx--;
			mainScreenIdx = mainScreenIdx - 1 < 0 ? 2 : mainScreenIdx - 1;
			moveScreenIdx = mainScreenIdx - 1 < 0 ? 2 : mainScreenIdx - 1;
			if (DataMgr.CurrentPlayIdx > 0) {
				BaseData data = DataMgr.GetDatas (DataMgr.CurrentPlayNodeIdx, DataMgr.CurrentPlayIdx - 1);
				imageFullScreens [moveScreenIdx].SetUIData (data);
				CacheImage.AddDownLoad (new string[] {
					data.GetFullImage()
				});
			}


			// On moving down the view is repositioned above the main view even when no previous
			// item exists.
			imageFullScreens [moveScreenIdx].transform.localPosition = imageFullScreens [mainScreenIdx].transform.localPosition + new Vector3 (0, AdjustScreen.CurrentHeight, 0);
		}
		// Taken from the view, which received this item in an earlier SetUIData.
		mainData = imageFullScreens [mainScreenIdx].currentData;
		imageFullScreens[mainScreenIdx].ShowImages(0, true);
	}
}
