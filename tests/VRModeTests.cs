using UnityEngine;
using Xunit;

/// <summary>VR mode (issue 8): the head pose is `look YAW PITCH`; a gaze or `hover` dwells one second to click.</summary>
public class VRModeTests
{
    // Gaze angles of the VR home wall's parts (canvas 4.5 ahead, scale 0.004, posters 300 below the tabs).
    const string Enter = "wait 4\nclick Steep\nwait 3\ntilt -1 0 0\nwait 0.5\n"; // the phone turned to landscape ends the orientation tutorial
    const string TabVR = "look -8.94 0\nwait 1.6\n";
    const string Poster0 = "look -42.04 5.77\nwait 1.6\n", Poster1 = "look -25.07 5.65\nwait 1.6\n", Poster2 = "look -8.33 5.59\nwait 1.6\n";
    const string Away = "look 0 -60\nwait 0.3\n";
    const string Play = Away + "wait 1\nhover VR_DetailFrame/btnPlay\nwait 3\n";

    static IEnumerable<string> Plays(AsgServer.Server s) =>
        s.Requests.Where(r => r.Attribute == "json_play").Select(r => r.Query["asset_id"] + ":" + r.Query["format"]);

    [Fact]
    public void WallTabsPagesAndAPosterOnPageTwoOpenItsDetail()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        var items = server.Catalogue.Nodes["101"]["items"].AsArray();
        for (int i = 0; i < 16; i++)
        {
            var a = server.Catalogue.Assets["V104"].DeepClone().AsObject();
            a["assetId"] = "V19" + i.ToString("D2");
            a["titleBrief"] = "加页" + i;
            server.Catalogue.Assets["V19" + i.ToString("D2")] = a;
            items.Add("V19" + i.ToString("D2"));
        }
        var run = PlayerRun.Run(Enter + "show PlayerListCanvas/btnPrefab(Clone)/text\nshow PlayerListCanvas/flagsView\n" + TabVR + Away + "wait 1\nshow PlayerListCanvas/flagsView\n" +
            "hover PlayerListCanvas/btnNext\nwait 2\nshow PlayerListCanvas/flagsView\n" + Poster1 + "wait 1\nshow VR_DetailFrame", server);
        Assert.Contains("\"推荐\"", run.Output);
        Assert.Contains("flagsView [Text] \"1/1\"", run.Output);
        Assert.Contains("flagsView [Text] \"1/2\"", run.Output);
        Assert.Contains("flagsView [Text] \"2/2\"", run.Output);
        Assert.Contains(server.Requests, r => r.Attribute == "json_get_tree" && r.Query["node_id"] == "101");
        // Page 2, slot 1 is item 19 of the list (V101..V105, then the added ones).
        Assert.Contains("title [Text] \"加页14\"", run.Output);
        Assert.Contains("time [Text] \"00:01:50\"", run.Output);
        Assert.Contains("desc [Text]", run.Output);
    }

    [Fact]
    public void PlayLookDownPauseSeekVolumeRateNext()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        var run = PlayerRun.Run(Enter + Poster1 + Play +
            "look 0 25\nwait 0.5\nshow VR_PlayerControllerFrame/title\n" +        // not yet down enough
            "look 0 60\nwait 0.5\nshow VR_PlayerControllerFrame/title\nshow VR_ButtonTips\nwait 3.5\nshow VR_PlayerControllerFrame/title\n" +   // hides after 3 s
            Away + "look 0 60\nwait 0.5\n" + Away +
            "hover VR_PlayerControllerFrame/btnPlay\nwait 1.3\nshow VR_PlayerControllerFrame/currentTime\nwait 2\nshow VR_PlayerControllerFrame/currentTime\n" +
            "look 10.08 7.48\nwait 1.5\nshow VR_PlayerControllerFrame/currentTime\n" +  // gaze at 5/6 of the slider
            "look 1.02 12.53\nwait 1.5\n" + Away +                                     // at 3/4 of the bright bar
            "hover VR_PlayerControllerFrame/volumn3\nwait 1.3\n" +
            "hover VR_PlayerControllerFrame/btnCurrentRate\nwait 1.3\nshow VR_PlayerControllerFrame/rates2\nhover VR_PlayerControllerFrame/rates2\nwait 2.5\n" +
            "key V\nwait 0.3\nhover VR_PlayerControllerFrame/btnNext\nwait 3\nkey V\nwait 0.3\nshow VR_PlayerControllerFrame/title", server);
        var none = run.Output.Split('\n').Select((l, i) => (l, i)).Where(x => x.l == "no such object: VR_PlayerControllerFrame/title").Select(x => x.i).ToList();
        int open = run.Output.Split('\n').ToList().FindIndex(l => l == "title [Text] \"星际航线\"");
        Assert.Equal(2, none.Count);                           // 25° down is not enough; hidden 3 s after looking down
        Assert.True(none[0] < open && open < none[1]);
        var times = run.Output.Split('\n').Where(l => l.Contains("currentTime [Text]")).ToList();
        Assert.Equal(times[0], times[1]);                      // paused
        Assert.StartsWith("currentTime [Text] \"01:16:", times[2].Trim());   // 5/6 of 1:32:00
        Assert.Contains("rightText2 [Text] \"按1次返回上一级\\n按2次返回首页\"", run.Output);
        Assert.Contains("activity: bright 191", run.Errors);    // 3/4 of 255
        Assert.Contains("activity: volume 6", run.Errors);      // 4th step of 10 of 15
        Assert.Contains("rates2 [UIEventListener, Text, BoxCollider] \"1440P\"", run.Output);
        Assert.Equal(new[] { "M201:FHD", "M201:SD", "P30101:SD" }, Plays(server));
        Assert.Contains("title [Text] \"江南水乡\"", run.Output);
    }

    [Fact]
    public void LastSecondsCountDownThenTheNextPlaysOrTheDetailReturns()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        // V101 is first of 推荐: seek to 97 % of 3:20, the end card counts down, then M201 plays.
        var run = PlayerRun.Run(Enter + Poster0 + Play + "look 0 60\nwait 0.5\nlook 14.07 7.37\nwait 1.5\n" + Away +
            "show VR_PlayEndFrame/tips\nshow VR_PlayEndFrame/left/videoName\nwait 8", server);
        Assert.Matches("tips \\[Text\\] \"[1-7]秒后自动播放下一个视频\"", run.Output);
        Assert.Contains("videoName [Text] \"星际航线\"", run.Output);
        Assert.Equal(new[] { "V101:HD", "M201:FHD" }, Plays(server));

        // The last of VR视频 (V105) ends into its detail.
        var end = PlayerRun.Run(Enter + TabVR + Away + "wait 1\n" + "look 25.07 5.65\nwait 1.6\n" + Play +
            "look 0 60\nwait 0.5\nlook 14.07 7.37\nwait 1.5\n" + Away + "wait 8\nshow VR_DetailFrame/title", server);
        Assert.Contains("title [Text] \"草原奔马\"", end.Output);
        Assert.Equal("V105:HD", Plays(server).Last());
    }

    [Fact]
    public void ImageSetOpensTheGalleryAndAScenePlays()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        var run = PlayerRun.Run(Enter + Poster2 + Away + "wait 2\nkey V\nwait 0.5\nhover VR_PlayerControllerFrame/btnAnthologyView\nwait 2.3\n" +
            "show VR_ImageFrame/pageText\nshow VR_ImageFrame/title\nshow VR_ImageFrame/grid\n" +
            "hover VR_ImageFrame/grid/imageTmpObj/btn\nwait 3\nshow VR_ImageFrame", server);
        Assert.Contains("pageText [Text] \"1 / 1\"", run.Output);
        Assert.Contains("title [Text] \"江南水乡\"", run.Output);
        Assert.Contains("videoName [Text] \"石板街\"", run.Output);
        Assert.EndsWith("no such object: VR_ImageFrame", run.Output.Trim());
        Assert.Equal(new[] { "P30101:SD", "P30101:SD" }, Plays(server));
        Assert.Contains(server.Requests, r => r.Path.EndsWith("/poster/P30101_full.png"));
    }

    [Fact]
    public void NetTipRetryResendsAndBackLeavesVR()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        var run = PlayerRun.Run("wait 3\nclick Mine\n" + Enter + "net off\nwait 1\n" + TabVR + Away + "wait 1\nshow VR_TipsFrame/desc\nnet on\nwait 1\n" +
            "hover VR_TipsFrame/btnRetry\nwait 2.5\nshow VR_TipsFrame/image\nshow PlayerListCanvas/grid/004/videoName\nshow VR_ButtonTips\n" +
            "key Escape\nwait 2\nshow TitleFrame/Steep\nshow VRMgr\nshow MediaPlayer/both", server);
        Assert.Contains("desc [Text] \"当前没有可用网络\"", run.Output);
        Assert.Contains("no such object: VR_TipsFrame/image", run.Output);
        Assert.Contains("videoName [Text] \"草原奔马\"", run.Output);     // VR视频's list came with the retry
        Assert.Contains(server.Requests, r => r.Attribute == "json_get_tree" && r.Query["node_id"] == "101" && r.Status == 200);
        Assert.Contains("Steep [Button]", run.Output);
        Assert.Contains("no such object: VRMgr", run.Output);
        Assert.Contains("rightText2 [Text] \"按2次退出应用\"", run.Output);  // the wall's hint alone
        Assert.DoesNotContain("leftText1", run.Output);
        Assert.EndsWith("texture=冰岛杰古沙龙冰川湖-", run.Output.Trim());   // "LeaveVR" reloaded Mine's background over the wall's
    }

    [Fact]
    public void BackgroundPickerOfA3DFilmSwitchesTheBackgroundByGaze()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        // M201 (3D left-right) opens the picker below the controls: the home model, then bg1..bg3; the third one is gazed at.
        var run = PlayerRun.Run(Enter + Poster1 + Play + "wait 1\nlook 0 60\nwait 0.5\nshow VR_ChangeBGFrame/text\nlook 39.4 17.18\nwait 2.5\nshow MediaPlayer/both", server);
        Assert.Contains("text [Text] \"4场景\"", run.Output);
        Assert.Contains("both [MeshRenderer, ApplyToMesh] texture=bg2", run.Output);
    }

    [Fact]
    public void ArcPlacesSlotsSymmetricallyFacingTheCentre()
    {
        float a = SetUIDircition.GetAngle(1000, 330);
        Assert.Equal(2 * Mathf.Atan2(165, 1000), a, 5);
        var left = SetUIDircition.GetPosition(1000, a, 6, 0, 190);
        var right = SetUIDircition.GetPosition(1000, a, 6, 5, 190);
        Assert.Equal(-left.Position.x, right.Position.x, 3);
        Assert.Equal(1000 * Mathf.Sin(2.5f * a), right.Position.x, 2);
        Assert.Equal(1000 * Mathf.Cos(2.5f * a) - 1000, right.Position.z, 2);
        Assert.Equal(190, right.Position.y);
        Assert.Equal(2.5f * a * 180 / Mathf.PI, right.EulerAngle.y, 1);
        var single = SetUIDircition.GetPosition(1000, -a);
        Assert.Equal(-1000 * Mathf.Sin(a), single.Position.x, 2);
    }
}
