using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

/// <summary>Runs the app (player/) as its own process with a console script, as a user runs it.</summary>
public sealed class PlayerRun
{
    public string Output = "";
    public string Errors = "";
    public int ExitCode;

    static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    /// <summary>Polls until done, for at most that many seconds.</summary>
    public static void Until(Func<bool> done, int seconds)
    {
        for (var t = Stopwatch.StartNew(); t.Elapsed.TotalSeconds < seconds && !done();)
            Thread.Sleep(50);
    }

    /// <summary>The server stand-in on free ports, for one test.</summary>
    public static AsgServer.Server StartServer()
    {
        var server = new AsgServer.Server { LogToConsole = false };
        server.Start(FreePort(), 0);
        return server;
    }

    /// <summary>Runs the script (a quit is added at its end) with HTTP_PROXY at the server, or at a closed port.</summary>
    public static PlayerRun Run(string script, AsgServer.Server server = null, string dataDir = null, int timeoutSeconds = 90)
    {
        var psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        psi.Environment["HTTP_PROXY"] = $"http://127.0.0.1:{server?.HttpPort ?? FreePort()}";
        psi.Environment["PERSISTENT_DATA_PATH"] = dataDir ?? Directory.CreateTempSubdirectory("player").FullName;
        var p = Process.Start(psi);
        var output = p.StandardOutput.ReadToEndAsync();
        var errors = p.StandardError.ReadToEndAsync();
        p.StandardInput.Write(script.Replace("\r", "").Trim() + "\nquit\n");
        p.StandardInput.Close();
        if (!p.WaitForExit(timeoutSeconds * 1000))
            p.Kill(true);
        p.WaitForExit();
        return new PlayerRun { Output = output.Result, Errors = errors.Result, ExitCode = p.ExitCode };
    }
}
