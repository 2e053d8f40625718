// Stand-in for the video-on-demand (ASG) server, NMS statistics server, watch-record server and
// set-top box: the command line. dotnet run --project stubs/AsgServer -- [--port 9005] [--udp-port 9000] [--catalogue FILE]
int port = 9005, udpPort = 9000;
string catalogue = null;
for (int i = 0; i + 1 < args.Length; i += 2)
{
    switch (args[i])
    {
        case "--port": port = int.Parse(args[i + 1]); break;
        case "--udp-port": udpPort = int.Parse(args[i + 1]); break;
        case "--catalogue": catalogue = args[i + 1]; break;
        default: Console.Error.WriteLine($"unknown option {args[i]}"); return 2;
    }
}
var server = new AsgServer.Server(catalogue);
server.Start(port, udpPort);
var c = server.Catalogue;
Console.WriteLine($"start the app with HTTP_PROXY=http://127.0.0.1:{port}; roots movie {c.MovieRootId}, find {c.FindRootId}, live {c.LiveRootId}");
Console.WriteLine($"bind a box:       scan {c.SetTopBoxes[0]}");
Console.WriteLine($"project to a box: scan http://box.example/cast?addr=127.0.0.1&port={server.UdpPort}&po_id=PO101&asset_id=V101");
var done = new ManualResetEventSlim();
Console.CancelKeyPress += (_, e) => { e.Cancel = true; done.Set(); };
AppDomain.CurrentDomain.ProcessExit += (_, _) => done.Set();
done.Wait();
server.Stop();
return 0;
