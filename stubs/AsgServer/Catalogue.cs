// Stand-in for the video-on-demand (ASG) server's content store, written from the client's calls:
// reads catalogue.json and renders trees, items and channels in the shapes ClientInvoked parses.
using System.Text.Json.Nodes;

namespace AsgServer;

public class Catalogue
{
    public string MovieRootId, FindRootId, LiveRootId, WeekRankId, Salt;
    public int DefaultDuration;
    public List<string> Tags, CpuTypes, DeviceModels, SetTopBoxes;
    /// <summary>Every node of the three trees by id.</summary>
    public readonly Dictionary<string, JsonObject> Nodes = new();
    /// <summary>Every asset by id, episodes and child images included.</summary>
    public readonly Dictionary<string, JsonObject> Assets = new();
    /// <summary>Episode or child image id to its series or image set.</summary>
    public readonly Dictionary<string, JsonObject> Parents = new();
    public readonly Dictionary<string, JsonObject> Channels = new();

    public static Catalogue Load(string path) => new(JsonNode.Parse(File.ReadAllText(path)).AsObject());

    public Catalogue(JsonObject data)
    {
        var roots = data["roots"].AsObject();
        MovieRootId = (string)roots["movie"];
        FindRootId = (string)roots["find"];
        LiveRootId = (string)roots["live"];
        WeekRankId = (string)roots["weekRank"];
        Salt = (string)data["passwordSalt"] ?? "";
        DefaultDuration = (int?)data["defaultDuration"] ?? 30;
        Tags = Strings(data["tags"]);
        CpuTypes = Strings(data["cpuTypes"]);
        DeviceModels = Strings(data["deviceModels"]);
        SetTopBoxes = Strings(data["setTopBoxes"]);
        foreach (var n in data["tree"].AsArray()) IndexNode(n.AsObject());
        foreach (var a in data["assets"].AsArray()) IndexAsset(a.AsObject(), null);
        foreach (var c in data["channels"].AsArray()) Channels[(string)c["channelCode"]] = c.AsObject();
    }

    public static List<string> Strings(JsonNode n) => n == null ? new() : n.AsArray().Select(x => (string)x).ToList();

    void IndexNode(JsonObject n)
    {
        Nodes[(string)n["id"]] = n;
        if (n["children"] is JsonArray kids) foreach (var k in kids) IndexNode(k.AsObject());
    }

    void IndexAsset(JsonObject a, JsonObject parent)
    {
        Assets[(string)a["assetId"]] = a;
        if (parent != null) Parents[(string)a["assetId"]] = parent;
        if (a["ListOfMovie"] is JsonArray list) foreach (var c in list) IndexAsset(c.AsObject(), a);
    }

    /// <summary>A node as the client's HeadTitleInfo reads it: id, title, name, logo.</summary>
    public JsonObject Header(JsonObject n)
    {
        var h = new JsonObject { ["id"] = (string)n["id"], ["title"] = (string)n["title"], ["name"] = (string)n["name"] };
        if (n["logo"] != null) h["logo"] = (string)n["logo"];
        return h;
    }

    /// <summary>
    /// The entries under a node: its sub-nodes as headers (each with its own ListOfEntry while depth
    /// allows; a negative depth is unlimited), else its items, else its live channels.
    /// </summary>
    public List<JsonNode> Entries(JsonObject n, int depth)
    {
        var list = new List<JsonNode>();
        if (depth == 0) return list;
        if (n["children"] is JsonArray kids)
            foreach (var k in kids)
            {
                var h = Header(k.AsObject());
                if (depth != 1) h["ListOfEntry"] = new JsonArray(Entries(k.AsObject(), depth - 1).ToArray());
                list.Add(h);
            }
        else if (n["items"] != null) list.AddRange(Strings(n["items"]).Select(Item));
        else if (n["channels"] != null) list.AddRange(Strings(n["channels"]).Select(Channel));
        return list;
    }

    /// <summary>Top-level item ids in a node's subtree, in tree order, each once.</summary>
    public List<string> ItemsUnder(string nodeId)
    {
        var ids = new List<string>();
        void Walk(JsonObject n)
        {
            foreach (var id in Strings(n["items"])) if (!ids.Contains(id)) ids.Add(id);
            if (n["children"] is JsonArray kids) foreach (var k in kids) Walk(k.AsObject());
        }
        if (Nodes.TryGetValue(nodeId, out var node)) Walk(node);
        return ids;
    }

    /// <summary>An item as the client receives it: the catalogue entry without the server's "play" part.</summary>
    public JsonObject Item(string id) => Strip(Assets[id].DeepClone().AsObject());

    public JsonObject Channel(string code) => Strip(Channels[code].DeepClone().AsObject());

    static JsonObject Strip(JsonObject o)
    {
        o.Remove("play");
        if (o["ListOfMovie"] is JsonArray list) foreach (var c in list) Strip(c.AsObject());
        return o;
    }

    /// <summary>The server-only play data of an asset, falling back to its series or image set.</summary>
    public JsonObject Play(string id)
    {
        if (Assets.TryGetValue(id, out var a) && a["play"] is JsonObject p) return p;
        if (Channels.TryGetValue(id, out var c) && c["play"] is JsonObject q) return q;
        return Parents.TryGetValue(id, out var parent) && parent["play"] is JsonObject pp ? pp : new JsonObject();
    }

    public List<string> Rates(string id)
    {
        var r = Strings(Play(id)["rates"]);
        return r.Count == 0 ? new() { "SD" } : r;
    }

    /// <summary>Paid means poType other than "2" on the item or on its series or set.</summary>
    public bool IsPaid(string id)
    {
        string t = (string)Assets[id]["poType"] ?? (Parents.TryGetValue(id, out var p) ? (string)p["poType"] : null) ?? "2";
        return t != "2";
    }

    /// <summary>Length in seconds from "hh:mm:ss" or "mm:ss" runtime; the default for images and channels.</summary>
    public int Duration(string id)
    {
        string rt = Assets.TryGetValue(id, out var a) ? (string)a["runtime"] : null;
        if (string.IsNullOrEmpty(rt)) return DefaultDuration;
        int s = 0;
        foreach (var part in rt.Split(':')) s = s * 60 + int.Parse(part);
        return s > 0 ? s : DefaultDuration;
    }
}
