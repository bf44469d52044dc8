using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Grpc.Net.Client;

namespace Brimerel.Chromeleon.Discovery.Grpc.Tests;

/// <summary>
/// Starts the discovery server (004's build output) as its own process on a free loopback port,
/// with its configuration database in a folder of its own, and stops it on Dispose.
/// </summary>
public sealed class ServerProcess : IDisposable
{
    public const string AuthKey = "test-key";

    private readonly Process _process;
    private readonly TaskCompletionSource _listening = new(TaskCreationOptions.RunContinuationsAsynchronously);

    public ServerProcess(string scheme = "http", int? port = null, IDictionary<string, string> environment = null, params string[] settings)
    {
        Port = port ?? FreePort();
        Folder = Directory.CreateTempSubdirectory("discovery-").FullName;
        var binFolder = Path.GetDirectoryName(ServerDll);
        var info = new ProcessStartInfo("dotnet") { WorkingDirectory = Folder, RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (var argument in new[] { ServerDll, "--contentRoot", binFolder,
                     $"--Kestrel:Endpoints:Http:Url={scheme}://{(scheme == "https" ? "localhost" : "127.0.0.1")}:{Port}",
                     $"--ServerSettings:ConfigurationDbFilePath={ConfigurationDbPath}", $"--ServerSettings:ClientAuthKey={AuthKey}" }.Concat(settings))
        {
            info.ArgumentList.Add(argument);
        }
        foreach (var variable in environment ?? new Dictionary<string, string>())
        {
            info.Environment[variable.Key] = variable.Value;
        }
        _process = Process.Start(info);
        _process.OutputDataReceived += (_, e) => OnOutput(e.Data);
        _process.ErrorDataReceived += (_, e) => OnOutput(e.Data);
        _process.BeginOutputReadLine();
        _process.BeginErrorReadLine();
        WaitUntilListening();
    }

    public int Port { get; }

    public string Folder { get; }

    public List<string> Output { get; } = new();

    /// <summary>
    /// A path with a backslash, which the server takes as a full path.
    /// </summary>
    public string ConfigurationDbPath => Folder + "/db\\Configuration.sqlite";

    public static string ServerDll
    {
        get
        {
            // tests/X/bin/<Configuration>/net10.0 -> 004's output of the same configuration
            var testBin = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/'));
            var configuration = testBin.Parent.Name;
            var root = testBin;
            while (root != null && !File.Exists(Path.Combine(root.FullName, "Program.sln")))
            {
                root = root.Parent;
            }
            return Path.Combine(root.FullName, "004_BrimerelChromeleonDiscoveryGrpcS", "bin", configuration, "net10.0", "Brimerel.Chromeleon.Discovery.Grpc.Server.dll");
        }
    }

    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public string AllOutput()
    {
        lock (Output)
        {
            return string.Join("\n", Output);
        }
    }

    /// <summary>
    /// Stops the server as Ctrl+C or SIGTERM does; true when it has exited within the given time.
    /// </summary>
    public bool Stop(TimeSpan within)
    {
        Process.Start("kill", $"-TERM {_process.Id}").WaitForExit();
        return _process.WaitForExit(within);
    }

    public void Dispose()
    {
        try
        {
            _process.Kill(true);
            _process.WaitForExit(10000);
        }
        catch (InvalidOperationException)
        {
        }
        _process.Dispose();
        try
        {
            Directory.Delete(Folder, true);
        }
        catch (IOException)
        {
        }
    }

    private void OnOutput(string line)
    {
        lock (Output)
        {
            Output.Add(line);
        }
        if (line != null && line.Contains("Now listening on"))
        {
            _listening.TrySetResult();
        }
    }

    private void WaitUntilListening()
    {
        // An exit takes precedence over the listening line when both have happened.
        switch (Task.WaitAny(new[] { _process.WaitForExitAsync(), _listening.Task }, TimeSpan.FromSeconds(60)))
        {
            case 0:
                throw new InvalidOperationException("Server exited: " + AllOutput());
            case 1:
                return;
            default:
                throw new TimeoutException("Server did not start: " + AllOutput());
        }
    }
}

/// <summary>
/// One server for a whole test class, which requires the client key and streams in pages of
/// StreamPageSize, with a channel to it.
/// </summary>
public sealed class ServerFixture : IDisposable
{
    public const int StreamPageSize = 2;

    public ServerFixture()
    {
        Channel = GrpcChannel.ForAddress($"http://127.0.0.1:{Server.Port}");
    }

    public ServerProcess Server { get; } = new ServerProcess(settings: new[] { "--ServerSettings:RequireAuthentication=true", $"--ServerSettings:StreamPageSize={StreamPageSize}" });

    public GrpcChannel Channel { get; }

    public void Dispose()
    {
        Channel.Dispose();
        Server.Dispose();
    }
}
