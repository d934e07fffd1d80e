using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace DRAMEVAN
{
    /// <summary>
    /// A published version and where its installer is downloaded from.
    /// </summary>
    public class UpdateInfo
    {
        public Version Version { get; set; }
        public string InstallerUrl { get; set; }
    }

    public class UpdateDownloadProgress
    {
        public UpdateDownloadProgress(long bytesReceived, long? totalBytes)
        {
            BytesReceived = bytesReceived;
            TotalBytes = totalBytes;
        }

        public long BytesReceived { get; }
        public long? TotalBytes { get; }
        public bool HasTotalBytes => TotalBytes > 0;

        /// <summary>
        /// 0 to 100; 0 while the total size is unknown.
        /// </summary>
        public int Percent => HasTotalBytes ? (int)Math.Min(100, BytesReceived * 100 / TotalBytes.Value) : 0;
    }

    /// <summary>
    /// Asks the published location (SoftwareVersionUtility) for a newer version, downloads its
    /// installer and starts it once this process has exited.
    /// </summary>
    public static class UpdateService
    {
        private const string InstallerFileName = "DRAMEVANSetup.exe";

        private static readonly HttpClient _httpClient = new HttpClient
        {
            Timeout = TimeSpan.FromMinutes(10)
        };

        public static Version? GetInstalledVersion() => Assembly.GetExecutingAssembly().GetName().Version;

        /// <summary>
        /// The published update when its version is newer than the installed one; null when it is
        /// not, or when the published location does not answer.
        /// </summary>
        public static async Task<UpdateInfo?> GetNewerVersionAsync()
        {
            try
            {
                var versionUtility = new SoftwareVersionUtility();
                var published = Version.Parse((await versionUtility.CheckVersion()).Trim());
                if (published <= GetInstalledVersion())
                    return null;

                return new UpdateInfo
                {
                    Version = published,
                    InstallerUrl = versionUtility.SvnUrlPKG + InstallerFileName
                };
            }
            catch (Exception ex)
            {
                AppLogger.Error("DRAMEVAN update check failed.", ex);
                return null;
            }
        }

        /// <summary>
        /// Downloads the installer into the temp folder and returns its path.
        /// </summary>
        public static async Task<string> DownloadInstallerAsync(UpdateInfo update, IProgress<UpdateDownloadProgress> progress)
        {
            string installerPath = Path.Combine(Path.GetTempPath(), $"DRAMEVAN-{update.Version}-{InstallerFileName}");

            using var response = await _httpClient.GetAsync(update.InstallerUrl, HttpCompletionOption.ResponseHeadersRead);
            response.EnsureSuccessStatusCode();
            long? totalBytes = response.Content.Headers.ContentLength;

            using (var source = await response.Content.ReadAsStreamAsync())
            using (var target = File.Create(installerPath))
            {
                var buffer = new byte[81920];
                long received = 0;
                int read;
                while ((read = await source.ReadAsync(buffer, 0, buffer.Length)) > 0)
                {
                    await target.WriteAsync(buffer, 0, read);
                    received += read;
                    progress.Report(new UpdateDownloadProgress(received, totalBytes));
                }
            }

            return installerPath;
        }

        /// <summary>
        /// Starts a waiter that runs the installer once this process has exited, so the installer
        /// can replace the running program.
        /// </summary>
        public static void StartInstallerAfterCurrentProcessExits(string installerPath)
        {
            int processId = Process.GetCurrentProcess().Id;
            var startInfo = Environment.OSVersion.Platform == PlatformID.Win32NT
                ? new ProcessStartInfo("powershell.exe",
                    $"-NoProfile -WindowStyle Hidden -Command \"Wait-Process -Id {processId} -ErrorAction SilentlyContinue; Start-Process -FilePath '{installerPath}'\"")
                : new ProcessStartInfo("/bin/sh",
                    $"-c \"while kill -0 {processId} 2>/dev/null; do sleep 1; done; chmod +x '{installerPath}'; exec '{installerPath}'\"");
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            Process.Start(startInfo);
        }
    }
}
