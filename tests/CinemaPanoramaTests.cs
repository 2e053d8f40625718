/*
 * Drives the cinema tab and the panorama viewer through scripted sessions against a local server,
 * then checks the printed output and the requests the server recorded. Each script is plain text
 * of waits, clicks, drags, key presses, scans and show commands, and the assertions slice the text
 * the shows print. ImageData and CacheImage are also tested directly. The CacheImage tests read
 * and clear its static lists, so they rely on the tests running one at a time.
 */
using System.Reflection;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>The cinema tab (3D/VR catalogue, live channels) and the panorama viewer.</summary>
public class CinemaPanoramaTests
{
    /// <summary>
    /// Yields, in request order, the given query value of each recorded request with that
    /// attribute, or null where the key is missing; the Equal checks below depend on that order.
    /// </summary>
    static IEnumerable<string> Asked(AsgServer.Server server, string attribute, string key) =>
        server.Requests.Where(r => r.Attribute == attribute).Select(r => r.Query.GetValueOrDefault(key));

    [Fact]
    public void CinemaSwitchesTopicPlaysInVrAndLiveChannelsThenBackLeaves()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        var run = PlayerRun.Run(@"
wait 3
click IMAX
wait 2
click titleObj/btnPrefab(Clone)[1]
wait 1.5
show IMAXFrame
click zscrollViews1/videoPrefab/btn
wait 2.5
show UI_Root/TitleFrame
key Escape
wait 2
click live_btn
wait 2
click normalGrid/normalPrefab/listener[1]
wait 2
show IMAXFrame
click imax_btn
wait 1
show IMAXFrame
key Escape
wait 1
show IMAXFrame", server);
        // Each mode shows only its own parts: the catalogue and topic tabs, or the live view.
        var modes = run.Output.Split("IMAXFrame(Clone) [IMAXFrame");
        // Splitting on the frame's show header gives modes[1] after the topic click, modes[2] in
        // the live view and modes[3] after imax_btn; the final show finds no frame, so it adds no
        // part.
        Assert.DoesNotContain("normalVideoObj", modes[1]);
        Assert.DoesNotContain("titleObj", modes[2]);
        Assert.DoesNotContain("imaxObj", modes[2]);
        Assert.DoesNotContain("normalVideoObj", modes[3]);
        // The second topic is highlighted, its page shown and the page past the last topic hidden.
        Assert.Contains("\"VR影院\"\n      Child0", modes[1]);
        Assert.DoesNotContain("\"巨幕影院\"\n      Child0", modes[1]);
        Assert.Contains("\"极光之夜\"", modes[1]);
        Assert.DoesNotContain("zscrollViews2", modes[1]);
        // The item plays in VR (the 2D screens are hidden), and Back leaves VR to the cinema tab.
        Assert.Contains("V103", Asked(server, "json_play", "asset_id"));
        Assert.Contains("no such object: UI_Root/TitleFrame", run.Output);
        // Exactly two channel plays, in this order: CH01 when live opens and CH02 for the clicked
        // row.
        Assert.Equal(new[] { "CH01", "CH02" }, Asked(server, "json_play_channel", "channel_code"));
        Assert.Contains("normalName [Text] \"体育频道\"", run.Output);
        // The catalogue button returns from live, and Back leaves the tab.
        Assert.Contains("titleObj", modes[3]);
        Assert.Contains("no such object: IMAXFrame", run.Output);
    }

    /// <summary>
    /// Shared start of the panorama sessions: waits for start-up, then clicks a button under Count.
    /// </summary>
    const string OpenSet = @"
wait 3
click Count/btnPrefab[3]
wait 2
";

    [Fact]
    public void PanoramaSetScenesPagingBindAndBookmarkThenBack()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        var run = PlayerRun.Run(OpenSet + @"
click scrollViewNodes0/prefab/btnTex
wait 3
click ImageFull0/grid/prefab/btn[1]
wait 1.5
show ImageFull0
drag ImageFull0/btnTex 0 600
wait 1.5
show ImageFull1/title
drag ImageFull1/btnTex 0 -600
wait 1.5
click ImageFull0/btnMore
wait 1
click ImageFull0/detailSettingPancel/btnFavorite
wait 1
click bindTips/btnSure
wait 1
scan scan_code:serialNumber=STB20190001
wait 2
click ImageFull0/btnMore
wait 1
click ImageFull0/detailSettingPancel/btnFavorite
wait 1.5
key Escape
wait 1
show HomeFrame/scrollViewNodes0/prefab/state", server);
        Assert.Contains("title [Text] \"乌篷船\"", run.Output);
        Assert.Contains("text_SceeenCount [Text] \"3场景\"", run.Output);
        Assert.Contains("\"石板街\"", run.Output);
        // The scene is fetched, and the one after it ahead of time.
        var paths = server.Requests.Select(r => r.Path).ToList();
        Assert.Contains("/poster/P30102_full.png", paths);
        Assert.Contains("/poster/P30103_full.png", paths);
        // Paging down shows the next set and starts its first scene; paging up the first set again.
        Assert.Contains("title [Text] \"银河\"", run.Output);
        // The first four plays are P30101 on opening the set, P30102 for the scene picked in its
        // grid, P30201 when paging down starts the next set, and P30101 again on paging up.
        Assert.Equal(new[] { "P30101", "P30102", "P30201", "P30101" }, Asked(server, "json_play", "asset_id").Take(4));
        // Single, because the first favourite click met the bind tip with no box bound; only the
        // click after the scan sent a bookmark.
        var mark = server.Requests.Single(r => r.Attribute == "json_bookmark");
        Assert.Equal("江南水乡", mark.Query["asset_name"]);
        Assert.NotEmpty(server.BookmarkedAssets(mark.Query["user_code"]));
        Assert.Contains("state [Text] \"江南水乡\"", run.Output);
    }

    [Fact]
    public void PaidImageShowsTheBindTipThenAfterABindFromHomeThePurchaseTip()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        var run = PlayerRun.Run(OpenSet + @"
click scrollViewNodes0/prefab/btnTex[3]
wait 3
show ImageFull0/Tips
key Escape
wait 1
click Buttom/RichScan
wait 0.5
scan STB20190001
wait 2
click scrollViewNodes0/prefab/btnTex[3]
wait 3
show ImageFull0/Tips/desc", server);
        Assert.Contains("desc [Text] \"请先绑定机顶盒\"", run.Output);
        Assert.Contains("\"立马绑定\"", run.Output);
        // The closed viewer stays silent after the bind: P304 is asked for only when opened.
        Assert.Equal(2, Asked(server, "json_play", "asset_id").Count(id => id == "P304"));
        Assert.EndsWith("订购后可继续观看\"", run.Output.Trim());
    }

    /// <summary>
    /// Builds one asset record whose posterUrl holds two URLs split by a semicolon; extra is pasted
    /// inside the object, so it must begin with a comma.
    /// </summary>
    static JsonData Item(string id, string package, string extra = "") => JsonMapper.ToObject(
        $"{{\"assetId\":\"{id}\",\"poId\":\"PO\",\"titleBrief\":\"{id} name\",\"summaryShort\":\"{id} short\",\"isVr\":\"6\",\"packageType\":\"{package}\",\"posterUrl\":\"{id}.png;{id}_full.png\"{extra}}}");

    [Fact]
    public void ImageDataSingleImageIsItsOwnSceneWhileASetHoldsItsScenes()
    {
        var single = new ImageData("103", Item("P9", "1"));
        Assert.Same(single, single.GetChild(0));
        // packageType 1 is a single image: it is its own scene 0, and its full-size URL is the
        // part after the semicolon.
        Assert.Equal("P9_full.png", single.GetFullImageUrl());

        var set = new ImageData("103", Item("S9", "2", $",\"ListOfMovie\":[{Item("S901", "1").ToJson()},{Item("S902", "1").ToJson()}]"));
        Assert.Equal(2, set.GetChildCount());
        // A set's asset id is its first scene's, and a scene's name comes from summaryShort, not
        // titleBrief.
        Assert.Equal("S901", set.GetAssetId());
        Assert.Equal("S902 short", set.GetChild(1).GetName());
        Assert.Equal("S901_full.png", set.GetFullImage());
    }

    [Fact]
    public void CacheImageQueueGoesOnPastAFailedDownload()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        // Creates AppConst with Start kept out, unless an earlier test already made it.
        if (AppConst.Ins == null) new GameObject("ConstObj").AddComponent<AppConst>().enabled = false;
        string good = $"http://127.0.0.1:{server.HttpPort}/poster/Q9.png";
        // The first URL gets no image from the server, and the queue must still go on to fetch the
        // second.
        CacheImage.AddDownLoad($"http://127.0.0.1:{server.HttpPort}/missing.png", good);
        PlayerRun.Until(() => { EngineLoop.Frame(0.02f); return CacheImage.cacheUrls.Contains(good); }, 10);
        Assert.Contains(good, CacheImage.cacheUrls);
    }

    [Fact]
    public void CacheImageKeepsSixLeastRecentlyUsedOut()
    {
        // AddCache is private, so it is called through reflection, with null as its third
        // argument.
        var add = typeof(CacheImage).GetMethod("AddCache", BindingFlags.NonPublic | BindingFlags.Static);
        // The cache lists are static and other tests fill them, so they are emptied first.
        CacheImage.cacheUrls.Clear();
        CacheImage.cacheImages.Clear();
        var first = new Texture2D(2, 2);
        add.Invoke(null, new object[] { "u0", first, null });
        for (int i = 1; i < 6; i++) add.Invoke(null, new object[] { "u" + i, new Texture2D(2, 2), null });
        // u0 to u5 fill six places. Reading u0 makes it the most recently used, so adding u6
        // evicts u1, the oldest untouched entry, and the count stays six.
        Assert.Same(first, CacheImage.GetCacheImage("u0"));
        add.Invoke(null, new object[] { "u6", new Texture2D(2, 2), null });
        Assert.Equal(6, CacheImage.cacheUrls.Count);
        Assert.Null(CacheImage.GetCacheImage("u1"));
        Assert.Same(first, CacheImage.GetCacheImage("u0"));
    }
}
