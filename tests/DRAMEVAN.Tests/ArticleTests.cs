/*
 * Exercises SkuService article lookups and carton checks against the test backend and the per-test
 * database. ScaningService is used only to enter cartons. A scanned carton string has the form
 * "model;qr": the part before the semicolon is checked against the article's model number, and the
 * part after becomes SKULog.QR. GetAllSkuLogs shows which articles are stored for today.
 */
using System.Data.SQLite;
using DRAMEVAN.Services;
using DRAMEVAN.Services.DTOs;
using DRAMEVAN.SQLiteDb;
using Xunit;

namespace DRAMEVAN.Tests;

public class ArticleTests : TestBase
{
    private readonly SkuService _skuService;

    public ArticleTests()
    {
        _skuService = new SkuService(Db);
    }

    /// <summary>
    /// Builds a scanning service for the given article with a freshly loaded default configuration,
    /// so a test can enter cartons without a scale.
    /// </summary>
    private static ScaningService Scanning(SqLiteDb db, SKULog skuLog)
    {
        var configService = new ConfigService(new ApiClient());
        configService.LoadOrCreateDefaultConfig();
        return new ScaningService(skuLog, configService, db, "tester");
    }

    [Fact]
    public async Task FnskuLookup_AsksTheServerOnceAndThenTheLocalCache()
    {
        var first = await _skuService.GetSkuDataAsync("AMAZON_USA", "B-3625;QR-A1", "X001RED01M");
        // Uses the same FNSKU with another carton QR. The response carries the new QR, while the
        // stored list still holds only one row for X001RED01M.
        var second = await _skuService.GetSkuDataAsync("AMAZON_USA", "B-3625;QR-A2", "X001RED01M");

        Assert.Equal(ErrorType.None, first.ErrorType);
        Assert.Equal(("TSHIRT-RED-M", 3, "QR-A1"), (first.SKULog.SKU, first.SKULog.ItemsPerBox, first.SKULog.QR));
        Assert.Equal(ErrorType.None, second.ErrorType);
        Assert.Equal("QR-A2", second.SKULog.QR);
        Assert.Equal(new[] { "X001RED01M" }, _skuService.GetAllSkuLogs().Select(l => l.FNSKU));

        // The cache answers even where the server would refuse the carton's model.
        var cached = await _skuService.GetSkuDataAsync("AMAZON_USA", "B-0000;QR-A3", "X001RED01M");
        Assert.Equal(ErrorType.None, cached.ErrorType);
    }

    [Fact]
    public async Task CachedLookup_InAnotherLetterCase_BringsTheArticleBackToToday()
    {
        // Stores the article directly, then backdates LastAccessedAt with raw SQL. The empty list
        // that follows shows GetAllSkuLogs lists only rows accessed today.
        Db.InsertSkuLog(new SKULog { FNSKU = "X003FBU03S", ModelNo = "F-1200", MARKET_PLACE = "AMAZON_USA" });
        using (var conn = new SqLiteConnectionFactory().CreateOpenConnection())
        using (var cmd = new SQLiteCommand("UPDATE SKUlogs SET LastAccessedAt = @yesterday", conn))
        {
            cmd.Parameters.AddWithValue("@yesterday", DateTime.Now.AddDays(-1));
            cmd.ExecuteNonQuery();
        }
        Assert.Empty(_skuService.GetAllSkuLogs());

        // The lowercase model "f-1200" with no FNSKU still finds the stored row, and afterwards
        // the row is listed as today's again.
        var response = await _skuService.GetSkuDataAsync("AMAZON_USA", "f-1200;QR-G1", null, true);

        Assert.Equal(ErrorType.None, response.ErrorType);
        Assert.Equal(new[] { "X003FBU03S" }, _skuService.GetAllSkuLogs().Select(l => l.FNSKU));
    }

    [Fact]
    public async Task FnskuLookup_RefusesAnUnknownArticleAndACartonOfAnotherModel()
    {
        var unknown = await _skuService.GetSkuDataAsync("AMAZON_UK", "B-3625;QR-B1", "X001RED01M");
        // X001RED01M is unknown for AMAZON_UK. X002BLU02L is found, but its model differs from the
        // carton's B-3625. Neither failure stores an article row.
        var mismatch = await _skuService.GetSkuDataAsync("AMAZON_UK", "B-3625;QR-B1", "X002BLU02L");

        Assert.Equal((ErrorType.ArticleNotFound, "Article is not available for this marketplace"), (unknown.ErrorType, unknown.ErrorMessage));
        Assert.Equal((ErrorType.MasterCartonMismatch, "Invalid Master Carton"), (mismatch.ErrorType, mismatch.ErrorMessage));
        Assert.Empty(_skuService.GetAllSkuLogs());
    }

    [Fact]
    public void MasterCartonScan_RefusesAnotherModelAndAScannedQr()
    {
        // Enters carton QR-C1 for B-3625, so ValidateCarton later sees it as already scanned.
        Scanning(Db, new SKULog { ModelNo = "B-3625", MARKET_PLACE = "AMAZON_USA" }).CreateCartonEntry("QR-C1", "PO-1", 2m);

        // A string without a semicolon and one naming another model both count as mismatches.
        Assert.Equal(ErrorType.MasterCartonMismatch, _skuService.ValidateCarton("QR-C2", "B-3625").ErrorType);
        Assert.Equal(ErrorType.MasterCartonMismatch, _skuService.ValidateCarton("B-4710;QR-C2", "B-3625").ErrorType);
        // "b-3625" matches "B-3625" here, and the valid case below shows spaces around both parts
        // are trimmed.
        Assert.Equal(ErrorType.MasterCartonDuplicate, _skuService.ValidateCarton("b-3625;QR-C1", "B-3625").ErrorType);
        var valid = _skuService.ValidateCarton(" B-3625 ; QR-C2 ", "B-3625");
        Assert.Equal((ErrorType.None, "QR-C2"), (valid.ErrorType, valid.Qr));
    }

    [Fact]
    public async Task FetchAndSync_BringsProductsAndProductionOrdersOfTodaysArticles()
    {
        await _skuService.GetSkuDataAsync("AMAZON_USA", "B-3625;QR-D1", "X001RED01M");
        var apiClient = new ApiClient();

        // The article stored by the lookup above supplies the pairs for the product sync and the
        // SKUs for the production-order sync. After the sync, the stored article carries the
        // product's title.
        Db.InsertOrUpdateProducts(await apiClient.SyncProductsAsync(Db.GetMarketplaceModelNumberPairs()));
        Db.InsertOrUpdateProductionOrders(await apiClient.SyncProductionOrdersAsync(Db.GetTodaySkus()));

        Assert.Equal(new[] { "PO-1001", "PO-1002" }, Db.GetProductionOrders("AMAZON_USA", "TSHIRT-RED-M").Select(o => o.Id).OrderBy(id => id));
        Assert.Equal(40, Db.GetBoxes("AMAZON_USA", "TSHIRT-RED-M", "PO-1002"));
        Assert.Equal("Cotton T-Shirt Red M", _skuService.GetAllSkuLogs().Single().Title);
    }

    [Fact]
    public async Task FbuArticle_IsFoundByModelNumberAndItsCartonsAreEntered()
    {
        // With no FNSKU and the fourth argument true, the article is found from the carton's model
        // F-1200 alone.
        var response = await _skuService.GetSkuDataAsync("AMAZON_USA", "F-1200;QR-E1", null, true);

        Assert.Equal(ErrorType.None, response.ErrorType);
        Assert.Equal("X003FBU03S", response.SKULog.FNSKU);
        var scanning = Scanning(Db, response.SKULog);
        scanning.CreateCartonEntry(response.SKULog.QR, "PO-3001", 1.75m);

        // One carton raises the service's BoxCount and the database count for the model. It also
        // leaves one unsynced carton log carrying the entered weight.
        Assert.Equal(1, scanning.BoxCount);
        Assert.Equal(1, Db.GetBoxCount("AMAZON_USA", "F-1200"));
        Assert.Equal(1.75m, (await Db.GetUnsyncedCartonLogsAsync(10)).Single().LIVE_WEIGHT);
    }
}
