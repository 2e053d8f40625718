/*
 * Server-switching page. Start builds one row per ips entry under parent, spaced 70 units apart,
 * and places btnClose2 50 units below the last row. Tapping a row, or confirming the input field,
 * sets ClientCommond.IP and Port, resets the home frame's UI, asks for new info and pops this
 * page. The manual input panel part2 is hidden on every Loaded. It is shown again only after a run
 * of quick taps on btnOpen and a confirmation tip. Update times the gap between those taps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChangeAsgFrame : BaseFrame
{
    public GameObject part1;
    public Text text1;
    public Text text2;
    public Text text3;
    public UIEventListener btnClose1;

    public GameObject part2;
    public UIEventListener btnOpen;

    public InputField input;
    public UIEventListener btnEnsure;
    public UIEventListener btnClose2;
    public GameObject parent;
    public GameObject prefab;

    private string[] ips = new string[]
    {
        "公司内网232:192.168.11.232:9005",
        "公司内网143:192.168.2.143:9005",
        "公司外网:server-main.example:9005",
        "山东滨州:server-sd.example:9005",
        "山东济南:10.191.241.108:9005",
        "广西:server-gx.example:9005",
        "陕西:10.43.127.248:9005",
        "广东:172.31.134.196:9005",
        "客户站点:172.23.12.16:9005",
		"吉林:172.28.12.13:9005"
	};

    /// <summary>
    /// Counts taps toward unlocking part2. clickTime is -1 while idle; otherwise it holds the
    /// seconds since the last tap.
    /// </summary>
    private int clickTimes = 0;
    private float clickTime = -1;

    private List<UIEventListener> events;

    // Start is called before the first frame update
    void Start()
    {
        BaseStart();

        events = new List<UIEventListener>();
        for (int i = 0; i < ips.Length; i++)
        {
            GameObject go = Instantiate(prefab, parent.transform);
            events.Add(go.GetComponent<UIEventListener>());
            go.transform.GetChild(0).GetComponent<Text>().text = ips[i];
            // Select is called after the row is added, so events[i] already exists. The parameter
            // gives each handler its own index.
            Select(i);
            go.SetActive(true);
            go.transform.localPosition = new Vector3(0, i * -70, 0);
        }

        // Example: with ten entries and parent at y 0, this puts the button at -750, which is 50
        // below the last row at -630.
        btnClose2.transform.localPosition = new Vector3(0, parent.transform.localPosition.y - ips.Length * 70 - 50, 0);

        btnOpen.onClick = delegate (UnityEngine.EventSystems.PointerEventData eventData)
        {
            clickTime = 0;
            clickTimes++;
            // The seventh tap, and each further tap inside the window, raises the tip. part2 is
            // shown from its callback.
            if (clickTimes > 6)
            {
                TipsFrame.Ins.SetRectTips(true, "将要打开切换服务器界面", "温馨提示", "确定", "取消", "确定", null, null, null, delegate ()
                {
                    part2.SetActive(true);
                });
            }
        };

        btnClose1.onClick = delegate (UnityEngine.EventSystems.PointerEventData eventData)
        {
            FrameMgr.DeactiveFrame();
        };

        btnClose2.onClick = delegate (UnityEngine.EventSystems.PointerEventData eventData)
        {
            FrameMgr.DeactiveFrame();
        };

        btnEnsure.onClick = delegate (UnityEngine.EventSystems.PointerEventData eventData)
        {
            string ip = input.text;
            if (string.IsNullOrEmpty(ip)) return;

            if (!ip.Contains(":")) return;

            // Expects host:port. Only the first two pieces are read, so anything after a second
            // colon is ignored.
            string[] IpAndPort = ip.Split(':');
            int port;
            if (!int.TryParse(IpAndPort[1], out port)) return;
            ClientCommond.IP = IpAndPort[0];
            ClientCommond.Port = port;
            (FrameMgr.GetFrame(FrameMgr.HomeFrame) as HomeFrame).ResetUI();
            ClientCommond.GetAsgInfo();
            FrameMgr.DeactiveFrame();
        };
    }

    // Update is called once per frame
    void Update()
    {
        if (clickTime > -1)
        {
            clickTime += Time.deltaTime;
            // Two seconds without a tap reset the count, so each tap must follow the previous one
            // within that gap.
            if (clickTime > 2)
            {
                clickTime = -1;
                clickTimes = 0;
            }
        }
    }

    public override void Loaded()
    {
        SetStatus();
        part2.SetActive(false);
    }

    private void SetStatus()
    {
        text1.text = string.Format("当前位置：{0}({1})", DataMgr.loginInfo.city, DataMgr.loginInfo.citycode);
        text2.text = string.Format("服务器IP：{0}:{1}", ClientCommond.IP, ClientCommond.Port);
        text3.text = string.Format("网络状态：{0}", DataMgr.loginInfo.loginStatus);
    }

    private void Select(int i)
    {
        events[i].onClick = delegate (UnityEngine.EventSystems.PointerEventData eventData)
        {
            // Entries have the form label:host:port. The second and third pieces become IP and
            // Port.
            string[] parts = ips[i].Split(':');
            if (parts.Length == 0) return;
            ClientCommond.IP = parts[1];
            ClientCommond.Port = int.Parse(parts[2]);
            (FrameMgr.GetFrame(FrameMgr.HomeFrame) as HomeFrame).ResetUI();
            ClientCommond.GetAsgInfo();
            FrameMgr.DeactiveFrame();
        };
    }
}
