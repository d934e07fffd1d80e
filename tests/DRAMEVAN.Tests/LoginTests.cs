/*
 * Checks LoginService against the test backend and its saved credentials. It also checks that
 * ConfigService and ApiClient calls reach the backend, seen through the lines the backend prints.
 */
using DRAMEVAN.Services;
using DRAMEVAN.Services.DTOs;
using Xunit;

namespace DRAMEVAN.Tests;

public class LoginTests : TestBase
{
    [Fact]
    public async Task Login_AcceptsAUserOfTheBackendAndRefusesAWrongPassword()
    {
        var loginService = new LoginService();

        Assert.True(await loginService.AuthenticateUserAsync("packer.one", "pack@123"));
        Assert.False(await loginService.AuthenticateUserAsync("packer.one", "wrong"));
    }

    [Fact]
    public void SavedCredentials_AreReadNextTimeAndRemovedOnLogout()
    {
        // Each step uses a new LoginService, so the credentials must come from storage. A password
        // containing "|" must come back unchanged.
        new LoginService().SaveCredentials("packer.one", "pa|ss");

        Assert.True(new LoginService().TryReadCredentials(out var user, out var password));
        Assert.Equal(("packer.one", "pa|ss"), (user, password));

        new LoginService().LogoutUser();
        Assert.False(new LoginService().TryReadCredentials(out _, out _));
    }

    [Fact]
    public async Task NewSiteId_IsRegisteredWithTheBackendAndKept()
    {
        var configService = new ConfigService(new ApiClient());
        configService.LoadOrCreateDefaultConfig();

        // The new SiteID must reach the backend as newPcName, and a fresh ConfigService must load
        // the saved values back.
        await configService.UpdateConfig(new UserConfig { SiteID = "LINE-TEST-4", BigWeighingScale = true, EnableTolerance = true });

        Assert.True(WaitForBackendLog("\"newPcName\": \"LINE-TEST-4\""));
        var reloaded = new ConfigService(new ApiClient());
        reloaded.LoadOrCreateDefaultConfig();
        Assert.Equal("LINE-TEST-4", reloaded.CurrentConfig.SiteID);
        Assert.True(reloaded.CurrentConfig.EnableTolerance);
    }

    [Fact]
    public async Task ClientActivity_ReachesTheBackend()
    {
        // The call reports success, and the backend logs the pcName it received.
        Assert.True(await new ApiClient().UpdateClientActivityAsync("LINE-TEST-19"));
        Assert.True(WaitForBackendLog("\"pcName\": \"LINE-TEST-19\""));
    }
}
