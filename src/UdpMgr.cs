using UnityEngine;

public class UdpMgr : MonoBehaviour
{
    bool init = false;
    // Start is called before the first frame update
    void Start()
    {
        Init();
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    void Init()
    {

        // UdpClient comes from its prefab through UdpClient.instance when a projection starts.
        AppConst.Ins.gameObject.AddComponent<SendUV>();
		AppConst.Ins.gameObject.AddComponent<VideoControl>();
        init = true;

    }

    /// <summary>
    /// Calls itself again after a delay until init is set. Address and port must be in place before
    /// Init opens the socket.
    /// </summary>
    private void StartConnect(string ip,int port)
    {
        if (!init)
        {
            AppConst.Delay(() => { StartConnect(ip, port); },1);
            return;
        }
        UdpClient.instance.gameObject.SetActive(true);
        UdpClient.instance.UDPClientIP = ip;
        UdpClient.instance.port= port;
        UdpClient.instance.Init();
    }
}
