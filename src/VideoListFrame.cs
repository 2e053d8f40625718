/*
 * Sets up a swipe carousel of three image slots shown side by side, with dataOfObj mapping each
 * slot to one of mainViewCount data items. MainView resets the indices and mapping on every call.
 * Only on the first call, guarded by mainViewInit, does it attach the ScrollUnlimit UpdateNext
 * handler and position the images, so the handler is added once. On each swipe the handler
 * reassigns the entering slot's data index from su.offsetCount.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class VideoListFrame : BaseFrame
{
    #region 变量
    static VideoListFrame ins;

    // 共有的元素
    public ZToggle[] toggles;

    // 非共有的元素
    public RawImage[] images;
    public UIEventListener btnEye;
    public UIEventListener btnFull;
    public GameObject nameObj;
    public Text vname;
    public Button btnReconnect;
    Vector2 small;
    Vector2 big;


    bool mainViewInit;
    float dis;


    int currentDataIdx;
    int currentObjIdx;
    float currentPos;

    // 数据据物体
    Dictionary<int, int> dataOfObj = new Dictionary<int, int>();

    float delta;
    float? lastPosX;

    public int cols=2;

    // 关闭默认视频
    bool closeNormalVideo = true;

    int disX = 500;
    int disY = 330;
    #endregion

    #region 主视图
    /// <summary>
    /// Number of data items the slots cycle through; UpdateNext uses the same modulus 5.
    /// </summary>
    int mainViewCount = 5;
    #endregion

    ScrollUnlimit su;

    void Start()
    {
        MainView();
    }
    void LateUpdate()
    {
        
    }
    void SelectVideo(int idx, bool needOffset = false)
    {
        
    }
    public void MainView()
    {
        currentDataIdx = 0;
        currentObjIdx = 0;
        dataOfObj.Clear();

        // Slot 2 sits left of slot 0, so it starts on data item 4, the last of five.
        dataOfObj.Add(0, 0);
        dataOfObj.Add(1, 1);
        dataOfObj.Add(2, 4);

        if (!mainViewInit)
        {
            mainViewInit = true;
            var widthPanel = images[0].transform.parent.gameObject;

            // Neighbouring slots sit one screen width plus 20 to each side, just out of view.
            dis = Screen.width + 20;
            su = GameObject.Find("offsets").transform.GetComponent<ScrollUnlimit>();

            su.UpdateNext += (b) =>
            {
                // enteringSlot: the slot entering view, one past the offset in the swipe direction.
                int enteringSlot = -su.offsetCount - (b?1:-1);
                // Mathf.Repeat wraps into 0 up to the length; e.g. offsetCount 2 and b true give
                // enteringSlot -3, slot 0 and data 2, while b false gives -1, slot 2 and data 4.
                int m_preDataIdx = (int)Mathf.Repeat(enteringSlot, 3);
                if (m_preDataIdx<0)
                {
                    m_preDataIdx += 3;
                }
                int m_nextDataIdx = (int)Mathf.Repeat(enteringSlot, 5);
                if (m_nextDataIdx < 0)
                {
                    m_nextDataIdx += 5;
                }

                dataOfObj[m_preDataIdx] = m_nextDataIdx;
                
                int m_currentDataIdx = (int)Mathf.Repeat(-su.offsetCount, 5);
                if (m_currentDataIdx < 0)
                {
                    m_nextDataIdx += 5;
                }
            };
            SetMainViewImage();
        }
    
    }
    void SetMainViewImage()
    {
        // Neighbours wrap around three slots; for currentObjIdx 0 the left is slot 2 and the right
        // slot 1.
        int m_preObjIdx = (currentObjIdx - 1 + 3) % 3;
        int m_nextObjIdx = (currentObjIdx + 1) % 3;

        images[currentObjIdx].transform.localPosition = Vector3.zero;
        images[m_preObjIdx].transform.localPosition = new Vector3(-dis, 0, 0);
        images[m_nextObjIdx].transform.localPosition = new Vector3(dis, 0, 0);

        su.ResetPos();
    }
}
