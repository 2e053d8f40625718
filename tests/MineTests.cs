/*
 * Covers the Mine screen in scripted sessions against a local server: the bound box, the screens
 * it opens, unbinding, the hardware check and the hidden server switch. The unbinding session is
 * given its own player directory, whose PlayerPrefs.json is seeded before the run and read after
 * it. The last test feeds CpuCalidate JSON directly and reads the static HardwareFrame.CPUOK.
 */
using Xunit;

public class MineTests
{
    /// <summary>
    /// Reads a player directory's saved prefs as raw text.
    /// </summary>
    static string Prefs(string dir) => File.ReadAllText(Path.Combine(dir, "PlayerPrefs.json"));

    [Fact]
    public void MineShowsTheBoxOpensItsScreensAndUnbinds()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        var dir = Directory.CreateTempSubdirectory("player").FullName;
        // Seeding SNCocde makes the session start bound to STB20190001, which User then shows.
        File.WriteAllText(Path.Combine(dir, "PlayerPrefs.json"), "{\"SNCocde\":\"STB20190001\"}");
        var run = PlayerRun.Run(@"
wait 3
click Mine
wait 1
show MineListFrame/User
click MineListFrame/TwoScreen
wait 0.5
show TwoScreenStudy
click TwoScreenStudy/Back
wait 0.5
click MineListFrame/MyFavorite
wait 1
show MyFavorite
key Escape
wait 0.5
click MineListFrame/HistoryVideo
wait 1
show History
show TitleFrame
key Escape
wait 0.5
click MineListFrame/VersionChecking
click MineListFrame/FreeCombine
wait 1
show MineListFrame/User
show flowTips/text
click MineListFrame/FreeCombine
wait 0.3
show flowTips/text", server, dir);
        Assert.Contains("User [Text] \"STB20190001\"", run.Output);
        Assert.Contains("TwoScreenStudy(Clone) [TwoScreenStudy", run.Output);
        Assert.Contains("MyFavorite(Clone) [MyFavorite", run.Output);
        Assert.Contains("History(Clone) [History", run.Output);
        Assert.Contains("TitleFrame(Clone) [TitleFrame, Canvas, CanvasTweenAlpha]\n  canvasGroup [CanvasGroup]\n", run.Output); // neither bar over History
        // The VersionChecking click appears only in the error stream, as a check_update activity.
        Assert.Contains("activity: check_update", run.Errors);
        // After unbinding, User prints with no text.
        Assert.Contains("User [Text]\n", run.Output);
        // The first FreeCombine click unbinds; the second finds no box bound.
        Assert.Contains("\"解绑成功\"", run.Output);
        Assert.Contains("\"未绑定机顶盒\"", run.Output);
        var cancel = Assert.Single(server.Requests, r => r.Attribute == "json_cancel_bind_no_limit");
        // The cancel request clears the account's SnCode on the server, and the saved prefs lose
        // the key.
        Assert.Equal("", server.AccountOf(cancel.Query["user_name"]).SnCode);
        Assert.DoesNotContain("SNCocde", Prefs(dir));
    }

    [Fact]
    public void HardwareTestShowsTheServersCpuCheck()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        // The device stand-in's model "Stand-in Phone" is sent without spaces.
        server.Catalogue.DeviceModels.Add("Stand-inPhone");
        var run = PlayerRun.Run(@"
wait 3
click Mine
wait 1
click MineListFrame/HardwareTest
wait 1
show HardwareFrame
click HardwareFrame/Back
wait 0.5
show MineListFrame/User", server);
        Assert.Contains(server.Requests, r => r.Attribute == "json_cpu_validate" && r.Query["phone_model"] == "Stand-inPhone");
        Assert.Contains("\"CPU支持播放\"", run.Output);
        Assert.Contains("User [Text]", run.Output);
    }

    [Fact]
    public void HiddenServerSwitchTakesATypedHostAndPortAndLoadsAgain()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        // Three btnTest clicks open the frame; these seven btnOpen taps, followed by rectTips'
        // center button, then reveal part2.
        var taps = string.Concat(Enumerable.Repeat("click ChangeAsgFrame/btnOpen\n", 7));
        var run = PlayerRun.Run($@"
wait 3
click Mine
wait 1
click MineListFrame/btnTest
click MineListFrame/btnTest
click MineListFrame/btnTest
wait 0.5
show ChangeAsgFrame/text3
show ChangeAsgFrame/part2
{taps}wait 0.3
click rectTips/btnCenter
wait 0.3
show ChangeAsgFrame/part2
type ChangeAsgFrame/part2/input 127.0.0.1
click ChangeAsgFrame/part2/btnEnsure
wait 0.3
type ChangeAsgFrame/part2/input 127.0.0.1:port
click ChangeAsgFrame/part2/btnEnsure
wait 0.3
show ChangeAsgFrame/text2
type ChangeAsgFrame/part2/input 127.0.0.1:{server.HttpPort}
click ChangeAsgFrame/part2/btnEnsure
wait 3
show ChangeAsgFrame
click Selection
wait 1
show HomeFrame", server);
        Assert.Contains("text3 [Text] \"网络状态：NetWorkLoginIn\"", run.Output);
        Assert.Contains("no such object: ChangeAsgFrame/part2", run.Output);
        Assert.Contains("\npart2\n", run.Output);
        // Both malformed entries are refused: the frame stays on the old server.
        Assert.Contains("text2 [Text] \"服务器IP：stream-host.example:9005\"", run.Output);
        // A valid host and port closes the frame.
        Assert.Contains("no such object: ChangeAsgFrame\n", run.Output);
        // Requests sent to the new address must repeat the start-up chain, from json_get_asg_info
        // to json_get_tree.
        var again = server.Requests.Where(r => r.Host == $"127.0.0.1:{server.HttpPort}").Select(r => r.Attribute).ToList();
        foreach (var a in new[] { "json_get_asg_info", "json_get_logon_time", "json_user_logon", "json_getassociated", "json_get_tree" })
            Assert.Contains(a, again);
        Assert.Contains("\"雪山滑翔\"", run.Output);
    }

    [Fact]
    public void CpuCheckKeepsTheLastResultWithoutDataArea()
    {
        // responseCode 200 sets CPUOK, a reply without DataArea leaves it unchanged, and 403
        // clears it.
        ClientInvoked.CpuCalidate("{\"DataArea\":{\"responseCode\":\"200\"}}");
        Assert.True(HardwareFrame.CPUOK);
        ClientInvoked.CpuCalidate("{}");
        Assert.True(HardwareFrame.CPUOK);
        ClientInvoked.CpuCalidate("{\"DataArea\":{\"responseCode\":\"403\",\"message\":\"m\"}}");
        Assert.False(HardwareFrame.CPUOK);
    }
}
