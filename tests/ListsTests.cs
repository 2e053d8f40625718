/*
 * Runs favourites, watch history, search and discover as scripted sessions against a local server.
 * The checks cover the printed output, the recorded requests, and the server's own bookmark and
 * history state. Sessions that need a bound box start with Bind. One test changes the server from
 * a background task while its session runs, and two tests call ClientCommond and AuthologyProxy
 * directly, without a session.
 */
using System.Net.Http;
using Xunit;

/// <summary>Favourites, watch history, search and discover, run as a user runs them.</summary>
public class ListsTests
{
    /// <summary>Binds the set-top box STB20190001 through the scan screen (favourites and history need it).</summary>
    const string Bind = "wait 3\nclick RichScan\nwait 1\nscan scan_code:serialNumber=STB20190001\nwait 2\n";

    /// <summary>
    /// Returns the user code of the latest favourites list request; Last throws if the app never
    /// asked for the list.
    /// </summary>
    static string UserOf(AsgServer.Server server) =>
        server.Requests.Last(r => r.Attribute == "json_mybookmark").Query["user_code"];

    [Fact]
    public void FavouritesAddTwoRemoveOneThenDeleteInEditMode()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        var run = PlayerRun.Run(Bind + @"
click scrollViewNodes0/prefab/Dot
click Btn_Later
wait 1
click Find
wait 1
click WeekZScroll/videoObj/btn_More
click Btn_Later
wait 1
click Selection
wait 1
click scrollViewNodes0/prefab/Dot
show UI_Root/Txt_Later
click Mine
wait 1
click MyFavorite
wait 1
show MyFavorite
click btn_Back
click Selection
wait 1
click scrollViewNodes0/prefab/Dot
click Btn_Later
wait 1
click Mine
wait 1
click MyFavorite
wait 1
click btn_Edit
click tog_AllChose
click btn_Remove
click btn_DelSure
wait 2
show SaveTips/sTxt
show MyFavorite/Count", server);
        // The first bookmark is still known after the second was added: the popup offers removal.
        Assert.Contains("Txt_Later [Text] \"            取消收藏\"", run.Output);
        // Part 1 is the first favourites list shown, which holds both added items.
        string list = run.Output.Split("ZScroll [ZScrollView]")[1];
        Assert.Contains("\"星际航线\"", list);
        Assert.Contains("\"雪山滑翔\"", list);
        Assert.Contains("sTxt [Text] \"取消收藏成功\"", run.Output);
        Assert.EndsWith("Count [Text] \"0\"", run.Output.Trim());
        Assert.DoesNotContain("tog_AllChose", run.Output); // the edit bar shows in edit mode only
        Assert.DoesNotContain("Exception", run.Errors);
        var bookmarks = server.Requests.Where(r => r.Attribute == "json_bookmark").Select(r => r.Query["type"] + r.Query["asset_id"]);
        // V102 from home and M201 from Find's week list are added. V102 is then removed through
        // its popup, and M201, the only one left, by the edit-mode delete.
        Assert.Equal(new[] { "addV102", "addM201", "deleteV102", "deleteM201" }, bookmarks);
        Assert.Empty(server.BookmarkedAssets(UserOf(server)));
    }

    [Fact]
    public void BookmarkDeleteRefusedByServerShowsFailureAndFollowsTheServer()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        // The bookmark is removed and kept again elsewhere (another device; it gets a new id) once the app has fetched the list again after adding it.
        var elsewhere = Task.Run(() =>
        {
            // Waits until a list fetch follows the first bookmark request: SkipWhile drops the
            // requests before that add, and after it any json_mybookmark counts.
            PlayerRun.Until(() => server.Requests.SkipWhile(r => r.Attribute != "json_bookmark").Any(r => r.Attribute == "json_mybookmark"), 60);
            using var http = new HttpClient();
            // The app's later delete carries the id it fetched earlier, which the server no longer
            // holds.
            http.GetStringAsync($"http://127.0.0.1:{server.HttpPort}/asg?attribute=json_bookmark&type=delete&asset_id=V102&user_code={UserOf(server)}").Wait();
            http.GetStringAsync($"http://127.0.0.1:{server.HttpPort}/asg?attribute=json_bookmark&type=add&asset_id=V102&user_code={UserOf(server)}").Wait();
        });
        var run = PlayerRun.Run(Bind + @"
click scrollViewNodes0/prefab/Dot
click Btn_Later
wait 3
click scrollViewNodes0/prefab/Dot
click Btn_Later
wait 1
show SaveTips/sTxt
click scrollViewNodes0/prefab/Dot
show UI_Root/Txt_Later", server);
        // The background task must finish within 30 s; otherwise its server changes may not have
        // happened.
        Assert.True(elsewhere.Wait(TimeSpan.FromSeconds(30)));
        Assert.Contains("sTxt [Text] \"取消收藏失败\"", run.Output);
        // After the refusal, the popup still offers removal, because the server still holds V102.
        Assert.EndsWith("Txt_Later [Text] \"            取消收藏\"", run.Output.Trim());
        Assert.Contains("no such bookmark", server.Requests.Last(r => r.Attribute == "json_bookmark").Reply);
        Assert.Contains("V102", server.BookmarkedAssets(UserOf(server)));
    }

    [Fact]
    public void BookmarkRequestWithoutATypeIsSent()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        // Gives Isbookmark a UserInfo to use, keeping any one left by an earlier test.
        DataMgr.userInfo ??= new UserInfo();
        (ClientCommond.IP, ClientCommond.Port) = ("127.0.0.1", server.HttpPort);
        ClientCommond.Isbookmark("V101");
        // Pumps frames so the request goes out, until one arrives or the limit of 10 passes.
        PlayerRun.Until(() => { UnityEngine.EngineLoop.Frame(0.02f); return server.Requests.Any(r => r.Attribute == "json_bookmark"); }, 10);
        // Single: the call sends exactly one bookmark request, and that request has no type
        // parameter.
        Assert.False(server.Requests.Single(r => r.Attribute == "json_bookmark").Query.ContainsKey("type"));
    }

    [Fact]
    public void TagListLoadedAgainHoldsEachImageOnce()
    {
        var proxy = new AuthologyProxy();
        var list = LitJson.JsonMapper.ToObject("[{\"assetId\":\"I1\",\"poId\":\"PO\",\"titleBrief\":\"i\",\"summaryShort\":\"i\",\"isVr\":\"6\",\"packageType\":\"1\",\"posterUrl\":\"i.png;i_full.png\"}]");
        // Loading the same list twice under the same key must not list I1 twice in imageKey.
        proxy.AddOrUpdateDatas("tag", list);
        proxy.AddOrUpdateDatas("tag", list);
        Assert.Equal(new[] { "I1" }, proxy.imageKey);
    }

    [Fact]
    public void WatchedItemShowsInHistoryAndOpensAgain()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        var run = PlayerRun.Run(Bind + @"
click scrollViewNodes0/prefab/btnTex
wait 4
key Escape
wait 2
click Mine
wait 1
click HistoryVideo
wait 2
show History
click grid/prefab/btn_Play
wait 3
key Escape
wait 2
show History/Count", server);
        Assert.Contains("title [Text] \"雪山滑翔\"", run.Output);
        // Playback ran about four seconds before Escape, so the watched time shows 0 minutes.
        Assert.Contains("time_Pass [Text] \"观看至0分钟", run.Output);
        Assert.Contains("poster [RawImage] texture=/poster/V102.png", run.Output);
        Assert.EndsWith("Count [Text] \"1\"", run.Output.Trim());
        // Played again from History, its end is reported under the history category.
        Assert.Contains(server.Requests, r => r.Attribute == "json_ott_play_end" && r.Query["categoryId"] == "-6");
        // The server's history holds a single entry, V102, even though the item was played twice.
        Assert.Equal("V102", server.History(UserOf(server)).Single().AssetId);
    }

    [Fact]
    public void SearchListsMatchesFromAllRootsAndOpensARow()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        var run = PlayerRun.Run(@"
wait 3
click Find
wait 1
click SearchImage
wait 1
type InputF 星
click Btn_Search
wait 2
show Searchs/searchZScroll
type InputF 无此片
click Btn_Search
wait 2
show Searchs/searchZScroll
click Btn_Clear
show Searchs/InputF
click Btn_Search
type InputF 星
click Btn_Search
wait 2
click searchZScroll/videoObj/btn_Play
wait 2", server);
        // Part 1 follows the search for 星, and part 2 follows a search that matches nothing, which
        // must show no rows.
        var parts = run.Output.Split("searchZScroll [ZScrollView]");
        Assert.Contains("\"星际航线\"", parts[1]);
        Assert.Contains("\"沙漠星空\"", parts[1]);
        Assert.DoesNotContain("videoObj", parts[2]);
        Assert.Contains("InputF [InputField] input=\"\"", run.Output);
        Assert.DoesNotContain("Exception", run.Errors);
        var searches = server.Requests.Where(r => r.Attribute == "json_search" && r.Query.ContainsKey("prog_name")).ToList();
        // Each search for 星 asks every root (100, 200 and 300) once, so two searches ask each root
        // twice; sorting makes the order of the requests irrelevant.
        Assert.Equal(new[] { "100", "100", "200", "200", "300", "300" }, searches.Where(r => r.Query["prog_name"] == "星").Select(r => r.Query["node_id"]).Order());
        // After Btn_Clear, pressing Btn_Search with an empty field must send no search.
        Assert.DoesNotContain(searches, r => r.Query["prog_name"] == "");
        // Opening a result row asks for its bitrate.
        Assert.Contains(server.Requests, r => r.Attribute == "json_get_vrplay_bitrate");
    }

    [Fact]
    public void SearchFilterShowsRowsByVideoTypeAfterEverySearch()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        var run = PlayerRun.Run(@"
wait 3
click IMAX
wait 2
click search_btn
wait 1
type InputF 星
click Btn_Search
wait 2
click Btn_Video
click Btn_Select
click Btn_Video
show Searchs/searchZScroll
click Btn_Select
click Btn_FullImage
show Searchs/searchZScroll
click Btn_Search
wait 2
click Btn_Select
click Btn_FullImage
show Searchs/searchZScroll", server);
        // The type list shows only once Btn_Select opens it.
        Assert.StartsWith("no such object: Btn_Video", run.Output);
        var parts = run.Output.Split("searchZScroll [ZScrollView]");
        // Three shows give four parts: the video filter, the image filter, then the image filter
        // picked again after a new search.
        Assert.Equal(4, parts.Length);
        Assert.Contains("\"星际航线\"", parts[1]);
        Assert.DoesNotContain("\"沙漠星空\"", parts[1]);
        // After a new search the filter starts from "all" again, so picking images filters again.
        foreach (var p in parts.Skip(2))
        {
            Assert.Contains("\"沙漠星空\"", p);
            Assert.DoesNotContain("\"星际航线\"", p);
        }
    }

    [Fact]
    public void DiscoverShowsTopicsRanksTagsAndOpensTopicAndTag()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        // Moves tag 风光 to the front of the catalogue's list, making it the first tag; the
        // json_search_tag check below expects it.
        server.Catalogue.Tags.Remove("风光");
        server.Catalogue.Tags.Insert(0, "风光");
        var run = PlayerRun.Run(@"
wait 3
click Find
wait 2
show FindFrame/SubZScroll
show RankPanels0
click CollectsClick
wait 1
show RankPanels0
show RankPanels1/ColZScroll
click LabelsClick
wait 1
show RankPanels2/LabelZScroll
click SubButton
wait 1
show Subject
click Subject/btn_Back
wait 1
click Btn_Label
wait 2
show Labels
click Labels/authologyParent/0/btn_Play
wait 2", server);
        foreach (var s in new[] { "\"海底世界\"", "\"周末影院\"", "\"午夜列车\"", "\"山间来信\"", "共有2张全景图", "\"海岛日出\"", "共有1个视频,可沉浸2分钟45秒" })
            Assert.Contains(s, run.Output);
        // One rank list at a time; each of the first three rows shows its own badge only.
        string week = run.Output.Split("RankPanels0\n")[1].Split("no such object: RankPanels0")[0];
        // The week list is the text from the first RankPanels0 show up to the second show, which
        // finds the panel gone after CollectsClick. Exactly three rows in it carry a Child badge
        // at that depth.
        Assert.Equal(3, week.Split("        Child").Length - 1);
        string tags = run.Output.Split("LabelZScroll [ZScrollView]")[1].Split("Subject(Clone)")[0];
        // The tag 自然 appears once in the tag list, so tags are not repeated.
        Assert.Single(tags.Split("\"自然\"").Skip(1));
        // The subject page is the text between the Subject and Labels headers.
        string subject = run.Output.Split("Subject(Clone)")[1].Split("Labels(Clone)")[0];
        Assert.Contains("\"深海漫游\"", subject);
        Assert.Contains("\"沙漠星空\"", subject);
        Assert.Contains(server.Requests, r => r.Attribute == "json_search_tag" && r.Query["genre"] == "风光");
        // Opening the first row of the tag list asks for V103's bitrate.
        Assert.Contains(server.Requests, r => r.Attribute == "json_get_vrplay_bitrate" && r.Query["asset_id"] == "V103");
    }
}
