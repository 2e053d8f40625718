/*
 * A frame whose Back button calls FrameMgr.DeactiveFrame; each load hides TitleFrame's bottom bar
 * and puts Count back at its local origin.
 */
using UnityEngine;
using UnityEngine.UI;

public class TwoScreenStudy : BaseFrame
{
	public Button Back;
	public GameObject Count;
	void Start()
	{
		BaseStart();
		SetButtom();
	}
	void SetButtom()
	{
		Back.onClick.AddListener(() =>
		{
			FrameMgr.DeactiveFrame();
		});
	}
	public override void Loaded()
	{
		base.Loaded();
		TitleFrame.Ins.BottomView(false);
		Count.transform.localPosition = new Vector3(0, 0, 0);
	}
	void Update()
	{
	}
}
