/*
 * Enters one item and three cartons for a new production order, then runs CartonSyncService in the
 * background. The test follows the packed and remaining counts it reports until every carton is
 * synced to the test backend.
 */
using DRAMEVAN.Services;
using DRAMEVAN.SQLiteDb;
using Xunit;

namespace DRAMEVAN.Tests;

public class CartonSyncTests : TestBase
{
    [Fact]
    public async Task RemainingCartons_CountDownAndTheLimitIsReachedOnce()
    {
        // A GUID keeps the order and its QR codes unique in the backend log, which all tests
        // share.
        string po = "PO-" + Guid.NewGuid().ToString("N");
        var configService = new ConfigService(new ApiClient());
        configService.LoadOrCreateDefaultConfig();
        var scanning = new ScaningService(new SKULog { SKU = "TSHIRT-RED-M", ModelNo = "B-3625", MARKET_PLACE = "AMAZON_USA", FNSKU = "X001RED01M", ItemsPerBox = 1 },
            configService, Db, "tester");
        scanning.CreateSimpleEntryWithoutWeightValidation(2.5m);
        scanning.CreateCartonEntry(po + "-1", po, 2.5m);
        scanning.CreateCartonEntry(po + "-2", po, 2.5m);

        var sync = new CartonSyncService(Db, new ApiClient())
        {
            MarketPlace = "AMAZON_USA", PoId = po, Sku = "TSHIRT-RED-M", TotalOrderedBoxes = 3, SendNotification = true
        };
        var updates = new List<(int Packed, int Remaining)>();
        int limits = 0;
        sync.OnTotalPackedCartonsUpdated += (packed, remaining) => { lock (updates) updates.Add((packed, remaining)); };
        // As MainForm does, the notification is switched off when the limit is handled.
        sync.OnCartonsLimitReached += () => { sync.SendNotification = false; limits++; };

        sync.Start();
        // Three boxes are ordered, so two entered cartons should report (2, 1) and the third (3,
        // 0).
        await WaitUntil(() => updates.Contains((2, 1)));
        scanning.CreateCartonEntry(po + "-3", po, 2.5m);
        await WaitUntil(() => updates.Contains((3, 0)));
        // Waits for one more update after reaching zero, so a repeated limit event would be
        // counted before limits is checked.
        int count = updates.Count;
        await WaitUntil(() => updates.Count > count);
        sync.Stop();

        Assert.Equal(1, limits);
        Assert.Equal(0, Db.GetUnsyncedCartonCount("AMAZON_USA", po, "TSHIRT-RED-M"));
        Assert.Empty(await Db.GetUnsyncedArticleLogsAsync(10));
        Assert.True(WaitForBackendLog(po + "-3"));
    }

    private static async Task WaitUntil(Func<bool> condition)
    {
        // Polls every 100 ms for up to 15 s, then asserts, so a timeout fails the test.
        for (int i = 0; i < 150 && !condition(); i++) await Task.Delay(100);
        Assert.True(condition());
    }
}
