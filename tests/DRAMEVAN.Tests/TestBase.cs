using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using DRAMEVAN.SQLiteDb;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DRAMEVAN.Tests;

/// <summary>
/// Each test runs in a new temporary working folder, where Mono puts the program's files (its
/// common documents folder is empty there), with a new database. The backend stand-in is started
/// once, and the settings point ApiClient and the update check at it before either is used.
/// </summary>
public abstract class TestBase
{
    private static readonly StringBuilder _backendLog = new StringBuilder();

    protected readonly SqLiteDb Db;

    /// <summary>
    /// The repository's folder, above the test assembly's.
    /// </summary>
    protected static readonly string RepoRoot = FindRepoRoot();

    private static string FindRepoRoot()
    {
        string root = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "DRAMEVAN.csproj")))
            root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar))!;
        return root;
    }

    static TestBase()
    {

        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        var backend = Process.Start(new ProcessStartInfo("python3",
            $"-u \"{Path.Combine(RepoRoot, "stubs", "backend", "backend.py")}\" --port {port} --publish-version 9.0.0.0")
        {
            UseShellExecute = false,
            RedirectStandardOutput = true
        })!;
        backend.OutputDataReceived += (s, e) => { lock (_backendLog) _backendLog.AppendLine(e.Data); };
        backend.BeginOutputReadLine();
        AppDomain.CurrentDomain.DomainUnload += (s, e) => backend.Kill();
        WaitForBackendLog("backend stand-in on");

        string baseUrl = $"http://127.0.0.1:{port}/";
        Environment.SetEnvironmentVariable("DRAMEVAN_API_URL", baseUrl);
        Environment.SetEnvironmentVariable("DRAMEVAN_AUTH_URL", baseUrl + "misarex/rest/auth/user/");
        Environment.SetEnvironmentVariable("DRAMEVAN_UPDATE_URL", baseUrl + "update/");
    }

    protected TestBase()
    {
        Environment.CurrentDirectory = Directory.CreateDirectory(
            Path.Combine(Path.GetTempPath(), "DRAMEVAN.Tests", Guid.NewGuid().ToString("N"))).FullName;
        Db = new SqLiteDb();
        Db.InitializeDatabase();
    }

    /// <summary>
    /// Waits up to five seconds for the backend stand-in to log a line that holds the text.
    /// </summary>
    protected static bool WaitForBackendLog(string text)
    {
        for (int i = 0; i < 50; i++)
        {
            lock (_backendLog)
                if (_backendLog.ToString().Contains(text)) return true;
            Thread.Sleep(100);
        }
        return false;
    }
}
