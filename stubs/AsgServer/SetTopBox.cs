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
    public int AliveCount { get; private set; }
    /// <summary>What the box is showing: Start_ sets it, Play/Pause/Seek_/Close change it.</summary>
    public string PoId { get; private set; }
    public string AssetId { get; private set; }
    public bool Connected { get; private set; }
    public bool Playing { get; private set; }
    public double PositionMs { get; private set; }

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
                if (AliveCount++ == 0) log($"UDP box: first Alive from {from}, answering Keeping");
                try { udp.Send(Encoding.UTF8.GetBytes("Keeping"), from); } catch { }
                continue;
            }
            lock (commands)
            {
                commands.Add(text);
                Apply(text);
            }
            log($"UDP box <- {text}   [{(Connected ? "connected" : "idle")} {AssetId} {(Playing ? "playing" : "paused")} {PositionMs:0}ms]");
        }
    }

    void Apply(string c)
    {
        var parts = c.Split('_');
        switch (parts[0])
        {
            case "Connect": Connected = true; break;
            case "Start" when parts.Length >= 3:
                PoId = parts[1]; AssetId = string.Join("_", parts.Skip(2)); Playing = true; PositionMs = 0; break;
            case "Play": Playing = true; break;
            case "Pause": Playing = false; break;
            case "Seek" when parts.Length > 1 && double.TryParse(parts[1], out var ms): PositionMs = ms; break;
            case "Close": Connected = false; Playing = false; break;
        }
    }
}
