/*
 * Runs a half-second black fade over the VR view. ViewMaskIn and ViewMaskOut set the direction and
 * restart the timer, and Update ramps the alpha and runs the stored callback when the fade ends.
 * Callers swap content inside the fade-in callback and then call ViewMaskOut. A separate tips mask
 * is shown, tinted or hidden through notifications or SetTipsMask.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class VR_MaskFrame : BaseFrame
{
	public UIEventListener mask;

	public UIEventListener fadeMask;

	public GameObject tipsMask;

	public GameObject Loading;

	private Canvas c_fadeMask;

	private Graphic g_fadeMask;

	private bool fadeIn;

	private Action End;

	private const float during = 0.5f;

	private Graphic commonMask;

	public static bool InMaskFade;

	private static VR_MaskFrame ins;

	private bool loadingView;

	private float time = -1f;

	public static VR_MaskFrame Ins
	{
		get
		{
			if (ins == null)
			{
				// Looked up through VRMgr when read before Awake has stored the instance.
				ins = (VR_MaskFrame)VRMgr.GetFrame("VR_MaskFrame");
			}
			return ins;
		}
	}

	private void Awake()
	{
		ins = this;
	}

	private void Start()
	{
		c_fadeMask = fadeMask.transform.parent.GetComponent<Canvas>();
		g_fadeMask = fadeMask.transform.GetComponent<Graphic>();
		commonMask = tipsMask.transform.GetChild(0).GetComponent<Graphic>();
		BaseStart();
		mask.onClick = delegate
		{
			VRMgr.GetFrame("VR_PlayerControllerFrame").Close();
		};
		VRMgr.AddFrame(this);
		// Fades the mask out 0.2 seconds after the frame registers, so its canvas ends up hidden.
		AppConst.Delay(delegate
		{
			ViewMaskOut();
		}, 0.2f, null);
	}

	private void Update()
	{
		if (time > -1f)
		{
			time += Time.deltaTime;
			// Alpha follows elapsed time; for example, 0.25 s gives 0.5 in either direction. It is
			// clamped only on the final frame.
			float alpha = (fadeIn ? (time / during) : (1f - time / during));
			if (time > during)
			{
				if (!fadeIn)
				{
					c_fadeMask.gameObject.SetActive(value: false);
				}
				// The timer is cleared before End runs, so a callback that starts the next fade,
				// as ViewMaskIn callers do with ViewMaskOut, is not cancelled. The clamped end
				// alpha then becomes the colour that fade starts from.
				time = -1f;
				alpha = Mathf.Clamp01(alpha);
				End?.Invoke();
				if (loadingView)
				{
					Loading.SetActive(value: true);
				}
			}
			g_fadeMask.color = new Color(0f, 0f, 0f, alpha);
		}
	}

	public override string[] Listeners()
	{
		return new string[2] { "SetMaskView", "CloseMaskView" };
	}

	public override void HandleNotifications(string notificationName, params object[] data)
	{
		if (notificationName == "SetMaskView")
		{
			tipsMask.SetActive(value: true);
			if (data.Length != 0)
			{
				// An optional first argument must be a Color; it tints the tips mask's first
				// child.
				commonMask.color = (Color)data[0];
			}
		}
		else if (notificationName == "CloseMaskView")
		{
			tipsMask.SetActive(value: false);
		}
	}

	/// <summary>
	/// 调节视野弹出
	/// </summary>
	public void ViewMaskIn(Action action = null, bool maskAll = true, bool loadingView = false)
	{
		InMaskFade = true;
		End = action;
		fadeIn = true;
		// maskAll picks sorting order 100, otherwise -100, which decides which canvases the fade
		// draws over.
		c_fadeMask.sortingOrder = ((!maskAll) ? (-100) : 100);
		c_fadeMask.gameObject.SetActive(value: true);
		time = 0f;
		this.loadingView = loadingView;
	}

	/// <summary>
	/// 调节视野退出
	/// </summary>
	public void ViewMaskOut(Action action = null)
	{
		InMaskFade = false;
		End = action;
		fadeIn = false;
		c_fadeMask.gameObject.SetActive(value: true);
		time = 0f;
		if (loadingView)
		{
			Loading.SetActive(value: false);
		}
		loadingView = false;
	}

	/// <summary>
	/// 设置遮罩显示隐藏
	/// </summary>
	/// <param name="view">显示标识</param>
	public void SetTipsMask(bool view)
	{
		tipsMask.SetActive(view);
	}

	public override void Close()
	{
	}
}
