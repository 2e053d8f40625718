using UnityEngine;
using Xunit;

/// <summary>VR mode: the head pose is `look YAW PITCH`; the gaze dwells one second to click.</summary>
public class VRModeTests
{
    // Gaze angles (canvases 4.5 ahead, scale 0.004): the wall's tab VR视频, page buttons and posters (300 below the tabs);
    // the detail's Back and Play; the controls, which open facing the way one looks down.
    const string Enter = "wait 4\nclick Steep\nwait 3\ntilt -1 0 0\nwait 0.5\n"; // the phone turned to landscape ends the orientation tutorial
    const string Away = "look 0 -60\nwait 1\n";
    const string TabVR = "look -8.94 0\nwait 1.6\n" + Away, PageNext = "look 7.59 29.42\nwait 1.6\n", PageLast = "look -7.59 29.42\nwait 1.6\n";
    const string Poster0 = "look -42.04 5.77\nwait 1.6\n" + Away, Poster1 = "look -25.07 5.65\nwait 1.6\n" + Away, Poster2 = "look -8.33 5.59\nwait 1.6\n" + Away;
    const string Back = "look -4.27 0\nwait 1.6\n" + Away, Play = "look 4.27 0\nwait 3\n"; // on Play until the video starts and the view turns to face it
    const string Down = "look 0 60\nwait 0.5\n", ToEnd = Down + "look 14.07 7.37\nwait 1.5\n" + Away; // the seek bar at 97 %

    static IEnumerable<string> Plays(AsgServer.Server s) =>
        s.Requests.Where(r => r.Attribute == "json_play").Select(r => r.Query["asset_id"] + ":" + r.Query["format"]);

    [Fact]
    public void PageTwoPosterOpensItsDetailPlaysAndAfterTheLastEndsTheNextEndingAutoplays()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        // Page 2 of VR视频 holds its last item, V119. Its ending returns to its detail; Play there again (4.27° further right,
        // as the view turned to face Play), then the controls' previous plays V118, whose ending autoplays V119.
        var run = PlayerRun.Run(Enter + TabVR + PageNext + "show PlayerListCanvas/flagsView\n" + PageLast + "show PlayerListCanvas/flagsView\n" +
            PageNext + Poster0 + "show VR_DetailFrame/title\n" + Back + "show PlayerListCanvas/flagsView\n" + Poster0 + Play + ToEnd +
            "wait 5\nshow VR_DetailFrame/title\nlook 8.54 0\nwait 3\n" + Down + "look -7.59 0\nwait 3\n" + ToEnd + "show VR_PlayEndFrame/tips\nwait 8", server);
        Assert.Matches("flagsView \\[Text\\] \"2/2\"\nflagsView \\[Text\\] \"1/2\"\ntitle \\[Text\\] \"灯塔守望\"\nflagsView \\[Text\\] \"2/2\"\n" +
            "title \\[Text\\] \"灯塔守望\"\ntips \\[Text\\] \"[1-7]秒后自动播放下一个视频\"", run.Output);
        Assert.Equal(new[] { "V119:HD", "V119:HD", "V118:HD", "V119:HD" }, Plays(server));
    }

    [Fact]
    public void LookingDownOpensTheControlsAndEachButtonWorksByGaze()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        // Pause, play (after a look beside it), the settings button; there the bright bar at 3/4, the volume's 4th step,
        // the rate (HD, then SD); next, back to the wall.
        var run = PlayerRun.Run(Enter + Poster0 + Play + Down + "show VR_PlayerControllerFrame/title\n" +
            "look 0 0\nwait 1.3\nshow PlayerControllerObj/currentTime\nwait 1\nshow PlayerControllerObj/currentTime\n" +
            "look 4 0\nwait 0.3\nlook 0 0\nwait 2.3\nshow PlayerControllerObj/currentTime\nlook 21.8 0\nwait 1.3\nshow VR_PlayerControllerFrame\n" +
            "look 1.02 12.53\nwait 1.3\nlook 9.59 12.36\nwait 1.3\n" +
            "look 19.57 7.16\nwait 1.3\nlook 19.57 3.83\nwait 3\n" + Down + "look 7.59 0\nwait 3\n" + Down + "look -21.8 0\nwait 3\nshow PlayerListCanvas/flagsView", server);
        Assert.Contains("title [Text] \"深海漫游\"", run.Output);
        var times = run.Output.Split('\n').Where(l => l.StartsWith("currentTime")).ToList();
        Assert.Equal(times[0], times[1]);
        Assert.NotEqual(times[1], times[2]);
        var settings = run.Output.Split("VR_PlayerControllerFrame(Clone)")[1]; // the settings replace the play controls
        Assert.Contains("SettingObj", settings);
        Assert.DoesNotContain("PlayerControllerObj", settings);
        Assert.Contains("activity: bright 191", run.Errors);
        Assert.Contains("activity: volume 6", run.Errors);     // 4 tenths of 15
        Assert.Equal(new[] { "V101:HD", "V101:SD", "M201:FHD" }, Plays(server));
        Assert.EndsWith("flagsView [Text] \"1/1\"", run.Output.Trim());
    }

    [Fact]
    public void ImageSetOpensTheGalleryAndAScenePlays()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        // The gallery opens facing the gaze on its button; its first scene sits 16.68° left of that, 9.64° up.
        var run = PlayerRun.Run(Enter + Poster2 + "wait 1\nkey V\nwait 0.5\nlook 14.93 0\nwait 2.3\n" +
            "show VR_ImageFrame/pageText\nshow VR_ImageFrame/title\nshow VR_ImageFrame/grid\nlook -1.75 -9.64\nwait 3\nshow VR_ImageFrame", server);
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
        var run = PlayerRun.Run("wait 3\nclick Mine\n" + Enter + "net off\nwait 1\n" + TabVR + "show VR_TipsFrame/desc\nnet on\nwait 1\n" +
            "hover VR_TipsFrame/image/btnRetry\nwait 2.5\nshow VR_TipsFrame/image\nshow PlayerListCanvas/grid/004/videoName\nshow VR_ButtonTips\n" +
            "key Escape\nwait 2\nshow Buttom/Steep\nshow VRMgr\nshow MediaPlayer/both", server);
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
        var run = PlayerRun.Run(Enter + Poster1 + Play + Down + "show VR_ChangeBGFrame/text\nlook 39.4 17.18\nwait 2.5\nshow MediaPlayer/both", server);
        Assert.Contains("text [Text] \"4场景\"", run.Output);
        Assert.Contains("both [MeshRenderer, ApplyToMesh] texture=bg2", run.Output);
    }

    [Fact]
    public void AfterLeavingVRAFlatVideosEndingPlaysOnlyTheNext()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        PlayerRun.Run(Enter + Away + "key Escape\nwait 2\nclick scrollViewNodes0/prefab/btnTex[2]\nwait 3\n" +
            "drag DetailVideoFrame/zSlider/listener 300 0\nwait 4", server);
        Assert.Equal(new[] { "F40201:HD", "F40202:HD" }, Plays(server));   // 小城故事 第1集, then 第2集 alone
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
