/*
 * A small menu frame: Back deactivates the current frame, All opens "AllCheck", and each of the
 * three tiles opens "DetailVideoFrame" with no extra data.
 */
using UnityEngine;
using UnityEngine.UI;

public class Labels : BaseFrame
{
    public Button Back;
    public Button All;
    public Button Tex1;
    public Button Tex2;
    public Button Tex3;
    // Start is called before the first frame update
    void Start()
    {
        BaseStart();
        SetButtom();
    }

    private void SetButtom()
    {
        Back.onClick.AddListener(() => FrameMgr.DeactiveFrame());
        All.onClick.AddListener(() => FrameMgr.ActiveFrame("AllCheck", true));
        Tex1.onClick.AddListener(() => FrameMgr.ActiveFrame("DetailVideoFrame", true));
        Tex2.onClick.AddListener(() => FrameMgr.ActiveFrame("DetailVideoFrame", true));
        Tex3.onClick.AddListener(() => FrameMgr.ActiveFrame("DetailVideoFrame", true));
    }

    public override void Loaded()
    {

        // Hides the shared title bar whenever this frame loads.
        TitleFrame.Ins.Close();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
