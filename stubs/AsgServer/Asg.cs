// Stand-in for the video-on-demand (ASG) server's `asg?attribute=json_...` interface, written from the
// client's calls (ClientCommond.cs) and from how ClientInvoked.cs and the data classes read the replies.
// Every reply is {"DataArea":{...}}; success carries responseCode "200" and no "message", an error
// carries responseCode and message (the shape ClientInvoked.GetError treats as failure).
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace AsgServer;

/// <summary>A user as the server knows it; UserName is the MAC (or the userCode after a phone sign-in).</summary>
public class Account
{
    public string UserName, UserCode, SnCode = "", Phone;
    public List<string> LoginTimes = new();
}

public partial class Server
{
    readonly Dictionary<string, Account> accounts = new();                 // by user name and by user code
    readonly Dictionary<string, List<JsonObject>> bookmarks = new();       // by user code, newest first
    readonly Dictionary<string, List<JsonObject>> history = new();         // by user code, newest first
    readonly Dictionary<string, (string Id, string User)> tokens = new();  // play token -> asset or channel
    readonly HashSet<string> nmsTokens = new();
    readonly Dictionary<string, string> smsCodes = new();                  // phone -> code
    readonly Dictionary<string, int> plays = new();                        // asset -> links handed out
    int nextBookmarkId = 1;

    /// <summary>The password the client sends for a login time: MD5 hex (upper case) of time + salt, as LoginData.GetPassword.</summary>
    public string PasswordFor(string time) =>
        Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(time + Catalogue.Salt)));

    public Account AccountOf(string nameOrCode) { lock (gate) return accounts.GetValueOrDefault(nameOrCode ?? ""); }
    public IReadOnlyList<string> BookmarkedAssets(string userCode) { lock (gate) return bookmarks.GetValueOrDefault(userCode ?? "")?.Select(b => (string)b["MovieInfo"]["assetId"]).ToList() ?? new(); }
    public IReadOnlyList<(string AssetId, int ResumePoint)> History(string userCode) { lock (gate) return history.GetValueOrDefault(userCode ?? "")?.Select(h => ((string)h["assetId"], int.Parse((string)h["resumePoint"]))).ToList() ?? new(); }

    static JsonObject Ok(JsonObject data)
    {
        data["responseCode"] = "200";
        return new JsonObject { ["DataArea"] = data };
    }

    static JsonObject Error(string code, string message) =>
        new() { ["DataArea"] = new JsonObject { ["responseCode"] = code, ["message"] = message } };

    static Reply Refuse(string code, string message) => Json(Error(code, message), 200, "refused: " + message);

    static string Now() => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

    bool PasswordOk(Account a, string password) =>
        !string.IsNullOrEmpty(password) && a.LoginTimes.Any(t => string.Equals(PasswordFor(t), password, StringComparison.OrdinalIgnoreCase));

    Account NewAccount(string userName, string userCode)
    {
        var a = new Account { UserName = userName, UserCode = userCode };
        accounts[userName] = accounts[userCode] = a;
        return a;
    }

    /// <summary>current_page (from 1) and page_size; no page_size means everything.</summary>
    static JsonArray Page(IEnumerable<JsonNode> items, Dictionary<string, string> q)
    {
        var all = items.ToList();
        int page = int.TryParse(q.GetValueOrDefault("current_page"), out var p) && p > 0 ? p : 1;
        int size = int.TryParse(q.GetValueOrDefault("page_size"), out var s) && s > 0 ? s : Math.Max(all.Count, 1);
        return new JsonArray(all.Skip((page - 1) * size).Take(size).Select(n => n.DeepClone()).ToArray());
    }

    List<string> NodeIds(Dictionary<string, string> q) =>
        (q.GetValueOrDefault("node_id") ?? Catalogue.MovieRootId).Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();

    IEnumerable<string> ItemsUnder(IEnumerable<string> nodeIds) => nodeIds.SelectMany(Catalogue.ItemsUnder).Distinct();

    Reply Items(IEnumerable<string> ids, Dictionary<string, string> q, string key = "ListOfSearchMovie")
    {
        var list = ids.ToList();
        return Json(Ok(new JsonObject { [key] = Page(list.Select(Catalogue.Item), q), ["totalCount"] = list.Count }), 200, $"{list.Count} items");
    }

    Reply Asg(string attr, Dictionary<string, string> q, string host)
    {
        string P(string k) => q.GetValueOrDefault(k) ?? "";
        var C = Catalogue;
        switch (attr)
        {
            case "json_get_asg_info":
                return Json(Ok(new JsonObject
                {
                    ["movieRootId"] = C.MovieRootId, ["livetvRootId"] = C.LiveRootId, ["findRootId"] = C.FindRootId, ["Reserved"] = "",
                    ["nmsInterfaceAdd"] = host, ["watchRecordAdd"] = host, ["watchRecordReportAddr"] = $"http://{host}/getWatchRecordExt",
                }));

            case "json_get_logon_time":
            {
                if (P("user_name") == "") return Refuse("400", "user_name missing");
                var a = accounts.GetValueOrDefault(P("user_name")) ?? NewAccount(P("user_name"), "U" + PasswordFor(P("user_name"))[..10]);
                string time = DateTime.Now.ToString("yyyyMMddHHmmss");
                if (!a.LoginTimes.Contains(time)) a.LoginTimes.Add(time);
                return Json(Ok(new JsonObject { ["time"] = time }), 200, "time " + time);
            }

            case "json_user_logon":
            {
                var a = accounts.GetValueOrDefault(P("user_name"));
                if (a == null || a.LoginTimes.Count == 0) return Refuse("401", "no login time issued to this user");
                if (!PasswordOk(a, P("password"))) return Refuse("401", "wrong password");
                string sn = P("serial_num");
                if (sn != "" && !C.SetTopBoxes.Contains(sn)) return Refuse("404", "unknown set-top box serial " + sn);
                if (sn != "") a.SnCode = sn;
                return Json(Ok(new JsonObject { ["UserInfo"] = new JsonObject { ["userCode"] = a.UserCode, ["userName"] = a.UserName, ["snCode"] = a.SnCode } }),
                    200, $"user {a.UserCode}{(a.SnCode == "" ? "" : " box " + a.SnCode)}");
            }

            case "json_cancel_bind_no_limit":
            {
                var a = accounts.GetValueOrDefault(P("user_name"));
                if (a == null || a.SnCode == "") return Refuse("400", "no set-top box bound");
                a.SnCode = "";
                return Json(Ok(new JsonObject()), 200, "unbound");
            }

            case "json_send_sms_message":
            {
                if (P("phone_number").Length != 11 || !P("phone_number").All(char.IsDigit)) return Refuse("400", "bad phone number");
                smsCodes[P("phone_number")] = Random.Shared.Next(100000, 1000000).ToString();
                return Json(Ok(new JsonObject()), 200, "sms code " + smsCodes[P("phone_number")]);
            }

            case "json_auth_sms_message":
            {
                if (!smsCodes.TryGetValue(P("phone_number"), out var code) || code != P("auth_code")) return Refuse("401", "wrong code");
                string userCode = "P" + P("phone_number");
                var a = accounts.GetValueOrDefault(userCode) ?? NewAccount(userCode, userCode);
                a.Phone = P("phone_number");
                string time = DateTime.Now.ToString("yyyyMMddHHmmss");
                if (!a.LoginTimes.Contains(time)) a.LoginTimes.Add(time);
                return Json(Ok(new JsonObject { ["LoginTime"] = time, ["phoneNumber"] = a.Phone, ["userCode"] = userCode }), 200, "user " + userCode);
            }

            case "json_get_tree":
            {
                if (!C.Nodes.TryGetValue(NodeIds(q).FirstOrDefault() ?? "", out var node)) return Refuse("404", "unknown node " + P("node_id"));
                int depth = int.TryParse(P("depth"), out var d) ? d : 1;
                var entries = Ranked((string)node["title"], C.Entries(node, depth));
                return Json(Ok(new JsonObject { ["NodeInfo"] = Page(entries, q) }), 200, $"{entries.Count} entries");
            }

            case "json_getassociated":
            {
                if (!C.Nodes.TryGetValue(NodeIds(q).FirstOrDefault() ?? "", out var node)) return Refuse("404", "unknown node " + P("node_id"));
                var ids = Catalogue.Strings(node["associated"] ?? node["items"]);
                if (ids.Count == 0) ids = C.ItemsUnder((string)node["id"]);
                return Json(Ok(new JsonObject { ["NodeInfo"] = Page(ids.Select(C.Item), q) }), 200, $"{ids.Count} items");
            }

            case "json_get_channel":
                return Json(Ok(new JsonObject { ["ListOfData"] = Page(C.Channels.Keys.Select(C.Channel), q) }), 200, $"{C.Channels.Count} channels");

            case "json_week_play_top":
            {
                var ids = C.ItemsUnder(C.WeekRankId).OrderByDescending(id => int.Parse((string)C.Assets[id]["playCount"] ?? "0") + plays.GetValueOrDefault(id));
                return Items(ids, q);
            }

            case "json_get_top_tag":
                return Json(Ok(new JsonObject { ["ListOfTag"] = new JsonArray(C.Tags.Select(t => (JsonNode)t).ToArray()) }), 200, $"{C.Tags.Count} tags");

            case "json_search_tag":
                if (P("genre") == "") return Refuse("400", "genre missing");
                return Items(ItemsUnder(NodeIds(q)).Where(id => (string)C.Assets[id]["genre"] == P("genre")), q);

            case "json_search":
            {
                string name = P("prog_name");
                return Items(ItemsUnder(NodeIds(q)).Where(id => name == "" || ((string)C.Assets[id]["titleBrief"]).Contains(name, StringComparison.OrdinalIgnoreCase)), q);
            }

            case "json_get_movie":
                if (!C.Assets.ContainsKey(P("asset_id"))) return Refuse("404", "unknown asset " + P("asset_id"));
                return Json(Ok(new JsonObject { ["MovieInfo"] = C.Item(P("asset_id")) }));

            case "json_mybookmark":
                if (P("user_code") == "") return Refuse("400", "user_code missing");
                return Json(Ok(new JsonObject { ["ListOfBookmark"] = Page(bookmarks.GetValueOrDefault(P("user_code")) ?? new(), q) }));

            case "json_bookmark":
                return Bookmark(P("user_code"), P("type"), P("asset_id"), P("id"));

            case "json_myplay":
                if (P("user_code") == "") return Refuse("400", "user_code missing");
                return Json(Ok(new JsonObject { ["ListOfMyPlayInfo"] = Page(history.GetValueOrDefault(P("user_code")) ?? new(), q) }));

            case "json_report_resume_point":
            {
                AddReport("resume_point", q);
                string id = P("asset_id"), user = P("user_code");
                if (user == "") return Refuse("400", "user_code missing");
                if (!C.Assets.TryGetValue(id, out var a)) return Refuse("404", "unknown asset " + id);
                var list = history.TryGetValue(user, out var l) ? l : history[user] = new();
                list.RemoveAll(h => (string)h["assetId"] == id);
                list.Insert(0, new JsonObject
                {
                    ["assetId"] = id, ["poId"] = (string)a["poId"], ["assetName"] = (string)a["titleBrief"], ["posterUrl"] = (string)a["posterUrl"],
                    ["resumePoint"] = (int.TryParse(P("resume_point"), out var rp) ? rp : 0).ToString(), ["modifyTime"] = Now(),
                });
                return Json(Ok(new JsonObject()), 200, $"{id} at {rp}s");
            }

            case "json_get_vrplay_bitrate":
            {
                if (!C.Assets.ContainsKey(P("asset_id"))) return Refuse("404", "unknown asset " + P("asset_id"));
                var rates = C.Rates(P("asset_id"));
                JsonArray A() => new(rates.Select(r => (JsonNode)r).ToArray());
                return Json(Ok(new JsonObject { ["supportRates"] = A(), ["moiveRates"] = A() }), 200, string.Join(",", rates));
            }

            case "json_play":
            {
                string id = P("asset_id");
                if (!C.Assets.TryGetValue(id, out var a)) return Refuse("404", "unknown asset " + id);
                var parent = C.Parents.GetValueOrDefault(id);
                if (P("po_id") != "" && P("po_id") != (string)a["poId"] && P("po_id") != (string)parent?["poId"]) return Refuse("400", $"po_id {P("po_id")} is not {id}'s");
                string format = P("format") == "" ? C.Rates(id)[0] : P("format");
                if (!C.Rates(id).Contains(format)) return Refuse("400", $"format {format} not offered for {id}");
                plays[id] = plays.GetValueOrDefault(id) + 1;
                return PlayLink(id, $"{format}.mp4", int.Parse((string)a["isVr"]), C.IsPaid(id), host, P("user_code"));
            }

            case "json_play_channel":
            {
                string code = P("channel_code");
                if (!C.Channels.ContainsKey(code)) return Refuse("404", "unknown channel " + code);
                return PlayLink(code, "live.mp4", (int?)C.Play(code)["playType"] ?? 0, false, host, P("user_code"));
            }

            case "json_ott_play_end":
                AddReport("play_end", q);
                if (!tokens.ContainsKey(P("pt"))) return Refuse("404", "unknown play token");
                return Json(Ok(new JsonObject()), 200, $"{tokens[P("pt")].Id} {P("categoryName")}");

            case "json_cpu_validate":
            {
                bool ok = C.CpuTypes.Any(c => c.Equals(P("cpu_code"), StringComparison.OrdinalIgnoreCase))
                       || C.DeviceModels.Any(m => m.Equals(P("phone_model"), StringComparison.OrdinalIgnoreCase));
                return ok ? Json(Ok(new JsonObject()), 200, "supported") : Refuse("403", $"device {P("phone_model")} / cpu {P("cpu_code")} not supported");
            }

            case "json_vr_user_feedback":
                AddReport("feedback", q);
                if (P("feedback") == "" || P("contact_info") == "") return Refuse("400", "feedback and contact_info are required");
                return Json(Ok(new JsonObject()), 200, "recorded");

            case "json_save_survey_user":
                AddReport("survey", q);
                return Json(Ok(new JsonObject()), 200, "recorded");
        }
        return Json(Error("404", "unknown attribute " + attr), 200, "UNKNOWN ATTRIBUTE");
    }

    /// <summary>A media link on this server with a fresh token. As billing it answers unpaid: a paid item
    /// is always a trial (subFlag "1", freeTime from the catalogue), bound box or not.</summary>
    Reply PlayLink(string id, string file, int playType, bool paid, string host, string userCode)
    {
        string token = Guid.NewGuid().ToString("N");
        tokens[token] = (id, userCode);
        string url = $"http://{host}/media/{id}/{file}?token={token}";
        return Json(Ok(new JsonObject
        {
            ["url"] = url, ["token"] = token, ["playType"] = playType.ToString(),
            ["subFlag"] = paid ? "1" : "0", ["freeTime"] = paid ? ((int?)Catalogue.Play(id)["freeTime"] ?? 0).ToString() : "0",
        }), 200, $"{url}{(paid ? " trial" : "")}");
    }

    Reply Bookmark(string user, string type, string assetId, string id)
    {
        if (user == "") return Refuse("400", "user_code missing");
        var list = bookmarks.TryGetValue(user, out var l) ? l : bookmarks[user] = new();
        if (type == "add")
        {
            if (!Catalogue.Assets.TryGetValue(assetId, out var a)) return Refuse("404", "unknown asset " + assetId);
            if (list.Any(b => (string)b["MovieInfo"]["assetId"] == assetId)) return Json(Ok(new JsonObject()), 200, "already kept");
            list.Insert(0, new JsonObject
            {
                ["id"] = (nextBookmarkId++).ToString(), ["collectionTime"] = Now(),
                ["MovieInfo"] = new JsonObject { ["assetId"] = assetId, ["poId"] = (string)a["poId"], ["titleBrief"] = (string)a["titleBrief"], ["posterUrl"] = (string)a["posterUrl"], ["isVr"] = (string)a["isVr"] },
            });
            return Json(Ok(new JsonObject()), 200, "added " + assetId);
        }
        if (type == "delete")
        {
            int n = list.RemoveAll(b => id != "" && id != "0" ? (string)b["id"] == id : (string)b["MovieInfo"]["assetId"] == assetId);
            return n > 0 ? Json(Ok(new JsonObject()), 200, "deleted") : Refuse("404", "no such bookmark");
        }
        return Refuse("400", "type must be add or delete");
    }

    /// <summary>The collection rank (a node titled 收藏榜, at any depth) is ordered by how many users keep each item.</summary>
    List<JsonNode> Ranked(string title, List<JsonNode> entries)
    {
        int Keepers(JsonNode n) => bookmarks.Values.Count(b => b.Any(x => (string)x["MovieInfo"]["assetId"] == (string)n["assetId"]));
        if (title == "收藏榜") entries = entries.OrderByDescending(Keepers).ToList();
        foreach (var e in entries.OfType<JsonObject>())
            if (e["ListOfEntry"] is JsonArray list)
            {
                var sorted = Ranked((string)e["title"], list.ToList());
                list.Clear();
                foreach (var i in sorted) list.Add(i);
            }
        return entries;
    }
}
