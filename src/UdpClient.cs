using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using System.Text;

public class UdpClient : MonoBehaviour
{
    private static UdpClient ins;
    /// <summary>
    /// Created from the UdpClient prefab in Resources the first time it is needed.
    /// </summary>
    public static UdpClient instance
    {
        get
        {
            if (ins == null)
            {
                ins = Instantiate(Resources.Load<GameObject>("UdpClient")).GetComponent<UdpClient>();
            }
            return ins;
        }
    }
    /// <summary>
    /// Udp通讯客户端程序
    /// </summary>
    public string UDPClientIP;
    public bool IsLAN;

    //创建
    private Socket socket;          //目标socket
    private EndPoint serverEnd;     //服务端
    private IPEndPoint ipEnd;       //服务端端口

    string recvStr;         //接收的字符串
    byte[] recvData; //接收的数据，必须为字节
    int recvLen;            //接收的数据长度
    Thread connectThread;   //连接线程
    public bool isClientActive = false;      //客户端是否开启
    private Vector3 startVec = Vector3.zero;
    private float timerRate = 5f;
    private byte[] heartSendData = new byte[1024];
    private bool isStartHeart = false;

    private bool isFirst;

    /// <summary>
    /// Set once the box answers. All control and gaze messages are held back until then.
    /// </summary>
    public static bool IsSend = false;

    public int port;

    private bool isReSend = false;

    private string reSendStrIndex;

    private string currentDataUpdate;


    #region 初始化
    public void Init()
    {
        if (IsLAN)
        {
            UDPClientIP = "127.0.0.1";
            port = 9000;
        }
        // Otherwise whitespace around a scanned address would be passed to IPAddress.Parse.
        UDPClientIP = UDPClientIP.Trim();

        isClientActive = true;
        InitSocket();  //在这里初始化server
    }

    private void Start()
    {

    }

    private void OnEnable()
    {
        // Re-armed on every enable, so each session sends Connect and Start once, on the first
        // Keeping reply.
        isFirst = true;
        Debug.LogError(isFirst.ToString() + "***********isfirt");
    }
    #endregion

    public void SetData(string assetId, string poId)
    {
        // Must be set before Init. It is sent as "Start_" + poId + "_" + assetId, for example
        // "Start_P1_A9".
        currentDataUpdate = poId + "_" + assetId;
    }




    float timerInterval;


    void Update()
    {
        // HeartSend limits the "Alive" heartbeat to once every 5 seconds.
        if (isStartHeart)
        {
            HeartSend();
        }

        if (isClientActive)
        {
            timerInterval += Time.deltaTime;
            // Each Keeping reply resets this. It only logs after 6 seconds without one.
            if (timerInterval > 6f)
            {
                Debug.LogError("连接电视失败");
                timerInterval = 0f;
            }
        }
    }
    /// <summary>
    /// 连接
    /// </summary>
    private void InitSocket()
    {
        Debug.LogError(UDPClientIP + "****" + port);
        ipEnd = new IPEndPoint(IPAddress.Parse(UDPClientIP), port); //服务端端口
        socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        // A placeholder sender. ReceiveFrom overwrites it with the sender of each packet.
        serverEnd = new IPEndPoint(IPAddress.Any, 0);//因为只关注传输，所以udp可以不用bind绑定
        isStartHeart = true;
        // timerRate is set back to its start value 5, so the first heartbeat of each session is
        // sent at once. That first SendTo also binds the socket to a local port, which ReceiveFrom
        // needs, so it must come before the thread starts.
        timerRate = 5f;
        HeartSend();


        //发送接收的子线程
        connectThread = new Thread(new ThreadStart(SocketReceive));
        connectThread.Start();

    }

    /// <summary>
    /// 发送消息
    /// </summary>
    public void SocketSend(string sendStr)
    {
        // A local buffer, as the receive thread sends too.
        byte[] sendData = System.Text.Encoding.UTF8.GetBytes(sendStr);
        socket.SendTo(sendData, sendData.Length, SocketFlags.None, ipEnd);
    }

    private void HeartSend()
    {
        timerRate += Time.deltaTime;
        if (timerRate > 5f)
        {
            try
            {
                SocketSend("Alive");
            }
            catch
            {
                
            }
            timerRate = 0;
        }
    }


    /// <summary>
    /// 接收
    /// </summary>
    private void SocketReceive()
    {
        // Runs on its own thread and blocks in ReceiveFrom. SocketQuit closes the socket, which
        // ends the wait, and clearing isClientActive ends the loop.
        while (isClientActive)
        {
            //接受从服务端发来的消息
            recvData = new byte[20000];
            try
            {
                //一次接收的长度
                recvLen = socket.ReceiveFrom(recvData, ref serverEnd);
                if (!isClientActive)
                    break;
            }
            catch
            {

            }

            if (recvLen > 0)
            {
                recvStr = System.Text.Encoding.UTF8.GetString(recvData, 0, recvLen);

            }

            if (recvStr == "Keeping")
            {
                if (isFirst)
                {
                    // Connect is sent before Start on the same reply, once per enable.
                    SocketSend("Connect");
                    SocketSend("Start_" + currentDataUpdate);
                    IsSend = true;
                    isFirst = false;
                }

                timerInterval = 0f;
            }

            if (recvStr == "Close")
            {
                SocketQuit();
            }
            else if (recvStr != null)
            {
                reSendStrIndex = recvStr; isReSend = true;

            }
        }

    }


    /// <summary>
    /// 关闭连接
    /// </summary>
    public void SocketQuit()
    {
        if (socket != null)
        {
            socket.Close();
            isClientActive = false;
        }
    }

    private void OnApplicationQuit()
    {
        CloseThread();
    }

    public void CloseThread()
    {
        // The socket is closed here, which ends the receive thread's wait even if the box
        // sends nothing more.
        SocketSend("Close");
        SocketQuit();
    }
}
