using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace Brimerel.Chromeleon.Discovery.Grpc.Tests;

/// <summary>
/// Starts the discovery server (004's build output) as its own process on a free loopback port,
/// with its configuration database in a folder of its own, and stops it on Dispose.
/// </summary>
public sealed class ServerProcess : IDisposable
{
    public const string AuthKey = "test-key";

    private readonly Process _process;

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
        _process.OutputDataReceived += (_, e) => { lock (Output) Output.Add(e.Data); };
        _process.ErrorDataReceived += (_, e) => { lock (Output) Output.Add(e.Data); };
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

    private void WaitUntilListening()
    {
        for (var i = 0; i < 600; i++)
        {
            if (_process.HasExited)
            {
                throw new InvalidOperationException("Server exited: " + AllOutput());
            }
            if (AllOutput().Contains("Now listening on"))
            {
                return;
            }
            Thread.Sleep(100);
        }
        throw new TimeoutException("Server did not start: " + AllOutput());
    }
}
