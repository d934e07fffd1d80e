/*
 * Checks the version query and the installer download against the test backend, which publishes
 * version 9.0.0.0.
 */
using Xunit;

namespace DRAMEVAN.Tests;

public class UpdateTests : TestBase
{
    /// <summary>
    /// Records each report on the reporting thread, so the list is complete when the download
    /// returns.
    /// </summary>
    private class Progress : IProgress<UpdateDownloadProgress>
    {
        public readonly List<UpdateDownloadProgress> Reports = new List<UpdateDownloadProgress>();
        public void Report(UpdateDownloadProgress value) => Reports.Add(value);
    }

    [Fact]
    public void VersionCheck_LeavesItsCallerFreeWhileItWaits()
    {
        var check = new SoftwareVersionUtility().CheckVersion();

        // The task is still running right after the call, so the caller is not blocked.
        Assert.False(check.IsCompleted);
        Assert.Equal("9.0.0.0", check.Result.Trim());
    }

    [Fact]
    public async Task NewerPublishedVersion_IsDownloadedWithItsProgress()
    {
        var update = await UpdateService.GetNewerVersionAsync();

        Assert.Equal(new Version(1, 0, 0, 0), UpdateService.GetInstalledVersion());
        Assert.Equal(new Version(9, 0, 0, 0), update.Version);
        var progress = new Progress();
        string path = await UpdateService.DownloadInstallerAsync(update, progress);

        // The file must match installer.sh byte for byte, with several reports that each know the
        // total and end at 100.
        Assert.Equal(File.ReadAllBytes(Path.Combine(RepoRoot, "stubs", "backend", "installer.sh")), File.ReadAllBytes(path));
        Assert.True(progress.Reports.Count > 1);
        Assert.True(progress.Reports.All(r => r.HasTotalBytes));
        Assert.Equal(100, progress.Reports.Last().Percent);
    }
}
