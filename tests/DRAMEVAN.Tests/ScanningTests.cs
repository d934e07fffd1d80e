/*
 * Drives ScaningService for one article with two items per box, feeding scale frames through the
 * parser and the stability detector, and records every status it sends. In tolerance mode, an
 * item's weight is the rise of the stable reading after the scan. The tests cover plain entries,
 * tolerance checks, reset, both scale formats and stability.
 */
using DRAMEVAN.Services;
using DRAMEVAN.Services.DTOs;
using DRAMEVAN.Services.WeightServices;
using DRAMEVAN.SQLiteDb;
using Xunit;

namespace DRAMEVAN.Tests;

public class ScanningTests : TestBase
{
    /// <summary>
    /// Two items per box, so every second item entry fills a carton.
    /// </summary>
    private readonly SKULog _skuLog = new SKULog { FNSKU = "X001RED01M", SKU = "TSHIRT-RED-M", ModelNo = "B-3625", MARKET_PLACE = "AMAZON_USA", ItemsPerBox = 2 };
    private readonly ConfigService _configService = new ConfigService(new ApiClient());
    private readonly ScaningService _scanning;
    private readonly WeightParserService _parser;
    /// <summary>
    /// Filled by OnScanStatusChanged; tests check its last entry.
    /// </summary>
    private readonly List<string> _statuses = new List<string>();

    public ScanningTests()
    {
        _configService.LoadOrCreateDefaultConfig();
        _scanning = new ScaningService(_skuLog, _configService, Db, "tester");
        _scanning.OnScanStatusChanged += _statuses.Add;

        // Wired as MainForm wires them: the scale's readings, their stable weight, the scan.
        _parser = new WeightParserService(_configService);
        var stability = new WeightStabilityService();
        _parser.WeightParsed += stability.HandleParsedWeight;
        stability.StableWeightDetected += _scanning.HandleStableWeight;
    }

    /// <summary>
    /// Big-scale readings (the default setting) ten times a second, for longer than the 1.5 s
    /// that a weight must hold to be stable.
    /// </summary>
    private void PlaceOnScale(decimal kg)
    {
        // Digits are sent reversed: 3.52 kg formats as "003.520" and is sent as "=025.300". In the
        // same way, "=268.900" reads as 9.862.
        string frame = "=" + new string(kg.ToString("000.000").Reverse().ToArray());
        for (int i = 0; i < 18; i++)
        {
            _parser.ParseWeight(frame);
            Thread.Sleep(100);
        }
    }

    private void EnableTolerance(decimal itemWeight, decimal percent)
    {
        _configService.CurrentConfig.EnableTolerance = true;
        Assert.True(_scanning.InsertOrUpdateWeightTolerance(itemWeight, percent));
    }

    [Fact]
    public void ItemScan_IsLoggedAndCountedAndEveryItemsPerBoxFillsACarton()
    {
        var filled = new List<DailyLog>();
        _scanning.OnCartonFilled += filled.Add;

        for (int i = 0; i < 4; i++) Assert.True(_scanning.CreateSimpleEntryWithoutWeightValidation(2.5m));

        Assert.Equal(4, _scanning.ItemCount);
        // Four entries at two items per box raise OnCartonFilled twice.
        Assert.Equal(2, filled.Count);
        Assert.Equal(4, Db.GetItemCount("X001RED01M", "AMAZON_USA"));
    }

    [Fact]
    public void WrongFnsku_IsLoggedAsWrongAndNotCounted()
    {
        // The third argument true, with "X999WRONG9" as the scanned FNSKU, stores the log as
        // IS_FNSKU_WRONG and does not count it.
        _scanning.CreateAndInsertDailyLog("X001RED01M", 2.5m, true, false, "X999WRONG9");

        Assert.Equal(0, Db.GetItemCount("X001RED01M", "AMAZON_USA"));
        Assert.True(Db.GetTodayDailyLogs("AMAZON_USA", "X001RED01M").Single().IS_FNSKU_WRONG);
    }

    [Fact]
    public async Task Carton_IsCountedAndAWrongShippingMarkIsStoredOnTheItemLog()
    {
        var itemLog = _scanning.CreateAndInsertDailyLog("X001RED01M", 2.5m, false, false);

        // The mark is stored on the item log by its ID and must come back as WRONG_CARTON on the
        // unsynced article log.
        Assert.True(Db.UpdateWrongShippingMark("B-3625;WRONG", itemLog.ID));
        _scanning.CreateCartonEntry("QR-12", "PO-1001", 7.5m);

        Assert.Equal(1, _scanning.BoxCount);
        Assert.Equal(1, Db.GetBoxCount("AMAZON_USA", "B-3625"));
        Assert.Equal(1, Db.GetUnsyncedCartonCount("AMAZON_USA", "PO-1001", "TSHIRT-RED-M"));
        Assert.Equal("B-3625;WRONG", (await Db.GetUnsyncedArticleLogsAsync(10)).Single().WRONG_CARTON);
    }

    [Fact]
    public void ChoosingAnArticle_LoadsTodaysCountsAndItsStoredTolerance()
    {
        Db.InsertOrUpdateWeightTolerance("X001RED01M", "AMAZON_USA", new WeightTolerance { ItemWeight = 0.5m, WeightToleranceFactor = 10m });
        _scanning.CreateSimpleEntryWithoutWeightValidation(2.5m);
        _scanning.CreateCartonEntry("QR-8", "PO-1001", 7.5m);
        _configService.CurrentConfig.EnableTolerance = true;

        // A fresh service must load today's item and carton from the database in FetchCounts.
        var fresh = new ScaningService(_skuLog, _configService, Db, "tester");
        decimal[] range = null;
        // Subscribed before FetchCounts raises the range. An item weight of 0.5 with 10 percent
        // gives 0.45 to 0.55.
        fresh.OnAcceptedWeightRangeChanged += (min, max, _) => range = new[] { min, max };
        fresh.FetchCounts();

        Assert.Equal((1, 1), (fresh.ItemCount, fresh.BoxCount));
        Assert.Equal(new[] { 0.45m, 0.55m }, range);
    }

    [Fact]
    public void ToleranceMode_AcceptsAnItemWithinTheRange()
    {
        EnableTolerance(0.5m, 10m);
        DailyLog accepted = null;
        _scanning.OnItemWeightAccepted += log => accepted = log;
        PlaceOnScale(3.0m);

        Assert.True(_scanning.BeginScannedArticleWithWeightValidation());
        // 3.52 minus the stable 3.0 is 0.52, which lies within 0.45 to 0.55, so the item is
        // accepted and counted.
        PlaceOnScale(3.52m);

        Assert.Equal(0.52m, accepted.LIVE_WEIGHT);
        Assert.Equal(1, Db.GetItemCount("X001RED01M", "AMAZON_USA"));
        Assert.Equal("Scan next item.", _statuses.Last());
    }

    [Fact]
    public void ToleranceMode_RejectsAnItemOutsideTheRangeUntilItIsRemoved()
    {
        EnableTolerance(0.5m, 10m);
        DailyLog rejected = null;
        _scanning.OnItemWeightRejected += log => rejected = log;
        PlaceOnScale(3.0m);

        Assert.True(_scanning.BeginScannedArticleWithWeightValidation());
        // A rise of 0.9 kg is outside the range, so the item is rejected and blocks the next scan.
        PlaceOnScale(3.9m);

        Assert.True(rejected.IS_WEIGHT_WRONG);
        Assert.False(_scanning.BeginScannedArticleWithWeightValidation());
        Assert.Equal("Previous item is still pending.", _statuses.Last());
        // Dropping to 3.6 kg reports the wrong item removed, and 3.1 kg allows scanning again; no
        // item is counted.
        PlaceOnScale(3.6m);
        Assert.Equal("Wrong item removed", _statuses.Last());
        PlaceOnScale(3.1m);
        Assert.Equal("Scan next item.", _statuses.Last());
        Assert.Equal(0, _scanning.ItemCount);
        Assert.True(_scanning.BeginScannedArticleWithWeightValidation());
    }

    [Fact]
    public void Reset_ForgetsCountsAndThePendingItem()
    {
        EnableTolerance(0.5m, 10m);
        PlaceOnScale(3.0m);
        _scanning.CreateSimpleEntryWithoutWeightValidation(3.0m);
        Assert.True(_scanning.BeginScannedArticleWithWeightValidation());

        _skuLog.ResetFields();
        _scanning.ResetFields();

        Assert.Equal((0, 0, ""), (_scanning.ItemCount, _scanning.BoxCount, _skuLog.FNSKU));
        // The reset also drops the stable 3.0 kg reading, so the scan is refused for lack of one
        // rather than for the pending item.
        Assert.False(_scanning.BeginScannedArticleWithWeightValidation());
        Assert.Equal("Wait for stable scale weight before scanning.", _statuses.Last());
    }

    [Fact]
    public void Scale_IsReadInTheFormatOfTheChosenScale()
    {
        var results = new List<WeightParsingResult>();
        _parser.WeightParsed += results.Add;

        // Each ParseWeight call raises exactly one result, five in all.
        _parser.ParseWeight("=268.900=268.900");
        // A read that ends in the middle of the next frame.
        _parser.ParseWeight("=268.900=26");
        // Small-scale text fails while the big scale is set, and parses once BigWeighingScale is
        // false. An empty read then fails with the small-scale message.
        _parser.ParseWeight(" kg\r\n9.862 kg\r\n");
        _configService.CurrentConfig.BigWeighingScale = false;
        _parser.ParseWeight(" kg\r\n9.862 kg\r\n");
        _parser.ParseWeight("");

        Assert.Equal(new[] { true, true, false, true, false }, results.Select(r => r.Success));
        Assert.Equal(new[] { 9.862, 9.862, 0, 9.862, 0 }, results.Select(r => r.Weight));
        Assert.Equal("No data parsed. Possibly Small scale connected.", results[2].FailureMessage);
        Assert.Equal("Machine connected (Small Scale)", results[3].SuccessMessage);
        Assert.Equal("No data received. Connected device might be a BIG weighing scale.", results[4].FailureMessage);
    }

    [Fact]
    public void StableWeight_IsReportedOnceTheReadingsSettle()
    {
        var stability = new WeightStabilityService();
        var stable = new List<decimal>();
        stability.StableWeightDetected += stable.Add;

        foreach (var kg in new[] { 2.0m, 2.1m, 2.0m, 2.0m, 1.95m, 2.0m, 2.0m }) stability.AddWeight(kg);
        Assert.Empty(stable);
        // Three more readings of 2.0 after the varying ones report 2.0 once; a switch to 2.5 is
        // not yet stable.
        foreach (var kg in new[] { 2.0m, 2.0m, 2.0m }) stability.AddWeight(kg);
        Assert.Equal(new[] { 2.0m }, stable);
        foreach (var kg in new[] { 2.5m, 2.5m, 2.5m, 2.5m, 2.5m }) stability.AddWeight(kg);
        Assert.False(stability.IsStable);
    }
}
