/*
 * Scans codes through the title bar's scan screen in a player process and checks three things: the
 * box binding (the user label and the logon request), the refused codes, and the UDP commands a
 * projection link sends to the box. Two tests drive the scan component and UdpClient directly in
 * this process. The UDP test runs its three sessions in order on one client, and each phase
 * depends on the previous one having closed.
 */
using UnityEngine;
using Xunit;

public class ScanTests
{
    /// <summary>
    /// Opens Mine and prints its User text, which holds the bound serial or stays empty.
    /// </summary>
    const string Mine = "click Mine\nwait 1\nshow MineListFrame/User";

    [Fact]
    public void ScannedSerialBindsTheBox()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        // The serial comes from the link's serialNumber query value, and the logon request carries
        // it as serial_num.
        var run = PlayerRun.Run("wait 3\nclick RichScan\nwait 1\nscan http://box.example/bind?serialNumber=STB20190002\nwait 2\nshow flowTips/text\n" + Mine, server);
        Assert.Contains("\"绑定成功\"", run.Output);
        Assert.Contains("User [Text] \"STB20190002\"", run.Output);
        Assert.Contains(server.Requests, r => r.Attribute == "json_user_logon" && r.Query.GetValueOrDefault("serial_num") == "STB20190002");
    }

    [Fact]
    public void RefusedCodesShowTheirTipAndBindNothing()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        // The hyphenated code is refused on the phone; STB99 passes that check and is sent, but
        // the server refuses it.
        var run = PlayerRun.Run("wait 3\nclick RichScan\nwait 1\nscan STB-2019\nwait 1\nshow flowTips/text\n" +
                                "click RichScan\nwait 1\nscan STB99\nwait 2\nshow flowTips/text\n" + Mine, server);
        Assert.Contains("\"包含特殊字符，请扫描正确二维码或条码\"", run.Output);
        // Nothing follows the component list here, so the User text is empty: neither code bound a
        // box.
        Assert.Contains("User [Text]\n", run.Output);
        var serials = server.Requests.Where(r => r.Attribute == "json_user_logon").Select(r => r.Query.GetValueOrDefault("serial_num")).ToList();
        Assert.Contains("STB99", serials);
        // Only empty serials and STB99 were sent, so the refused hyphenated code never reached the
        // server.
        Assert.DoesNotContain(serials, s => s != "" && s != "STB99");
    }

    [Fact]
    public void ProjectionLinkDrivesTheBox()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        // The link's addr and port point the box session at the server's UDP port, and po_id and
        // asset_id form the Start command.
        var run = PlayerRun.Run($"wait 3\nclick RichScan\nwait 1\nscan http://box.example/cast?addr=127.0.0.1&port={server.UdpPort}&po_id=PO101&asset_id=V101\nwait 3\n" +
                                "show DetailVideoFrame/videoDesc\nclick DetailVideoFrame/btnPause\nwait 1\nclick DetailVideoFrame/btnPlay\nwait 1\n" +
                                "click DetailVideoFrame/zSlider/listener\nlook 30 0\nwait 1\nkey Escape\nwait 2", server);
        Assert.Contains("\"深海漫游\"", run.Output);
        Assert.Contains(server.Requests, r => r.Attribute == "json_get_movie" && r.Query.GetValueOrDefault("asset_id") == "V101");
        // Point_ heartbeats arrive in between the other commands, so they are dropped before the
        // order is checked.
        var sent = server.UdpCommands.Where(c => !c.StartsWith("Point_")).ToList();
        Assert.Equal(new[] { "Connect", "Start_PO101_V101", "Pause", "Play" }, sent.Take(4));
        // The tap on the seek bar sends a Seek whose arguments depend on the tap position.
        Assert.StartsWith("Seek_", sent[4]);
        // Escape closes the session, and Close is the last command even counting heartbeats.
        Assert.Equal("Close", server.UdpCommands.Last());
        Assert.Contains(server.UdpCommands, c => c.StartsWith("Point_0.5_"));
    }

    [Fact]
    public void LinkQueryValuesAreReadByKey()
    {
        var go = new GameObject("scan");
        // Components added to an inactive GameObject don't run Awake until it is activated, so
        // only GetData is exercised.
        go.SetActive(false);
        var scan = go.AddComponent<AndroidScanningCode>();
        // A key that is absent from the query gives an empty string.
        Assert.Equal("", scan.GetData("?addr=127.0.0.1&port=9000&po_id=PO1&asset_id=V101", "serialNumber"));
    }

    [Fact]
    public void BoxSessionStopsAfterClose()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        var control = new GameObject("control").AddComponent<VideoControl>();
        var client = UdpClient.instance;
        client.gameObject.SetActive(true);
        client.UDPClientIP = "127.0.0.1";
        client.port = server.UdpPort;
        client.SetData("V101", "PO101");
        EngineLoop.Frame(0.1f);
        client.Init();
        PlayerRun.Until(() => UdpClient.IsSend, 10);
        // Pause and the point update come after Close, and the exact list below shows that both
        // are dropped.
        control.VideoPlay();
        control.VideoClose();
        control.VideoPause();
        control.VideoCurrentPoint("0_0_1");
        PlayerRun.Until(() => server.UdpCommands.Contains("Close"), 10);
        Assert.Equal(new[] { "Connect", "Start_PO101_V101", "Play", "Close" }, server.UdpCommands);
        // Close also deactivates the client and its GameObject.
        Assert.False(client.isClientActive);
        Assert.False(client.gameObject.activeSelf);

        // The next session starts at once with its first heartbeat.
        client.gameObject.SetActive(true);
        client.SetData("F401", "PO401");
        client.Init();
        PlayerRun.Until(() => server.UdpCommands.Contains("Start_PO401_F401"), 10);
        control.VideoClose();
        PlayerRun.Until(() => server.UdpCommands.Count(c => c == "Close") == 2, 10);
        // Skip(4) leaves out the first session's four commands.
        Assert.Equal(new[] { "Connect", "Start_PO401_F401", "Close" }, server.UdpCommands.Skip(4));

        // Quitting closes the socket at once, though the box sends nothing more.
        client.gameObject.SetActive(true);
        client.Init();
        // CloseThread marks the client inactive at once, without waiting for a reply.
        client.CloseThread();
        Assert.False(client.isClientActive);
        UnityEngine.Object.Destroy(control.gameObject);
    }
}
