// Stand-in for the video-on-demand (ASG) server, the NMS statistics server, the watch-record server,
// the poster host and the media host (one HTTP listener) plus the set-top box (UDP), written from the
// client's calls in ClientCommond.cs / ClientInvoked.cs. Routes by path and `attribute`, whatever the
// host, so the app reaches it as an HTTP proxy (HTTP_PROXY=http://127.0.0.1:9005).
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace AsgServer;

/// <summary>One HTTP request as received: Query holds the first value of each parameter, decoded.</summary>
public record RequestRecord(DateTime Time, string Method, string Url, string Host, string Path, string Attribute,
    IReadOnlyDictionary<string, string> Query, string Body, int Status, string Reply);

/// <summary>A report the client sent: resume point, play end, NMS calls, watch record, feedback, survey.</summary>
public record Report(string Kind, IReadOnlyDictionary<string, string> Fields, string Body);

public partial class Server
{
    public Catalogue Catalogue { get; }
    public int HttpPort { get; private set; }
    public int UdpPort => Box?.Port ?? 0;
    public SetTopBox Box { get; private set; }
    /// <summary>False stops the one-line-per-request log on standard output.</summary>
    public bool LogToConsole { get; set; } = true;

    readonly object gate = new();
    readonly List<RequestRecord> requests = new();
    readonly List<Report> reports = new();
    HttpListener listener;

    public Server(string cataloguePath = null) =>
        Catalogue = Catalogue.Load(cataloguePath ?? Path.Combine(AppContext.BaseDirectory, "catalogue.json"));

    public IReadOnlyList<RequestRecord> Requests { get { lock (gate) return requests.ToList(); } }
    public IReadOnlyList<Report> Reports { get { lock (gate) return reports.ToList(); } }
    public IReadOnlyList<string> UdpCommands => Box?.Commands ?? new List<string>();

    /// <summary>Listens on http://+:httpPort/ and, if udpPort is not negative, on UDP 127.0.0.1:udpPort (0 = any free port).</summary>
    public void Start(int httpPort = 9005, int udpPort = 9000)
    {
        HttpPort = httpPort;
        listener = new HttpListener();
        listener.Prefixes.Add($"http://+:{httpPort}/");
        listener.Start();
        _ = Task.Run(Loop);
        if (udpPort >= 0) Box = new SetTopBox(udpPort, Log);
        Log($"listening: HTTP on port {httpPort}, set-top box on UDP 127.0.0.1:{UdpPort}");
    }

    public void Stop()
    {
        try { listener?.Stop(); listener?.Close(); } catch { }
        Box?.Stop();
    }

    public void Log(string line)
    {
        if (LogToConsole) Console.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {line}");
    }

    async Task Loop()
    {
        while (listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = await listener.GetContextAsync(); } catch { break; }
            _ = Task.Run(() => Handle(ctx));
        }
    }

    /// <summary>What a handler answers; Note is shown in the log line.</summary>
    class Reply
    {
        public int Status = 200;
        public string Type = "application/json; charset=utf-8";
        public byte[] Data;
        public string Text, Note;
        public Dictionary<string, string> Headers = new();
    }

    static readonly JsonSerializerOptions JsonOut = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    static Reply Json(JsonNode n, int status = 200, string note = null) => new() { Status = status, Text = n.ToJsonString(JsonOut), Note = note };

    void Handle(HttpListenerContext ctx)
    {
        var req = ctx.Request;
        Reply r;
        RequestRecord rec = null;
        try
        {
            string raw = req.RawUrl ?? "/";
            // Proxy form carries the whole URL; direct requests carry a path and a Host header.
            var uri = raw.StartsWith("http://") || raw.StartsWith("https://") ? new Uri(raw) : new Uri($"http://{req.Headers["Host"] ?? "localhost"}{raw}");
            var q = ParseQuery(uri.Query);
            string body = req.HasEntityBody ? new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd() : "";
            string path = Uri.UnescapeDataString(uri.AbsolutePath), host = $"{uri.Host}:{uri.Port}";
            q.TryGetValue("attribute", out var attr);
            lock (gate)
            {
                try { r = Route(req.HttpMethod, host, path, attr, q, body); }
                catch (Exception e) { r = Json(Error("500", "server error: " + e.Message), 500, e.ToString()); }
                rec = new RequestRecord(DateTime.Now, req.HttpMethod, uri.ToString(), host, path, attr, q, body, r.Status, r.Text);
                requests.Add(rec);
            }
            string shown = string.Join(" ", q.Where(kv => kv.Key != "attribute").Select(kv => $"{kv.Key}={Short(kv.Value)}"));
            Log($"{req.HttpMethod} {host}{(attr == null ? path : " " + attr)} {shown} -> {r.Status}{(r.Note == null ? "" : " " + r.Note)}");
        }
        catch (Exception e) { r = new Reply { Status = 400, Type = "text/plain", Text = "bad request: " + e.Message }; Log("bad request: " + e.Message); }
        try
        {
            var res = ctx.Response;
            res.StatusCode = r.Status;
            res.ContentType = r.Type;
            foreach (var h in r.Headers) res.AddHeader(h.Key, h.Value);
            var data = r.Data ?? Encoding.UTF8.GetBytes(r.Text ?? "");
            res.ContentLength64 = data.Length;
            if (req.HttpMethod != "HEAD") res.OutputStream.Write(data);
            res.Close();
        }
        catch { }
    }

    static string Short(string s) => s.Length > 40 ? s[..40] + "…" : s;

    /// <summary>Splits a query on '&' and the first '='; keeps the first value of a repeated key.</summary>
    public static Dictionary<string, string> ParseQuery(string query)
    {
        var d = new Dictionary<string, string>();
        foreach (var part in query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int i = part.IndexOf('=');
            string k = Unescape(i < 0 ? part : part[..i]), v = i < 0 ? "" : Unescape(part[(i + 1)..]);
            d.TryAdd(k, v);
        }
        return d;
    }

    static string Unescape(string s) { try { return Uri.UnescapeDataString(s); } catch { return s; } }

    Reply Route(string method, string host, string path, string attr, Dictionary<string, string> q, string body)
    {
        if (path == "/asg" || path.EndsWith("/asg")) return Asg(attr ?? "", q, host);
        int nms = path.IndexOf("/nms/vr/api/v1.0/", StringComparison.Ordinal);
        if (nms >= 0) return Nms(path[(nms + 17)..], q);
        if (path.EndsWith("/getWatchRecordExt")) return WatchRecord(body);
        if (path.StartsWith("/poster/")) return new Reply { Type = "image/png", Data = Png(path.Contains("_full") ? 64 : 32, path.Contains("_full") ? 32 : 18) };
        if (path.StartsWith("/media/")) return Media(path, q);
        return Json(Error("404", "unknown path " + path), 404, "UNKNOWN PATH");
    }

    // ---------- reports ----------

    void AddReport(string kind, Dictionary<string, string> q, string body = null)
    {
        var fields = q.Where(kv => kv.Key != "attribute").ToDictionary(kv => kv.Key, kv => kv.Value);
        reports.Add(new Report(kind, fields, body));
    }

    /// <summary>The NMS statistics server: getUserInfo (login), getJsonPlayData (play, hands out a token),
    /// getOttPlayEndData (play end); each answers {"code":...} at the top level, as NMS_* in ClientInvoked read.</summary>
    Reply Nms(string name, Dictionary<string, string> q)
    {
        AddReport("nms_" + name, q);
        string user = q.GetValueOrDefault("user_name") ?? q.GetValueOrDefault("username") ?? "";
        switch (name)
        {
            case "getUserInfo":
                var acc = AccountOf(user);
                if (acc == null || !PasswordOk(acc, q.GetValueOrDefault("password")))
                    return Json(new JsonObject { ["code"] = "401", ["msg"] = "wrong user or password" }, 200, "refused");
                return Json(new JsonObject { ["code"] = "200", ["msg"] = "ok", ["data"] = new JsonObject { ["userName"] = user, ["snCode"] = acc.SnCode } });
            case "getJsonPlayData":
                if (!Catalogue.Assets.ContainsKey(q.GetValueOrDefault("asset_id") ?? ""))
                    return Json(new JsonObject { ["code"] = "404", ["msg"] = "unknown asset" }, 200, "unknown asset");
                string t = "nms" + Guid.NewGuid().ToString("N")[..16];
                nmsTokens.Add(t);
                return Json(new JsonObject { ["code"] = "200", ["msg"] = "ok", ["data"] = t }, 200, "token " + t);
            case "getOttPlayEndData":
                bool known = nmsTokens.Contains(q.GetValueOrDefault("pt") ?? "");
                return Json(new JsonObject { ["code"] = known ? "200" : "404", ["msg"] = known ? "ok" : "unknown pt" });
        }
        return Json(new JsonObject { ["code"] = "404", ["msg"] = "unknown NMS call " + name }, 404, "UNKNOWN NMS");
    }

    /// <summary>The watch-record server: a JSON body (userName, categoryId, categoryName, sourceName, model, currentStamp...).</summary>
    Reply WatchRecord(string body)
    {
        var fields = new Dictionary<string, string>();
        try
        {
            foreach (var kv in JsonNode.Parse(body).AsObject()) fields[kv.Key] = kv.Value?.ToString() ?? "";
        }
        catch { return Json(new JsonObject { ["code"] = "400", ["msg"] = "body is not JSON" }, 400, "bad body"); }
        reports.Add(new Report("watch_record", fields, body));
        return Json(new JsonObject { ["code"] = "200", ["msg"] = "ok" }, 200, $"{fields.GetValueOrDefault("categoryId")} {fields.GetValueOrDefault("categoryName")}");
    }

    /// <summary>/media/ID/FILE?token=T: 200 with X-Content-Duration (seconds) for a token handed out for ID, else 404.</summary>
    Reply Media(string path, Dictionary<string, string> q)
    {
        var parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
        string id = parts.Length > 1 ? parts[1] : "";
        if (!tokens.TryGetValue(q.GetValueOrDefault("token") ?? "", out var tk) || tk.Id != id)
            return new Reply { Status = 404, Type = "text/plain", Text = "no such media or bad token", Note = "refused" };
        int seconds = Catalogue.Duration(id);
        var r = new Reply { Type = "video/mp4", Data = Encoding.ASCII.GetBytes("stand-in media " + id), Note = $"{seconds}s" };
        r.Headers["X-Content-Duration"] = seconds.ToString();
        return r;
    }

    // ---------- a blank PNG made here ----------

    static byte[] Png(int w, int h)
    {
        var raw = new byte[h * (w * 3 + 1)];
        for (int i = 0; i < raw.Length; i++) raw[i] = i % (w * 3 + 1) == 0 ? (byte)0 : (byte)0x60;
        var z = new MemoryStream();
        using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw);
        var png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        var ihdr = new byte[13];
        BE(ihdr, 0, w); BE(ihdr, 4, h);
        ihdr[8] = 8; ihdr[9] = 2; // 8-bit RGB
        Chunk(png, "IHDR", ihdr);
        Chunk(png, "IDAT", z.ToArray());
        Chunk(png, "IEND", Array.Empty<byte>());
        return png.ToArray();
    }

    static void BE(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

    static void Chunk(Stream s, string type, byte[] data)
    {
        var head = new byte[4];
        BE(head, 0, data.Length);
        s.Write(head);
        var td = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
        s.Write(td);
        uint c = 0xFFFFFFFF;
        foreach (var b in td)
        {
            c ^= b;
            for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
        }
        BE(head, 0, (int)~c);
        s.Write(head);
    }
}
