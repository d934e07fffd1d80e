/*
 * Checks how SqLiteDb builds and repairs its schema, and how its production-order, tolerance and
 * daily-log queries match stored rows. Each test starts from the database TestBase created, and
 * the file is read directly where the class offers no query.
 */
using System.Data.SQLite;
using DRAMEVAN.Services.DTOs;
using DRAMEVAN.SQLiteDb;
using Xunit;

namespace DRAMEVAN.Tests;

public class LocalDatabaseTests : TestBase
{
    /// <summary>
    /// Collects the "name" column of every row; queries that return other columns alias them AS
    /// name.
    /// </summary>
    private static List<string> Names(string query)
    {
        using var conn = new SqLiteConnectionFactory().CreateOpenConnection();
        using var reader = new SQLiteCommand(query, conn).ExecuteReader();
        var names = new List<string>();
        while (reader.Read()) names.Add(reader["name"].ToString());
        return names;
    }

    [Fact]
    public void StartingTwice_ReusesTheTablesWithoutAddingTheirKeysAsColumns()
    {
        // This second InitializeDatabase, after the one in TestBase, runs on tables that already
        // exist.
        new SqLiteDb().InitializeDatabase();

        Assert.Subset(new HashSet<string>(Names("SELECT name FROM sqlite_master WHERE type='table'")),
            new HashSet<string> { "MODELLogs", "SKUlogs", "DailyLogs", "Weight_Tolerance", "production_orders" });
        Assert.DoesNotContain(Names("PRAGMA table_info(Weight_Tolerance)"), n => n.StartsWith("PRIMARY"));
        Assert.DoesNotContain(Names("PRAGMA table_info(production_orders)"), n => n.StartsWith("PRIMARY"));
    }

    [Fact]
    public void Starting_KeepsOneArticleRowOfAModelStoredTwice()
    {
        // Dropping the index first lets the duplicate M-1 row in. The next InitializeDatabase must
        // keep one M-1 row and recreate the index.
        using (var conn = new SqLiteConnectionFactory().CreateOpenConnection())
            new SQLiteCommand(@"DROP INDEX idx_skulogs_marketplace_modelno;
                INSERT INTO SKUlogs (FNSKU, ModelNo, MARKET_PLACE) VALUES ('X1', 'M-1', 'AMAZON_USA'), ('X1', 'M-1', 'AMAZON_USA'), ('X2', 'M-2', 'AMAZON_USA');", conn).ExecuteNonQuery();

        new SqLiteDb().InitializeDatabase();

        Assert.Equal(new[] { "M-1", "M-2" }, Names("SELECT ModelNo AS name FROM SKUlogs ORDER BY ModelNo"));
        Assert.Contains("idx_skulogs_marketplace_modelno", Names("SELECT name FROM sqlite_master WHERE type='index'"));
    }

    [Fact]
    public void ProductionOrders_AreUpdatedByTheirKeyAndDeleted()
    {
        var order = new ProductionOrderSyncResponseDto { Marketplace = "AMAZON_UK", ProductionOrderId = "PO-7", Sku = "SKU-7", Boxes = 4 };
        // Inserting the same key twice, with 4 and then 6 boxes, must leave one row holding 6.
        Db.InsertOrUpdateProductionOrders(new List<ProductionOrderSyncResponseDto> { order });
        order.Boxes = 6;
        Db.InsertOrUpdateProductionOrders(new List<ProductionOrderSyncResponseDto> { order });

        // Lookups in another letter case and with a trailing space still find the row.
        Assert.Equal(new[] { "PO-7" }, Db.GetProductionOrders("amazon_uk ", "sku-7").Select(o => o.Id));
        Assert.Equal(6, Db.GetBoxes("AMAZON_UK", "SKU-7", "po-7"));

        // Once the order is deleted, GetBoxes returns 0 for it.
        Db.DeleteProductionOrder("AMAZON_UK", "SKU-7", "PO-7");
        Assert.Empty(Db.GetProductionOrders("AMAZON_UK", "SKU-7"));
        Assert.Equal(0, Db.GetBoxes("AMAZON_UK", "SKU-7", "PO-7"));

        // Stored in another case and padded, as GetBoxes already finds them.
        Db.InsertOrUpdateProductionOrders(new List<ProductionOrderSyncResponseDto> { new ProductionOrderSyncResponseDto { Marketplace = "amazon_uk ", ProductionOrderId = "PO-8", Sku = "sku-8", Boxes = 2 } });
        // Upper-case keys find the padded lower-case row and delete it.
        Assert.Equal(new[] { "PO-8" }, Db.GetProductionOrders("AMAZON_UK", "SKU-8").Select(o => o.Id));
        Db.DeleteProductionOrder("AMAZON_UK", "SKU-8", "PO-8");
        Assert.Equal(0, Db.GetBoxes("AMAZON_UK", "SKU-8", "PO-8"));
    }

    [Fact]
    public void WeightTolerance_IsKeptOncePerArticle()
    {
        Db.InsertOrUpdateWeightTolerance("X1", "AMAZON_USA", new WeightTolerance { ItemWeight = 0.5m, WeightToleranceFactor = 10m });
        // The second call replaces the first tolerance for X1 on AMAZON_USA rather than adding a
        // row.
        Db.InsertOrUpdateWeightTolerance("X1", "AMAZON_USA", new WeightTolerance { ItemWeight = 0.75m, WeightToleranceFactor = 5m });

        var tolerance = Db.GetAverageItemWeight("X1", "AMAZON_USA");
        Assert.Equal(0.75m, tolerance.ItemWeight);
        Assert.Equal(5m, tolerance.WeightToleranceFactor);
        // A marketplace without a row still yields a tolerance object, with ItemWeight 0.
        Assert.Equal(0m, Db.GetAverageItemWeight("X1", "AMAZON_UK").ItemWeight);
    }

    [Fact]
    public void DailyReport_ListsTodaysScansOfTheArticleWithWrongWeights()
    {
        // Of the four logs, only the two from today for X1 on AMAZON_USA should be listed. One is
        // from yesterday and one has another FNSKU.
        Db.InsertDailyLog(new DailyLog { FNSKU = "X1", MARKET_PLACE = "AMAZON_USA", RECORD_DATE = DateTime.Now, LIVE_WEIGHT = 0.5m });
        Db.InsertDailyLog(new DailyLog { FNSKU = "X1", MARKET_PLACE = "AMAZON_USA", RECORD_DATE = DateTime.Now, LIVE_WEIGHT = 0.9m, IS_WEIGHT_WRONG = true });
        Db.InsertDailyLog(new DailyLog { FNSKU = "X1", MARKET_PLACE = "AMAZON_USA", RECORD_DATE = DateTime.Now.AddDays(-1) });
        Db.InsertDailyLog(new DailyLog { FNSKU = "X2", MARKET_PLACE = "AMAZON_USA", RECORD_DATE = DateTime.Now });
        // The article row is stored after the daily logs, yet each listed log carries SKU-1, so
        // the SKU is read from SKUlogs when the report is built.
        Db.InsertSkuLog(new SKULog { FNSKU = "X1", SKU = "SKU-1", ModelNo = "M-1", MARKET_PLACE = "AMAZON_USA" });

        var logs = Db.GetTodayDailyLogs("AMAZON_USA", "X1");

        Assert.Equal(2, logs.Count);
        Assert.All(logs, l => Assert.Equal("SKU-1", l.SKU));
        Assert.Equal(new[] { 0.9m }, logs.Where(l => l.IS_WEIGHT_WRONG).Select(l => l.LIVE_WEIGHT));
    }
}
