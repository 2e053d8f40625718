/*
 * Shows an end-of-video panel in VR that counts down the last eight seconds and offers up to three
 * following videos from the current list as cards. Update watches the player's remaining time and
 * opens the panel once via SetUI, which records the playing index in current and fills the cards.
 * The player's finished event then plays current + next, or returns to the detail view when next
 * is 0. Every switch runs inside a VR_MaskFrame fade.
 */
using System;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.UI;

public class VR_PlayEndFrame : BaseFrame
{
	public Text tips;

	public Image circle;

	public UIEventListener btnClose;

	private UIEventListener btnLeft;

	private UIEventListener btnCenter;

	private UIEventListener btnRight;

	public CanvasTweenAlpha tweenAlpha;

	private int current;

	private int next = 1;

	public PlayerListPrefab left;

	public PlayerListPrefab center;

	public PlayerListPrefab right;

	private bool view;

	private void Start()
	{
		// Each card gets its own material copy, so setting one card's shader texture leaves the
		// others unchanged. All three copies come from left's material.
		Material material = UnityEngine.Object.Instantiate(left.bg.material);
		left.bg.material = material;
		material = UnityEngine.Object.Instantiate(left.bg.material);
		center.bg.material = material;
		material = UnityEngine.Object.Instantiate(left.bg.material);
		right.bg.material = material;
		left.btn.GetComponent<UIEventListener>().onClick = delegate
		{
			// Left holds the video right after current, so next is 1. The switch happens inside
			// the fade-in callback, which closes this panel, moves the play index and fades back
			// out.
			VRMgr.ListenButtonClick = false;
			VRMgr.currentView = VRMgr.CurrentView.PlayView;
			next = 1;
			VR_MaskFrame maskFrame = VR_MaskFrame.Ins;
			maskFrame.ViewMaskIn(delegate
			{
				Close();
				DataMgr.CurrentPlayIdx = current + next;
				DataMgr.Play();
				maskFrame.ViewMaskOut();
			});
		};
		center.btn.GetComponent<UIEventListener>().onClick = delegate
		{
			VRMgr.ListenButtonClick = false;
			VRMgr.currentView = VRMgr.CurrentView.PlayView;
			BaseProxy proxy = DataMgr.GetProxy(DataMgr.CurrentPlayNodeIdx);
			// When only one video follows, the center card shows it and next is 1; otherwise
			// center holds the second following video. For example, with 6 keys and index 4, next
			// is 1; with index 2, next is 2.
			next = ((DataMgr.CurrentPlayIdx == proxy.keys.Count - 2) ? 1 : 2);
			VR_MaskFrame maskFrame = VR_MaskFrame.Ins;
			maskFrame.ViewMaskIn(delegate
			{
				Close();
				DataMgr.CurrentPlayIdx = current + next;
				DataMgr.Play();
				maskFrame.ViewMaskOut();
			});
		};
		right.btn.GetComponent<UIEventListener>().onClick = delegate
		{
			VRMgr.ListenButtonClick = false;
			VRMgr.currentView = VRMgr.CurrentView.PlayView;
			// Right appears only when three videos follow and holds the third, so next is 3.
			next = 3;
			VR_MaskFrame maskFrame = VR_MaskFrame.Ins;
			maskFrame.ViewMaskIn(delegate
			{
				Close();
				DataMgr.CurrentPlayIdx = current + next;
				DataMgr.Play();
				maskFrame.ViewMaskOut();
			});
		};
		btnClose.onClick = delegate
		{
			VRMgr.ListenButtonClick = false;
			VRMgr.currentView = VRMgr.CurrentView.PlayView;
			Close();
		};
		btnClose.onDown = delegate
		{
			CameraController.ClickAudio();
		};
		left.btn.GetComponent<UIEventListener>().onDown = delegate
		{
			CameraController.ClickAudio();
		};
		center.btn.GetComponent<UIEventListener>().onDown = delegate
		{
			CameraController.ClickAudio();
		};
		right.btn.GetComponent<UIEventListener>().onDown = delegate
		{
			CameraController.ClickAudio();
		};
		btnClose.onDown = delegate
		{
			CameraController.ClickAudio();
		};
		left.tweenPosition.GetComponent<TweenPosition>().AddEvent();
		center.tweenPosition.GetComponent<TweenPosition>().AddEvent();
		right.tweenPosition.GetComponent<TweenPosition>().AddEvent();
		BaseStart();
		DevideScreenPlayer.Ins.player.Events.AddListener(delegate(MediaPlayer player, MediaPlayerEvent.EventType eventType, ErrorCode errorCode)
		{
			// Only in VR: after leaving it the flat player's own handler plays the next video.
			if (eventType == MediaPlayerEvent.EventType.FinishedPlaying && AppConst.uIMode == AppConst.UIMode.VRUI)
			{
				// next is 0 only when Update saw the last video in the list playing. Any other
				// value is an offset from current: 1 unless a card click changed it.
				if (next != 0)
				{
					VRMgr.currentView = VRMgr.CurrentView.PlayView;
					VR_MaskFrame maskFrame = VR_MaskFrame.Ins;
					maskFrame.ViewMaskIn(delegate
					{
						Close();
						DataMgr.CurrentPlayIdx = current + next;
						DataMgr.Play();
						maskFrame.ViewMaskOut();
					});
				}
				else
				{
					VRMgr.currentView = VRMgr.CurrentView.DetailView;
					VR_MaskFrame maskFrame = VR_MaskFrame.Ins;
					// The texture is loaded before the fade so the callback can assign it as
					// fullImage after the player switches to background-image mode.
					Texture texture = Resources.Load<Texture>("10105347219");
					maskFrame.ViewMaskIn(delegate
					{
						DevideScreenPlayer.Ins.Close();
						Close();
						VRMgr.GetFrame("VR_PlayerControllerFrame").Close();
						VRMgr.GetFrame("VR_DetailFrame").Active();
						DevideScreenPlayer.Ins.CurrentVideoType = DevideScreenPlayer.VideoType.NONE_VIDEO;
						DevideScreenPlayer.Ins.PlayFullImageAsBg();
						DevideScreenPlayer.Ins.SetFullImageUrl();
						DevideScreenPlayer.Ins.fullImage = texture;
						maskFrame.ViewMaskOut();
					});
				}
			}
		});
		float smallOffset = 0.5f;
		float cardStep = 340f;
		// Horizontal distance to the origin from the frame's position, shifted 0.5 back on z and
		// divided by scale to get local units. For example, position (0,0,2.5) at scale 0.004
		// gives 2/0.004 = 500.
		float distance = Vector2.Distance(new Vector2(base.transform.localPosition.x, base.transform.localPosition.z - smallOffset), Vector2.zero) / base.transform.localScale.z;
		// The angle comes from that distance and a 340-unit card step; right uses +angle and left
		// -angle, mirroring them about the center card.
		float angle = SetUIDircition.GetAngle(distance, cardStep);
		PosAndRot position = SetUIDircition.GetPosition(distance, angle);
		right.transform.localPosition = position.Position;
		right.transform.localEulerAngles = position.EulerAngle;
		position = SetUIDircition.GetPosition(distance, 0f - angle);
		left.transform.localPosition = position.Position;
		left.transform.localEulerAngles = position.EulerAngle;
	}

	public override void Loaded()
	{
		base.Loaded();
		// Scaled to 0.004 and placed at local z VRMgr.Distance, with content hidden until Update
		// opens it.
		base.transform.localScale = Vector3.one * 0.004f;
		base.transform.localPosition = new Vector3(0f, 0f, VRMgr.Distance);
		base.transform.GetChild(0).gameObject.SetActive(value: false);
	}

	public override void Close()
	{
		// Content is hidden only after the fade-out ends, and the video leaves the 2D mode that
		// _SetUI turned on.
		canvasTweenAlpha.FadeOut(delegate
		{
			base.transform.GetChild(0).gameObject.SetActive(value: false);
			DevideScreenPlayer.Ins.Set2DVideo(to2D: false);
		});
	}

	private void Update()
	{
		// In CVR mode the panel stays hidden; view is reset once so it can reopen later.
		if (AppConst.uIMode == AppConst.UIMode.CVR)
		{
			if (view)
			{
				view = false;
				base.transform.GetChild(0).gameObject.SetActive(value: false);
			}
		}
		else if (DevideScreenPlayer.Ins.CurrentVideoType != DevideScreenPlayer.VideoType.ASSET_TYPE_VR_IMAGE && DevideScreenPlayer.Ins.CurrentVideoType != DevideScreenPlayer.VideoType.ASSET_TYPE_NORMAL_LIVE && DevideScreenPlayer.Ins.remainingTime != -1f && DevideScreenPlayer.Ins.remainingTime < 8f && DevideScreenPlayer.Ins.remainingTime > 0f)
		{
			// The countdown applies only to videos other than VR images and live streams, when
			// remaining time is known (not -1) and between 0 and 8 seconds.
			BaseProxy proxy = DataMgr.GetProxy(DataMgr.CurrentPlayNodeIdx);
			// On the last video in the list no panel opens, and next = 0 makes the finished event
			// return to the detail view.
			if (DataMgr.CurrentPlayIdx == proxy.keys.Count - 1)
			{
				next = 0;
			}
			else
			{
				// For example, 5.2 seconds left shows 6 and fills the circle to 5.2 / 8 = 0.65.
				tips.text = Mathf.CeilToInt(DevideScreenPlayer.Ins.remainingTime) + "秒后自动播放下一个视频";
				circle.fillAmount = DevideScreenPlayer.Ins.remainingTime * 1f / 8f;
				// view limits SetUI, and with it the reset of current and next, to once per
				// countdown.
				if (!view)
				{
					SetUI();
				}
			}
		}
		else
		{
			// Outside the countdown window the panel hides and view clears for the next video.
			view = false;
			base.transform.GetChild(0).gameObject.SetActive(value: false);
		}
	}

	private void SetUI()
	{
		_SetUI();
		// Alpha is forced to 0 first so the fade-in starts from transparent.
		tweenAlpha.InitAlpha(0f);
		tweenAlpha.FadeIn();
	}

	private void _SetUI()
	{
		VRMgr.currentView = VRMgr.CurrentView.EndView;
		// current is captured here so clicks and auto-advance count from the video that was
		// playing when the screen opened; next goes back to the following video.
		current = DataMgr.CurrentPlayIdx;
		next = 1;
		if (VRMgr.GetFrame("VR_PlayerControllerFrame").gameObject.activeSelf)
		{
			VRMgr.GetFrame("VR_PlayerControllerFrame").Close();
		}
		view = true;
		DevideScreenPlayer.Ins.Set2DVideo(to2D: true);
		base.transform.GetChild(0).gameObject.SetActive(value: true);
		BaseProxy proxy = DataMgr.GetProxy(DataMgr.CurrentPlayNodeIdx);
		// Card layout depends on how many videos follow: one fills only center, two fill left and
		// center, three fill all cards. Update never calls this with none following.
		if (DataMgr.CurrentPlayIdx == proxy.keys.Count - 2)
		{
			left.gameObject.SetActive(value: false);
			right.gameObject.SetActive(value: false);
			BaseData baseData = proxy.vidoDatas[proxy.keys[DataMgr.CurrentPlayIdx + 1]];
			// Each card first shows VRMgr's background and its bg's first child. When the poster
			// loads, it swaps in the poster and hides that child.
			ExpandFunc.SetCustomShaderTex(center.bg, VRMgr.Ins.GetBG());
			center.videoName.text = baseData.GetName();
			center.videoName.transform.parent.GetComponent<TextTween>().ReSize();
			center.bg.transform.GetChild(0).gameObject.SetActive(value: true);
			LoadImage.Ins.ImageLoad(baseData.GetPoster(), delegate(Texture tex)
			{
				ExpandFunc.SetCustomShaderTex(center.bg, tex);
				center.bg.transform.GetChild(0).gameObject.SetActive(value: false);
			});
			// The countdown circle moves onto the card holding index + 1, the video auto-play
			// picks.
			circle.transform.parent = center.bg.transform.parent;
			circle.transform.localPosition = Vector3.zero;
		}
		else if (DataMgr.CurrentPlayIdx == proxy.keys.Count - 3)
		{
			left.gameObject.SetActive(value: true);
			right.gameObject.SetActive(value: false);
			// Here left holds index + 1 and center index + 2, matching the next values 1 and 2
			// that their clicks set.
			BaseData baseData = proxy.vidoDatas[proxy.keys[DataMgr.CurrentPlayIdx + 1]];
			left.videoName.text = baseData.GetName();
			left.videoName.transform.parent.GetComponent<TextTween>().ReSize();
			ExpandFunc.SetCustomShaderTex(left.bg, VRMgr.Ins.GetBG());
			left.bg.transform.GetChild(0).gameObject.SetActive(value: true);
			LoadImage.Ins.ImageLoad(baseData.GetPoster(), delegate(Texture tex)
			{
				ExpandFunc.SetCustomShaderTex(left.bg, tex);
				left.bg.transform.GetChild(0).gameObject.SetActive(value: false);
			});
			baseData = proxy.vidoDatas[proxy.keys[DataMgr.CurrentPlayIdx + 2]];
			center.videoName.text = baseData.GetName();
			center.videoName.transform.parent.GetComponent<TextTween>().ReSize();
			ExpandFunc.SetCustomShaderTex(center.bg, VRMgr.Ins.GetBG());
			center.bg.transform.GetChild(0).gameObject.SetActive(value: true);
			LoadImage.Ins.ImageLoad(baseData.GetPoster(), delegate(Texture tex)
			{
				ExpandFunc.SetCustomShaderTex(center.bg, tex);
				center.bg.transform.GetChild(0).gameObject.SetActive(value: false);
			});
			circle.transform.parent = left.bg.transform.parent;
			circle.transform.localPosition = Vector3.zero;
		}
		else if (DataMgr.CurrentPlayIdx < proxy.keys.Count - 3)
		{
			left.gameObject.SetActive(value: true);
			right.gameObject.SetActive(value: true);
			BaseData baseData = proxy.vidoDatas[proxy.keys[DataMgr.CurrentPlayIdx + 1]];
			left.videoName.text = baseData.GetName();
			left.videoName.transform.parent.GetComponent<TextTween>().ReSize();
			ExpandFunc.SetCustomShaderTex(left.bg, VRMgr.Ins.GetBG());
			left.bg.transform.GetChild(0).gameObject.SetActive(value: true);
			LoadImage.Ins.ImageLoad(baseData.GetPoster(), delegate(Texture tex)
			{
				ExpandFunc.SetCustomShaderTex(left.bg, tex);
				left.bg.transform.GetChild(0).gameObject.SetActive(value: false);
			});
			baseData = proxy.vidoDatas[proxy.keys[DataMgr.CurrentPlayIdx + 2]];
			center.videoName.text = baseData.GetName();
			center.videoName.transform.parent.GetComponent<TextTween>().ReSize();
			ExpandFunc.SetCustomShaderTex(center.bg, VRMgr.Ins.GetBG());
			center.bg.transform.GetChild(0).gameObject.SetActive(value: true);
			LoadImage.Ins.ImageLoad(baseData.GetPoster(), delegate(Texture tex)
			{
				ExpandFunc.SetCustomShaderTex(center.bg, tex);
				center.bg.transform.GetChild(0).gameObject.SetActive(value: false);
			});
			baseData = proxy.vidoDatas[proxy.keys[DataMgr.CurrentPlayIdx + 3]];
			right.videoName.text = baseData.GetName();
			right.videoName.transform.parent.GetComponent<TextTween>().ReSize();
			ExpandFunc.SetCustomShaderTex(right.bg, VRMgr.Ins.GetBG());
			right.bg.transform.GetChild(0).gameObject.SetActive(value: true);
			LoadImage.Ins.ImageLoad(baseData.GetPoster(), delegate(Texture tex)
			{
				ExpandFunc.SetCustomShaderTex(right.bg, tex);
				right.bg.transform.GetChild(0).gameObject.SetActive(value: false);
			});
			circle.transform.parent = left.bg.transform.parent;
			circle.transform.localPosition = Vector3.zero;
		}
	}
}
