/*
 * Starts the player against the test server and checks the first screens, the login requests and
 * the carousel. A wrong salt must stop the user lists from loading. Other tests call
 * ClientInvoked, CommonFunc and FrameMgr directly, and these share static state with the other
 * tests in this process. Stopper ties each server to the test's using scope.
 */
using LitJson;
using Xunit;

public class StartupTests
{
    [Fact]
    public void StartUpLogsInAndShowsTheCatalogue()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        var run = PlayerRun.Run("wait 3\nshow TitleFrame\nshow HomeFrame\nshow TipsFrame", server);
        // One tab is marked, and no dialog shows until one is raised.
        Assert.Single(run.Output.Split("\n        Image\n").Skip(1));
        // The dialog frame prints with no child lines, so no dialog is open at the end of the
        // script.
        Assert.EndsWith("TipsFrame(Clone) [TipsFrame, Canvas]", run.Output.Trim());
        Assert.Contains("\"推荐\"", run.Output);
        Assert.Contains("\"VR视频\"", run.Output);
        Assert.Contains("\"雪山滑翔\"", run.Output);
        Assert.Contains("\"小城故事 第1集\"", run.Output);
        var asked = server.Requests.Select(r => r.Attribute).ToList();
        // Each of these requests must have been made within three seconds of startup, in any
        // order.
        foreach (var a in new[] { "json_get_asg_info", "json_get_logon_time", "json_user_logon", "json_get_tree", "json_getassociated",
                     "json_get_channel", "json_week_play_top", "json_myplay", "json_mybookmark" })
            Assert.Contains(a, asked);
        // The root's tree and associated items carry show as its own parameter.
        foreach (var a in new[] { "json_get_tree", "json_getassociated" })
            Assert.Contains(server.Requests, r => r.Attribute == a && r.Query.GetValueOrDefault("show") == "0");
    }

    [Fact]
    public void CarouselSlotOpensTheItemItShowsAfterTabSwitches()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        var run = PlayerRun.Run(@"
wait 3
click Count/btnPrefab[1]
wait 1.5
click Count/btnPrefab[0]
wait 1.5
show HomeFrame/images2
click HomeFrame/ImageOnClick2
wait 2", server);
        // A set opens its first scene (P301 → P30101).
        string shown = System.Text.RegularExpressions.Regex.Match(run.Output, @"images2 \[RawImage\] texture=/poster/(\w+)\.png").Groups[1].Value;
        Assert.NotEmpty(shown);
        // Assert.StartsWith takes the expected prefix first, so the poster name must begin the
        // asset id of the first play.
        Assert.StartsWith(shown, server.Requests.First(r => r.Attribute == "json_play").Query["asset_id"]);
    }

    [Fact]
    public void LoginRefusedOnWrongPasswordFetchesNoUserLists()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        // With a different salt the login is refused, and the user's play and bookmark lists are
        // never asked for.
        server.Catalogue.Salt = "another salt";
        PlayerRun.Run("wait 3", server);
        var asked = server.Requests.Select(r => r.Attribute).ToList();
        Assert.Contains("json_user_logon", asked);
        Assert.DoesNotContain("json_myplay", asked);
        Assert.DoesNotContain("json_mybookmark", asked);
    }

    [Fact]
    public void GetErrorGivesDataAreaRootOrNull()
    {
        // A 200 code with no message gives the DataArea object itself.
        JsonData ok = ClientInvoked.GetError("{\"DataArea\":{\"responseCode\":\"200\",\"x\":1}}");
        Assert.Equal(1, (int)ok["x"]);
        // A 200 code with a message gives the root, which still contains DataArea.
        JsonData withMessage = ClientInvoked.GetError("{\"DataArea\":{\"responseCode\":\"200\",\"message\":\"m\"}}");
        Assert.True(withMessage.Keys.Contains("DataArea"));
        Assert.Null(ClientInvoked.GetError("{\"DataArea\":{\"responseCode\":\"403\",\"message\":\"m\"}}"));
    }

    [Fact]
    public void RefusedTreeAndPhoneLoginRepliesAreDropped()
    {
        const string refused = "{\"DataArea\":{\"responseCode\":\"403\",\"message\":\"m\"}}";
        // The refused tree reply must leave node 9901's proxy empty; the refused phone login only
        // has to pass without throwing.
        ClientInvoked.Received(ClientInvoked.RequestID.GetTree, "", refused, 9901, null);
        ClientInvoked.Received(ClientInvoked.RequestID.PhoneNumberLogin, "", refused);
        Assert.Empty(DataMgr.GetProxy("9901").keys);
    }

    [Fact]
    public void PlayCountAboveTenThousandShowsTheHundredsDigit()
    {
        // 12345 / 1000 = 12.345, shown with one decimal as 12.3 followed by K.
        Assert.Equal("12.3K", CommonFunc.GetPlayCount(12345));
    }

    [Fact]
    public void ClosingTheOnlyOpenFrameLeavesNoneOpen()
    {
        // OpenFrame is static and shared by other tests, so it is cleared first.
        FrameMgr.OpenFrame.Clear();
        var frame = new UnityEngine.GameObject("OnlyFrame").AddComponent<BaseFrame>();
        FrameMgr.OpenFrame.Add(frame);
        FrameMgr.DeactiveFrame();
        Assert.Empty(FrameMgr.OpenFrame);
        Assert.False(frame.gameObject.activeSelf);
    }
}

/// <summary>Stops the server stand-in at the end of a test.</summary>
public sealed class Stopper : IDisposable
{
    readonly AsgServer.Server server;
    /// <summary>
    /// The out parameter lets the using declaration both own the server and name it for the test.
    /// </summary>
    public Stopper(AsgServer.Server server, out AsgServer.Server s) { this.server = s = server; }
    public void Dispose() => server.Stop();
}
