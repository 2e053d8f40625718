/*
 * A screen frame whose buttons are wired up when it starts. Back closes the current frame through
 * FrameMgr, and Search opens the "Searchs" frame. Live and ImageBack switch between the LiveGame
 * and ThreeDMovie panels so that one is shown at a time. When loaded, it sends notifications that
 * hide the top and bottom title views.
 */
using UnityEngine;
using UnityEngine.UI;

public class IMAX : BaseFrame {
    public Button Back;
    public Button Search;
    public Button ThreeD;
    public Button Live;
    public Button ImageBack;
    public GameObject ThreeDMovie;
    public GameObject LiveGame;
    public GameObject MoreLive;
    // Use this for initialization
    void Start () {
        BaseStart();
        SetButtom();   
    }
    // Update is called once per frame
    void Update () {
        
    }

    void SetButtom()
    {
        Back.onClick.AddListener(() => {
            FrameMgr.DeactiveFrame();
        });
        ImageBack.onClick.AddListener(() => {
            ThreeDMovie.SetActive(true);
            LiveGame.SetActive(false);
        });
        Search.onClick.AddListener(() => {
            FrameMgr.ActiveFrame("Searchs", true);
        });
        Live.onClick.AddListener(() => {
            LiveGame.SetActive(true);
            ThreeDMovie.SetActive(false);
        });
    }

    public override void Loaded()
    {
        Notifications.SendNotification("TitieFrameTopView", false);
        Notifications.SendNotification("TitieFrameBottomView", false);
    }

}
