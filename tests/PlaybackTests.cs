/*
 * Drives the player through video detail scenarios (pause, seek, quality, favorites, episodes,
 * trial end, autoplay at the end of a video and the problem report form) by feeding console
 * scripts to a separate player process. It then checks the printed objects and what the test
 * server logged as requests and reports. Some tests call client classes in this process instead,
 * pumping EngineLoop frames until a request reaches the server. Each server-backed test stops its
 * server through Stopper when its using scope ends.
 */
using UnityEngine;
using Xunit;

/// <summary>Video detail and playback, quality, trial, reports, bookmark, problem report form.</summary>
public class PlaybackTests
{
    // Binds the set-top box from the title bar's scan screen, then opens the third home item (小城故事 第1集).
    const string BindAndOpenEpisode = "wait 3\nclick Buttom/RichScan\nwait 0.5\nscan scan_code:serialNumber=STB20190001\nwait 1.5\nkey Escape\nwait 0.5\n" +
                                      "click scrollViewNodes0/prefab/btnTex[2]\nwait 3\n";

    /// <summary>
    /// Keeps only requests for one attribute whose asset_id query equals the given id; requests
    /// without asset_id give null and never match. The list keeps the server's logging order, which
    /// the sequence assertions below rely on.
    /// </summary>
    static List<AsgServer.RequestRecord> Asked(AsgServer.Server server, string attribute, string assetId) =>
        server.Requests.Where(r => r.Attribute == attribute && r.Query.GetValueOrDefault("asset_id") == assetId).ToList();

    [Fact]
    public void PlayPauseSeekQualityEpisodeBookmarkAndReports()
    {
        // The discard variable still disposes at the end of the method, so the server stops even
        // when an assertion throws; the out parameter hands back the same server instance.
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        // BindAndOpenEpisode ends with a newline, so the verbatim script's first line starts a new
        // command.
        var run = PlayerRun.Run(BindAndOpenEpisode + @"
show DetailVideoFrame/videoDesc
click DetailVideoFrame/btnPause
wait 1
show DetailVideoFrame/btnPlay
click DetailVideoFrame/btnPlay
drag DetailVideoFrame/zSlider/listener 150 0
wait 1
show DetailVideoFrame/currentTime
click DetailVideoFrame/btnMore
wait 0.5
click detailSettingPancel/btnQuality
wait 0.5
show detailSettingPancel
click detailSettingPancel/quaSelectTogs1
wait 2
click DetailVideoFrame/btnMore
wait 0.5
click detailSettingPancel/btnFavorite
wait 1
click DetailVideoFrame/btnMore
wait 0.5
show detailSettingPancel/btnFavorite
click detailSettingPancel/btnFavorite
wait 1
click authologyParent/authologyPrefab/btnSelect[1]
wait 2
show DetailVideoFrame/videoDesc
click Buttom/Mine
wait 1
click Buttom/Selection
click scrollViewNodes0/prefab/btnTex[6]
wait 2", server);
        Assert.Contains("videoDesc [Text] \"小城故事 第1集\"", run.Output);
        Assert.Contains("btnPlay [Button]", run.Output);
        // 0.75 × 2700 s = 2025 s = 33:45; the extra second of playback can carry it into minute
        // 34, so the pattern accepts either.
        Assert.Matches("currentTime \\[Text\\] \"3[34]:", run.Output); // 0.75 of 45:00
        // The panel is shown before the toggle is clicked, so the second quality toggle is still
        // off here.
        Assert.Contains("quaSelectTogs1 [Toggle, Text] isOn=False \"1440P\"", run.Output);
        // This is the favorite button's label after the first click, shown before the second click
        // removes the favorite again.
        Assert.Contains("btnFavorite [Button, Text] \"取消收藏\"", run.Output);
        Assert.Contains("videoDesc [Text] \"小城故事 第2集\"", run.Output);

        // Exactly one bitrate request: the quality switch reuses the rate list it already has.
        Assert.Single(Asked(server, "json_get_vrplay_bitrate", "F40201"));
        // The second play request comes from picking the second toggle, whose label is 1440P and
        // whose format is SD.
        Assert.Equal(new[] { "HD", "SD" }, Asked(server, "json_play", "F40201").Select(r => r.Query["format"]));
        Assert.Equal(new[] { "add", "delete" }, Asked(server, "json_bookmark", "F40201").Select(r => r.Query["type"]));
        Assert.Single(Asked(server, "json_play", "F40202"));
        // Each play is reported once, when it is left: the episode switch, then the Mine tab.
        var resumes = server.Reports.Where(r => r.Kind == "resume_point").ToList();
        Assert.Equal(new[] { "F40201", "F40202" }, resumes.Select(r => r.Fields["asset_id"]));
        // The seek put playback near 2025 s, and the switch happens a few seconds later, so the
        // reported point stays between 2000 and 2100.
        Assert.InRange(int.Parse(resumes[0].Fields["resume_point"]), 2000, 2100);
        // Three play requests but only two end reports: restarting a video at another quality does
        // not count as leaving it.
        Assert.Equal(2, server.Reports.Count(r => r.Kind == "play_end"));
        Assert.Equal(2, server.Reports.Count(r => r.Kind == "nms_getOttPlayEndData"));
    }

    [Fact]
    public void ProblemReportRefusesABadNumberSendsAGoodOneAndCloses()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        // This script does not bind a box first; it only opens an item and reports a problem.
        var run = PlayerRun.Run(@"
wait 3
click scrollViewNodes0/prefab/btnTex[2]
wait 3
click DetailVideoFrame/btnMore
wait 1
click detailSettingPancel/btnQuestion
wait 1
click UpLoadErrorFrame/toggles0
click UpLoadErrorFrame/toggles3
type UpLoadErrorFrame/inputDesc 画面卡住
type UpLoadErrorFrame/inputPhoneNum 12345678901
click UpLoadErrorFrame/btn_Send
wait 1
show flowTips/text
type UpLoadErrorFrame/inputPhoneNum 13912345678
click UpLoadErrorFrame/btn_Send
wait 2
show rectTips/desc
click rectTips/btnCenter
wait 1
show UpLoadErrorFrame", server);
        // The 11-digit number 12345678901 is refused, so length alone does not pass the number
        // check.
        Assert.Contains("\"请输入正确的手机号\"", run.Output);
        Assert.Contains("\"感谢您的反馈，我们将及时处理\"", run.Output);
        Assert.Contains("no such object: UpLoadErrorFrame", run.Output);
        // Single also proves that the refused attempt sent no feedback report.
        var sent = server.Reports.Single(r => r.Kind == "feedback");
        Assert.Equal("画面卡住", sent.Fields["feedback"]);
        // The picked reasons (toggles 0 and 3) are joined with ';' and the phone number follows as
        // the last field.
        Assert.Equal("页面加载失败;播放卡顿;13912345678", sent.Fields["contact_info"]);
    }

    [Fact]
    public void TrialStopsAtFreeTimeAndSeeksNoFurther()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        // Gives V102 a trial of 6 seconds; the script then waits 8 seconds, so the trial has ended
        // before the drag.
        server.Catalogue.Play("V102")["freeTime"] = 6;
        var run = PlayerRun.Run(@"
wait 3
click scrollViewNodes0/prefab/btnTex
wait 1
show DetailVideoFrame_Tips/testPlayTips
wait 8
drag DetailVideoFrame/zSlider/listener 240 0
wait 2
show DetailVideoFrame/currentTime
show DetailVideoFrame_Tips/desc", server);
        Assert.DoesNotContain("no such object: DetailVideoFrame_Tips/testPlayTips", run.Output);
        // Dragging past the trial end leaves the time at the trial limit.
        Assert.Contains("currentTime [Text] \"00:06\"", run.Output);
        Assert.Contains("订购后可继续观看", run.Output);
        // Single also shows that the drag after the trial did not start another play.
        Assert.Contains("\"subFlag\":\"1\"", Asked(server, "json_play", "V102").Single().Reply);
    }

    [Fact]
    public void EndOfVideoPlaysTheNextVideoPastImagesOnce()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        // 小城故事 第3集 is followed by an image (海岛日出) and then 午夜列车, the list's last video.
        PlayerRun.Run(BindAndOpenEpisode.Replace("btnTex[2]", "btnTex[4]") + @"
drag DetailVideoFrame/zSlider/listener 300 0
wait 4
drag DetailVideoFrame/zSlider/listener 300 0
wait 4", server);
        // The second drag ends F404, the last video in the list, and F404 is not played again.
        Assert.Single(Asked(server, "json_play", "F404"));
        Assert.Empty(Asked(server, "json_play", "P303"));
    }

    [Fact]
    public void NoSupportedRateAsksForSD()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        // The reply carries a response code but no supported rates, so the client falls back to
        // SD.
        ClientInvoked.GetVRplayBitrate("{\"DataArea\":{\"responseCode\":\"200\"}}", "X1",
            $"http://127.0.0.1:{server.HttpPort}/asg?attribute=json_play&asset_id=X1");
        Assert.Equal("SD", DataMgr.playInfo.currentRate);
        // Until returns silently on timeout; each poll advances the engine 0.02 s so the queued
        // request goes out, and the Single below is what fails if it never arrives.
        PlayerRun.Until(() => { EngineLoop.Frame(0.02f); return Asked(server, "json_play", "X1").Count > 0; }, 30);
        Assert.Equal("SD", Asked(server, "json_play", "X1").Single().Query["format"]);
    }

    [Fact]
    public void RecommendReplyFillsTheListOfItsNode()
    {
        // The last argument names the node whose proxy receives the reply's items.
        ClientInvoked.Received(ClientInvoked.RequestID.GetRecommend, "",
            "{\"DataArea\":{\"ListOfSearchMovie\":[{\"assetId\":\"R1\",\"poId\":\"PO\",\"titleBrief\":\"r\",\"isVr\":\"1\",\"packageType\":\"1\"}]}}", "9902");
        Assert.Equal(new[] { "R1" }, DataMgr.GetProxy("9902").keys);
    }

    [Fact]
    public void QualityPickAfterAShorterRateListAsksForThePickedRate()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        (ClientCommond.IP, ClientCommond.Port, DataMgr.userInfo) = ("127.0.0.1", server.HttpPort, new UserInfo());
        new GlobalDef().Init();
        // Builds the smallest panel the refresh needs: a quality button and three toggles, each
        // with a child Text label.
        var pancel = new GameObject("detailSettingPancel").AddComponent<DetailSettingPancel>();
        pancel.btnQuality = new GameObject("btnQuality").AddComponent<UnityEngine.UI.Button>();
        new GameObject("label").AddComponent<UnityEngine.UI.Text>().transform.SetParent(pancel.btnQuality.transform);
        for (int i = 0; i < 3; i++)
        {
            pancel.quaSelectTogs.Add(new GameObject("quaSelectTogs" + i).AddComponent<UnityEngine.UI.Toggle>());
            new GameObject("label").AddComponent<UnityEngine.UI.Text>().transform.SetParent(pancel.quaSelectTogs[i].transform);
        }
        // Replaces the play info and sets OnQualityPancelEnable, so the toggles are rebuilt from
        // the new rate list.
        void Offer(string current, params string[] rates)
        {
            DataMgr.playInfo = new PlayInfo { supportRates = rates.ToList(), data = new BaseData() };
            DataMgr.playInfo.currentRate = current;
            pancel.OnQualityPancelEnable = true;
        }
        Offer("SD", "FHD", "HD", "SD"); // the third rate was picked for one video
        Offer("HD", "HD", "SD");        // the next offers two: the third toggle is hidden
        // Index 1 of the current list ("HD", "SD") is SD; index 1 of the earlier list ("FHD",
        // "HD", "SD") would be HD, so the request below proves that the current list is used.
        pancel.quaSelectTogs[0].isOn = false; // the user picks the second, which the group turns the first off for
        pancel.quaSelectTogs[1].isOn = true;
        Assert.Equal("1440P", pancel.btnQuality.GetComponentInChildren<UnityEngine.UI.Text>().text);
        PlayerRun.Until(() => { EngineLoop.Frame(0.02f); return server.Requests.Any(r => r.Attribute == "json_play"); }, 30);
        Assert.Equal("SD", server.Requests.Single(r => r.Attribute == "json_play").Query["format"]);
    }

    [Fact]
    public void PhoneNumberRule()
    {
        // An 11-digit number starting 17 passes; the 10-digit one below fails.
        Assert.True(CommonFunc.UserTelNumeIsLegal("17612345678"));
        Assert.False(CommonFunc.UserTelNumeIsLegal("1391234567"));
    }
}
