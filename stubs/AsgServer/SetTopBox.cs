// Stand-in for the set-top box's projection (same-screen) UDP service, written from the client's
// UdpClient.cs / VideoControl.cs: plain UTF-8 datagrams, no framing. It answers "Alive" with "Keeping"
// and records every other command (Connect, Start_<poId>_<assetId>, Play, Pause, Seek_<ms>, Point_..., Close).
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace AsgServer;

public class SetTopBox
{
    public int Port { get; }
    int aliveCount;

    readonly UdpClient udp;
    readonly List<string> commands = new();
    readonly Action<string> log;

    /// <summary>Every datagram except the "Alive" heartbeat, in order of arrival.</summary>
    public IReadOnlyList<string> Commands { get { lock (commands) return commands.ToList(); } }

    public SetTopBox(int port, Action<string> log)
    {
        this.log = log;
        udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
        Port = ((IPEndPoint)udp.Client.LocalEndPoint).Port;
        new Thread(Receive) { IsBackground = true, Name = "set-top box" }.Start();
    }

    public void Stop() => udp.Close();

    void Receive()
    {
        while (true)
        {
            IPEndPoint from = null;
            string text;
            try { text = Encoding.UTF8.GetString(udp.Receive(ref from)); }
            catch (SocketException e) when (e.SocketErrorCode == SocketError.ConnectionReset) { continue; }
            catch { return; }
            if (text == "Alive")
            {
                if (aliveCount++ == 0) log($"UDP box: first Alive from {from}, answering Keeping");
                try { udp.Send(Encoding.UTF8.GetBytes("Keeping"), from); } catch { }
                continue;
            }
            lock (commands) commands.Add(text);
            log($"UDP box <- {text}");
        }
    }
}
