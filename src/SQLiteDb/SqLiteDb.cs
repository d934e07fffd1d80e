/*
 * Wraps a local SQLite database holding scan logs (MODELLogs, DailyLogs), product rows (SKUlogs),
 * weight tolerances and production orders, and offers the reads, inserts, upserts and sync-status
 * updates on them. CheckAndCreateTables, reached through InitializeDatabase, has to run first: it
 * creates or widens the tables and builds the unique SKUlogs index that the product upsert's ON
 * CONFLICT clause depends on. Each public method opens its own connection from the factory and
 * disposes it before returning. Methods that change data or schema are serialised through one
 * process-wide semaphore, while reads take no lock. Most methods log errors and return an empty,
 * zero, false or null result; the product upsert and the unsynced-log reads and marks log and then
 * rethrow.
 */
using DRAMEVAN.Services.DTOs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DRAMEVAN.SQLiteDb
{
    /// <summary>
    /// Keeps no per-instance state besides the connection factory. The write lock is static, so
    /// every instance in the process shares it.
    /// </summary>
    public class SqLiteDb
    {
        /// <summary>
        /// Supplies a new open connection for each call; apart from UpdateLastAccessedAt, which
        /// borrows its caller's connection, each method disposes the connection it opened before
        /// returning.
        /// </summary>
        private readonly SqLiteConnectionFactory _connectionFactory;

        public SqLiteDb()
        {
            _connectionFactory = new SqLiteConnectionFactory();
        }

        /// <summary>
        /// Entry point for schema setup; it only forwards to CheckAndCreateTables.
        /// </summary>
        public void InitializeDatabase()
        {
            CheckAndCreateTables();
        }

        /// <summary>
        /// Brings the schema up to date and is meant to run on each start. Each step can be
        /// repeated: CreateOrUpdateTable only creates missing tables and adds missing columns, the
        /// duplicate delete finds nothing once the index exists, and the index is created with IF
        /// NOT EXISTS.
        /// </summary>
        public void CheckAndCreateTables()
        {
            CreateOrUpdateTable("MODELLogs", ModelLogTable.GetColumns());
            CreateOrUpdateTable("SKUlogs", SKULogTable.GetColumns());
            CreateOrUpdateTable("DailyLogs", DailyLogTable.GetColumns());
            CreateOrUpdateTable("Weight_Tolerance", WeightToleranceTable.GetColumns());
            // Must come after the SKUlogs step, because the DELETE and CREATE INDEX need that
            // table. The unique index on (MARKET_PLACE, ModelNo) is the conflict target that
            // InsertOrUpdateProducts names.
            EnsureSkuLogsIndexesExist();
            // Runs before the production_orders CreateOrUpdateTable call. An old table without
            // ORDER_DATE is dropped here and then recreated whole from the current schema. In the
            // reverse order CreateOrUpdateTable would only add ORDER_DATE as a new column, and the
            // drop would never take place.
            EnsureProductionOrdersSchema();
            CreateOrUpdateTable("production_orders", ProductionOrdersTable.GetColumns());
        }

        /// <summary>
        /// One permit, so at most one write runs at a time across all instances. SemaphoreSlim
        /// tracks no owner, so an action that already holds it must not call another lock-taking
        /// method, or it waits forever.
        /// </summary>
        private static readonly SemaphoreSlim _writeLock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Blocking variant for void writes. Release sits in finally, so an exception from the
        /// action does not leave the permit taken.
        /// </summary>
        private static void ExecuteWithWriteLock(Action action)
        {
            _writeLock.Wait();
            try
            {
                action();
            }
            finally
            {
                _writeLock.Release();
            }
        }

        /// <summary>
        /// Same as the void variant but passes the action's result through; writers that report
        /// success, a row id or a count use it.
        /// </summary>
        private static T ExecuteWithWriteLock<T>(Func<T> action)
        {
            _writeLock.Wait();
            try
            {
                return action();
            }
            finally
            {
                _writeLock.Release();
            }
        }

        /// <summary>
        /// Awaits the permit instead of blocking a thread. It uses the same semaphore as the
        /// blocking variants, so async batch updates and synchronous writes exclude one another.
        /// The permit stays held across every await inside the action.
        /// </summary>
        private static async Task ExecuteWithWriteLockAsync(Func<Task> action)
        {
            await _writeLock.WaitAsync();
            try
            {
                await action();
            }
            finally
            {
                _writeLock.Release();
            }
        }

        /// <summary>
        /// Drops production_orders when it exists but has no ORDER_DATE column, and leaves
        /// recreating it to CreateOrUpdateTable. All rows in the old table are lost. Nothing
        /// happens when the table is missing or already has the column.
        /// </summary>
        public void EnsureProductionOrdersSchema()
        {
            ExecuteWithWriteLock(() =>
            {
                try
                {
                    using (var conn = _connectionFactory.CreateOpenConnection())
                    {
                        string checkTableQuery = $@"SELECT name FROM sqlite_master WHERE type='table' AND name='production_orders'";

                        bool tableExists = false;
                        using (var cmd = new SQLiteCommand(checkTableQuery, conn))
                        using (var reader = cmd.ExecuteReader())
                        {
                            // The query yields one row per matching table name, so any row at all
                            // means the table exists.
                            tableExists = reader.HasRows;
                        }

                        if (!tableExists)
                            return;

                        var existingColumns = new List<string>();

                        string pragmaCols = $@"PRAGMA table_info(""production_orders"")";

                        using (var cmd = new SQLiteCommand(pragmaCols, conn))
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                existingColumns.Add(reader["name"].ToString());
                            }
                        }

                        bool hasNewColumn = existingColumns.Contains("ORDER_DATE");

                        if (!hasNewColumn)
                        {
                            // Drop whole table if new schema not present
                            string dropTableQuery = $"DROP TABLE production_orders";

                            using (var cmd = new SQLiteCommand(dropTableQuery, conn))
                            {
                                cmd.ExecuteNonQuery();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures are only logged. CheckAndCreateTables then goes on with its next
                    // step.
                    AppLogger.Error("Error ensuring production_orders schema", ex);
                }
            });
        }

        /// <summary>
        /// Prepares SKUlogs for a unique index. The duplicates have to go first, because CREATE
        /// UNIQUE INDEX fails while any two rows share the key.
        /// </summary>
        public void EnsureSkuLogsIndexesExist()
        {
            ExecuteWithWriteLock(() =>
            {
                try
                {
                    using (var conn = _connectionFactory.CreateOpenConnection())
                    {
                        // Of a duplicated (MARKET_PLACE, ModelNo) pair only the newest row is kept.
                        // Example: three rows for the same pair leave the last one inserted.
                        string deleteDuplicatesQuery = @"
                        DELETE FROM SKUlogs
                        WHERE (MARKET_PLACE, ModelNo) IN (
                            SELECT MARKET_PLACE, ModelNo
                            FROM SKUlogs
                            GROUP BY MARKET_PLACE, ModelNo
                            HAVING COUNT(*) > 1
                        )
                        AND rowid NOT IN (SELECT MAX(rowid) FROM SKUlogs GROUP BY MARKET_PLACE, ModelNo);";

                        using (var cmd = new SQLiteCommand(deleteDuplicatesQuery, conn))
                        {
                            cmd.ExecuteNonQuery();
                        }

                        // Once the index exists, a plain INSERT of a (MARKET_PLACE, ModelNo) pair
                        // that is already stored fails. InsertSkuLog's catch turns that failure
                        // into a return value of 0.
                        string createIndexQuery = @"
                        CREATE UNIQUE INDEX IF NOT EXISTS
                        idx_skulogs_marketplace_modelno
                        ON SKUlogs(MARKET_PLACE, ModelNo);";

                        using (var cmd = new SQLiteCommand(createIndexQuery, conn))
                            cmd.ExecuteNonQuery();
                    }
                }
                catch (Exception ex)
                {
                    AppLogger.Error("Error ensuring SKUlogs schema", ex);
                }
            });
        }

        /// <summary>
        /// Upserts a batch of production orders inside one transaction. A null or empty list
        /// returns before the lock is taken or any connection is opened.
        /// </summary>
        public void InsertOrUpdateProductionOrders(List<ProductionOrderSyncResponseDto> productionOrders)
        {
            if (productionOrders == null || productionOrders.Count == 0) return;

            ExecuteWithWriteLock(() =>
            {
                try
                {
                    // ON CONFLICT needs a unique index or key on exactly (MARKET_PLACE,
                    // PRODUCTION_ORDER, SKU), which the production_orders schema has to supply. On
                    // a clash only BOXES changes, and only when the new value differs, so
                    // ORDER_DATE keeps the value from the first insert.
                    using (var conn = _connectionFactory.CreateOpenConnection())
                    using (var transaction = conn.BeginTransaction())
                    using (var cmd = new SQLiteCommand(@"INSERT INTO production_orders
                                                        (MARKET_PLACE, PRODUCTION_ORDER, SKU, BOXES, ORDER_DATE)
                                                        VALUES
                                                        (@marketPlace, @productionOrder, @sku, @boxes, @orderDate)
                                                        ON CONFLICT(MARKET_PLACE, PRODUCTION_ORDER, SKU)
                                                        DO UPDATE SET
                                                            BOXES = excluded.BOXES
                                                        WHERE BOXES != excluded.BOXES;",
                                                        conn,
                                                        transaction))
                    {
                        // The command and its parameters are built once and reused for every row;
                        // only the values change inside the loop.
                        var pMarketplace = cmd.Parameters.Add("@marketPlace", DbType.String);
                        var pProductionOrder = cmd.Parameters.Add("@productionOrder", DbType.String);
                        var pSku = cmd.Parameters.Add("@sku", DbType.String);
                        var pBoxes = cmd.Parameters.Add("@boxes", DbType.Int32);
                        var pOrderDate = cmd.Parameters.Add("@orderDate", DbType.String);

                        foreach (var productionOrder in productionOrders)
                        {
                            // Nulls become empty strings, and these still take part in the
                            // conflict key. Example: Marketplace "UK", order "PO1" and a null SKU
                            // are stored under the key ("UK", "PO1", ""), and a later order with
                            // the same values updates that row.
                            pMarketplace.Value = productionOrder.Marketplace ?? string.Empty;
                            pProductionOrder.Value = productionOrder.ProductionOrderId ?? string.Empty;
                            pSku.Value = productionOrder.Sku ?? string.Empty;
                            pBoxes.Value = productionOrder.Boxes;

                            // ISO 8601 format is best for SQLite and storing an exact local/UTC time point
                            pOrderDate.Value = productionOrder.OrderDate.ToString("o");

                            cmd.ExecuteNonQuery();
                        }

                        // Reached only when every row succeeded. An exception skips the commit,
                        // the transaction is rolled back when it is disposed, and the error is
                        // logged, not thrown.
                        transaction.Commit();
                    }
                }
                catch (Exception ex)
                {
                    AppLogger.Error("InsertProductionOrders Error", ex);
                }
            });
        }

        /// <summary>
        /// Returns the latest stored ORDER_DATE. It returns null when the table is empty, the value
        /// does not parse, or the query fails.
        /// </summary>
        public DateTime? GetMaxProductionOrderDate()
        {
            try
            {
                using var conn = _connectionFactory.CreateOpenConnection();
                // MAX compares the stored round-trip strings as text. That follows time order
                // because year through fraction sit in fixed positions, provided all rows share
                // the same layout.
                string query = "SELECT MAX(ORDER_DATE) FROM production_orders";
                using var cmd = new SQLiteCommand(query, conn);
                var result = cmd.ExecuteScalar();
                if (result == null || result == DBNull.Value) return null;
                // DateTime.TryParse follows the current culture. A round-trip string carrying Z or
                // an offset is converted to local time.
                if (DateTime.TryParse(result.ToString(), out var parsed)) return parsed;
                return null;
            }
            catch (Exception ex)
            {
                AppLogger.Error("GetMaxProductionOrderDate Error: ", ex);
                return null;
            }
        }

        /// <summary>
        /// Returns the distinct production order ids for one marketplace and SKU. An empty list
        /// means blank input, no match, or a logged error.
        /// </summary>
        public List<ProductionOrderDto> GetProductionOrders(string marketPlace, string sku)
        {
            var productionOrders = new List<ProductionOrderDto>();

            // Checked before any connection is opened, so blank input costs no query.
            if (string.IsNullOrWhiteSpace(marketPlace) || string.IsNullOrWhiteSpace(sku))
            {
                return productionOrders;
            }

            try
            {
                using (var conn = _connectionFactory.CreateOpenConnection())
                {
                    // Both sides are trimmed and upper-cased, as in GetBoxes, so rows saved in
                    // lower case or with spaces are found too.
                    var normalizedMarketPlace = marketPlace.Trim().ToUpperInvariant();
                    var normalizedSku = sku.Trim().ToUpperInvariant();

                    // DISTINCT matters because normalising merges rows. Example: rows ("UK",
                    // "PO1", "A1") and ("uk ", "PO1", "A1") both match marketPlace "UK" and sku
                    // "a1", and "PO1" is returned once.
                    var query = @"SELECT DISTINCT PRODUCTION_ORDER
                                    FROM production_orders
                                    WHERE TRIM(UPPER(MARKET_PLACE)) = @marketPlace
                                      AND TRIM(UPPER(SKU)) = @sku";

                    using (var cmd = new SQLiteCommand(query, conn))
                    {
                        cmd.Parameters.AddWithValue("@marketPlace", normalizedMarketPlace);
                        cmd.Parameters.AddWithValue("@sku", normalizedSku);

                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                productionOrders.Add(new ProductionOrderDto
                                {
                                    Id = reader["PRODUCTION_ORDER"]?.ToString()
                                });
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AppLogger.Error(
                    $"GetProductionOrders Error | Marketplace: {marketPlace} | SKU: {sku}",
                    ex);
            }

            return productionOrders;
        }

        /// <summary>
        /// Returns BOXES for one order line. It returns 0 when any argument is blank, no row
        /// matches, the value is NULL, or the query throws, and callers cannot tell these cases
        /// apart.
        /// </summary>
        public int GetBoxes(string marketPlace, string sku, string productionOrderId)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(marketPlace)
                    || string.IsNullOrWhiteSpace(sku)
                    || string.IsNullOrWhiteSpace(productionOrderId))
                {
                    return 0;
                }

                using (var conn = _connectionFactory.CreateOpenConnection())
                {
                    var normalizedMarketPlace = marketPlace.Trim().ToUpperInvariant();
                    var normalizedSku = sku.Trim().ToUpperInvariant();
                    var normalizedProductionOrderId =
                            productionOrderId.Trim().ToUpperInvariant();

                    var query = @"
                                SELECT BOXES
                                FROM production_orders
                                WHERE TRIM(UPPER(MARKET_PLACE)) = @marketPlace
                                  AND TRIM(UPPER(SKU)) = @sku
                                  AND TRIM(UPPER(PRODUCTION_ORDER)) = @productionOrder";

                    using (var cmd = new SQLiteCommand(query, conn))
                    {
                        cmd.Parameters.AddWithValue("@marketPlace", normalizedMarketPlace);
                        cmd.Parameters.AddWithValue("@sku", normalizedSku);
                        cmd.Parameters.AddWithValue(
                            "@productionOrder",
                            normalizedProductionOrderId);

                        // ExecuteScalar reads the first column of the first row. If normalising
                        // makes several rows match, only one of them is reported, and no order is
                        // specified.
                        var result = cmd.ExecuteScalar();
                        
                        if (result == null || result == DBNull.Value)
                        {
                            return 0;
                        }

                        // SQLite returns integers as Int64. A value beyond Int32 range makes
                        // Convert throw, and the catch below then yields 0.
                        return Convert.ToInt32(result);
                    }
                }
            }
            catch (Exception ex)
            {
                AppLogger.Error(
                    $"GetBoxes Error | Marketplace: {marketPlace} | SKU: {sku} | ProductionOrder: {productionOrderId}",
                    ex);
            }

            return 0;
        }

        /// <summary>
        /// Removes every row whose trimmed, upper-cased key equals the trimmed, upper-cased
        /// arguments, so one call can delete rows that differ only by case or spacing. A null
        /// argument throws from Trim inside the try, so the error is logged and nothing is deleted.
        /// </summary>
        public void DeleteProductionOrder(string marketPlace, string sku, string productionOrderId)
        {
            ExecuteWithWriteLock(() =>
            {
                try
                {
                    using (var conn = _connectionFactory.CreateOpenConnection())
                    {
                        // This DELETE trims and upper-cases both sides, as GetBoxes does.
                        var deleteQuery = @"DELETE FROM production_orders 
                                     WHERE TRIM(UPPER(MARKET_PLACE)) = @marketPlace 
                                            AND TRIM(UPPER(SKU)) = @sku 
                                            AND TRIM(UPPER(PRODUCTION_ORDER)) = @production_order";

                        using (var cmd = new SQLiteCommand(deleteQuery, conn))
                        {
                            cmd.Parameters.AddWithValue("@marketPlace", marketPlace.Trim().ToUpperInvariant());
                            cmd.Parameters.AddWithValue("@sku", sku.Trim().ToUpperInvariant());
                            cmd.Parameters.AddWithValue("@production_order", productionOrderId.Trim().ToUpperInvariant());
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
                catch (Exception ex)
                {
                    AppLogger.Error("DeleteProductionOrders Error", ex);
                }
            });
        }

        /// <summary>
        /// Writes one tolerance row and returns true when the statement ran, false when it threw.
        /// INSERT OR REPLACE deletes any row that clashes on a unique key and inserts the new one.
        /// SQLite matches table names without regard to case, so weight_tolerance refers to the
        /// Weight_Tolerance table created at startup.
        /// </summary>
        public bool InsertOrUpdateWeightTolerance(string FNSKU, string marketPlace, WeightTolerance weightTolerance)
        {
            return ExecuteWithWriteLock(() =>
            {
                try
                {
                    using (var conn = _connectionFactory.CreateOpenConnection())
                    {
                        var insertQuery = @"INSERT OR REPLACE INTO weight_tolerance 
                             (FNSKU, MARKET_PLACE, ITEM_WEIGHT, WEIGHT_TOLERANCE_FACTOR, DATETIME)
                             VALUES (@fnsku, @marketPlace, @averageItemWeight, @weightToleranceFactor, @datetime)";

                        using (var cmd = new SQLiteCommand(insertQuery, conn))
                        {
                            cmd.Parameters.AddWithValue("@fnsku", FNSKU);
                            cmd.Parameters.AddWithValue("@marketPlace", marketPlace);
                            cmd.Parameters.AddWithValue("@averageItemWeight", weightTolerance.ItemWeight);
                            cmd.Parameters.AddWithValue("@weightToleranceFactor", weightTolerance.WeightToleranceFactor);
                            // DATETIME records when this write happened, not a value taken from
                            // the caller.
                            cmd.Parameters.AddWithValue("@datetime", DateTime.Now);
                            cmd.ExecuteNonQuery();
                            return true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    AppLogger.Error("InsertOrUpdate Error: ", ex);
                    return false;
                }
            });
        }

        /// <summary>
        /// Looks up the item weight and tolerance factor for one FNSKU and marketplace. When there
        /// is no row or the read fails, both come back as 0m, which cannot be told apart from a
        /// stored zero.
        /// </summary>
        public WeightTolerance GetAverageItemWeight(string fnsku, string marketPlace)
        {
            try
            {
                using (var conn = _connectionFactory.CreateOpenConnection())
                {
                    var query = @"SELECT ITEM_WEIGHT, WEIGHT_TOLERANCE_FACTOR
                         FROM weight_tolerance
                         WHERE FNSKU = @fnsku AND MARKET_PLACE = @marketPlace";

                    using (var cmd = new SQLiteCommand(query, conn))
                    {
                        cmd.Parameters.AddWithValue("@fnsku", fnsku);
                        cmd.Parameters.AddWithValue("@marketPlace", marketPlace);

                        using (var reader = cmd.ExecuteReader())
                        {
                            // Only the first matching row is used.
                            if (reader.Read())
                            {                                
                                return new WeightTolerance
                                {
                                    ItemWeight = reader.GetDecimal(0),
                                    WeightToleranceFactor = reader.GetDecimal(1)
                                };
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AppLogger.Error("Error fetching weight tolerance: ", ex);
            }
            return new WeightTolerance
            {
                ItemWeight = 0m,
                WeightToleranceFactor = 0m,
            };
        }

        /// <summary>
        /// Lists today's DailyLogs for one marketplace and FNSKU, newest first. The SKU of each
        /// entry comes from SKUlogs.
        /// </summary>
        public List<DailyLog> GetTodayDailyLogs(string marketplace, string fnsku)
        {
            var logs = new List<DailyLog>();

            try
            {
                using (var conn = _connectionFactory.CreateOpenConnection())
                {
                    // The scalar subquery takes SKU from a SKUlogs row with the same FNSKU and
                    // marketplace. When no such row exists it yields NULL, which DBNull.ToString
                    // reads back as an empty string. When several exist, SQLite uses the first row
                    // it finds.
                    var query = @"
                                SELECT 
                                    MODEL_NO,
                                    (SELECT SKU FROM SKUlogs WHERE SKUlogs.FNSKU = DailyLogs.FNSKU AND SKUlogs.MARKET_PLACE = DailyLogs.MARKET_PLACE) AS SKU,
                                    FNSKU,
                                    MARKET_PLACE,
                                    LIVE_WEIGHT,
                                    RECORD_DATE,
                                    IS_WEIGHT_WRONG,
                                    IS_FNSKU_WRONG
                                FROM DailyLogs
                                WHERE MARKET_PLACE = @marketplace
                                  AND FNSKU = @fnsku
                                  AND RECORD_DATE >= @today
                                  AND RECORD_DATE < @tomorrow
                                ORDER BY RECORD_DATE DESC";

                    using (var cmd = new SQLiteCommand(query, conn))
                    {
                        // The window runs from local midnight up to, but not including, the next
                        // local midnight. Both bounds go in as DateTime parameters, so the filter
                        // compares them with RECORD_DATE in the text form that the provider wrote
                        // in InsertDailyLog.
                        DateTime today = DateTime.Today;
                        DateTime tomorrow = today.AddDays(1);

                        cmd.Parameters.AddWithValue("@marketplace", marketplace);
                        cmd.Parameters.AddWithValue("@fnsku", fnsku);
                        cmd.Parameters.AddWithValue("@today", today);
                        cmd.Parameters.AddWithValue("@tomorrow", tomorrow);

                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // A NULL weight becomes 0m and a NULL date becomes
                                // DateTime.MinValue, so one incomplete row does not stop the read.
                                // A NULL flag counts as false.
                                var log = new DailyLog
                                {                                    
                                    MODEL_NO = reader["MODEL_NO"]?.ToString(),
                                    SKU = reader["SKU"]?.ToString(),
                                    FNSKU = reader["FNSKU"]?.ToString(),
                                    MARKET_PLACE = reader["MARKET_PLACE"]?.ToString(),
                                    LIVE_WEIGHT = reader["LIVE_WEIGHT"] == DBNull.Value ? 0m : Convert.ToDecimal(reader["LIVE_WEIGHT"]),
                                    RECORD_DATE = reader["RECORD_DATE"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(reader["RECORD_DATE"]),
                                    IS_WEIGHT_WRONG = reader["IS_WEIGHT_WRONG"] != DBNull.Value && Convert.ToBoolean(reader["IS_WEIGHT_WRONG"]),
                                    IS_FNSKU_WRONG = reader["IS_FNSKU_WRONG"] != DBNull.Value && Convert.ToBoolean(reader["IS_FNSKU_WRONG"])
                                };

                                logs.Add(log);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AppLogger.Error("Error fetching daily logs: ", ex);
            }

            return logs;
        }

        /// <summary>
        /// Gathers the distinct non-empty (marketplace, model number) pairs from SKUlogs rows
        /// touched today and wraps them as a product sync request. LastAccessedAt is set by
        /// InsertSkuLog and GetSkuLog. InsertOrUpdateProducts leaves it untouched, so a row counts
        /// as today's only after one of those two has reached it.
        /// </summary>
        public ProductSyncRequestDto GetMarketplaceModelNumberPairs()
        {
            var pairs = new List<ProductSyncPairDto>();

            try
            {
                using (var conn = _connectionFactory.CreateOpenConnection())
                {
                    using (var cmd = new SQLiteCommand(
                        @"
                                        SELECT DISTINCT
                                            MARKET_PLACE,
                                            ModelNo
                                        FROM SKUlogs
                                        WHERE LastAccessedAt >= @StartOfDay
                                          AND LastAccessedAt < @StartOfNextDay
                                          AND ModelNo IS NOT NULL
                                          AND ModelNo != ''
                                          AND MARKET_PLACE IS NOT NULL
                                          AND MARKET_PLACE != ''",
                        conn))
                    {
                        // DateTime.Now.Date is local midnight, the same as DateTime.Today. The
                        // upper bound is exclusive.
                        DateTime today = DateTime.Now.Date;
                        DateTime tomorrow = today.AddDays(1);

                        cmd.Parameters.AddWithValue("@StartOfDay", today);
                        cmd.Parameters.AddWithValue("@StartOfNextDay", tomorrow);

                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                pairs.Add(new ProductSyncPairDto
                                {
                                    Marketplace = reader["MARKET_PLACE"]?.ToString() ?? string.Empty,
                                    ModelNumber = reader["ModelNo"]?.ToString() ?? string.Empty
                                });
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AppLogger.Error("Error fetching today's marketplace/model pairs", ex);
            }

            // After an error the list holds whatever was read before the failure, which may be
            // nothing, and it is still returned as a request.
            return new ProductSyncRequestDto { Products = pairs };
        }

        /// <summary>
        /// Collects the distinct non-empty SKUs from SKUlogs rows touched today and wraps them as a
        /// production-order sync request. The day window and the error handling are the same as in
        /// GetMarketplaceModelNumberPairs.
        /// </summary>
        public ProductionOrderSyncRequestDto GetTodaySkus()
        {
            var pairs = new List<string>();

            try
            {
                using (var conn = _connectionFactory.CreateOpenConnection())
                {
                    using (var cmd = new SQLiteCommand(
                        @"SELECT DISTINCT
                                            SKU
                                        FROM SKUlogs
                                        WHERE LastAccessedAt >= @StartOfDay
                                          AND LastAccessedAt < @StartOfNextDay
                                          AND SKU IS NOT NULL
                                          AND SKU != ''",
                        conn))
                    {
                        DateTime today = DateTime.Now.Date;
                        DateTime tomorrow = today.AddDays(1);

                        cmd.Parameters.AddWithValue("@StartOfDay", today);
                        cmd.Parameters.AddWithValue("@StartOfNextDay", tomorrow);

                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                pairs.Add(reader["SKU"]?.ToString() ?? string.Empty);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AppLogger.Error("Error fetching today's SKUs", ex);
            }

            return new ProductionOrderSyncRequestDto { Skus = pairs };
        }

        /// <summary>
        /// Upserts a batch of products keyed by (MARKET_PLACE, ModelNo) in one transaction. A null
        /// or empty Products list returns early, but productsToSync itself must not be null. Unlike
        /// most writers here, it rethrows, so the caller sees the failure after the uncommitted
        /// transaction has been rolled back on dispose.
        /// </summary>
        public void InsertOrUpdateProducts(ProductSyncResponseDto productsToSync)
        {
            if (productsToSync.Products == null || productsToSync.Products.Count == 0) return;

            ExecuteWithWriteLock(() =>
            {
                using (var conn = _connectionFactory.CreateOpenConnection())
                using (var transaction = conn.BeginTransaction())
                {
                    try
                    {
                        // On a key clash every listed product column is overwritten with the
                        // incoming value, while QR and LastAccessedAt keep what the row had.
                        // Example: a stored (UK, M1) row that has a QR receives the new Title and
                        // keeps its QR.
                        using (var cmd = new SQLiteCommand(
                            @"
                                        INSERT INTO SKUlogs
                                        (
                                            FNSKU,
                                            SKU,
                                            Title,
                                            ItemsPerBox,
                                            Colour,
                                            Size,
                                            ModelNo,
                                            MARKET_PLACE
                                        )
                                        VALUES
                                        (
                                            @FNSKU,
                                            @SKU,
                                            @Title,
                                            @ItemsPerBox,
                                            @Colour,
                                            @Size,
                                            @ModelNo,
                                            @MARKET_PLACE
                                        )
                                        ON CONFLICT(MARKET_PLACE, ModelNo)
                                        DO UPDATE SET
                                            FNSKU = excluded.FNSKU,
                                            SKU = excluded.SKU,
                                            Title = excluded.Title,
                                            ItemsPerBox = excluded.ItemsPerBox,
                                            Colour = excluded.Colour,
                                            Size = excluded.Size;",
                            conn,
                            transaction))
                        {
                            cmd.Parameters.Add("@FNSKU", DbType.String);
                            cmd.Parameters.Add("@SKU", DbType.String);
                            cmd.Parameters.Add("@Title", DbType.String);
                            cmd.Parameters.Add("@ItemsPerBox", DbType.Int32);
                            cmd.Parameters.Add("@Colour", DbType.String);
                            cmd.Parameters.Add("@Size", DbType.String);
                            cmd.Parameters.Add("@ModelNo", DbType.String);
                            cmd.Parameters.Add("@MARKET_PLACE", DbType.String);

                            foreach (var product in productsToSync.Products)
                            {
                                // Nulls are stored as empty strings. A null ModelNo therefore
                                // becomes '', and all such products in one marketplace share the
                                // key (marketplace, '') and overwrite one another in list order.
                                cmd.Parameters["@FNSKU"].Value = product.Fnsku ?? string.Empty;
                                cmd.Parameters["@SKU"].Value = product.Sku ?? string.Empty;
                                cmd.Parameters["@Title"].Value = product.Title ?? string.Empty;
                                cmd.Parameters["@ItemsPerBox"].Value = product.ItemPerBox;
                                cmd.Parameters["@Colour"].Value = product.Colour ?? string.Empty;
                                cmd.Parameters["@Size"].Value = product.Size ?? string.Empty;
                                cmd.Parameters["@ModelNo"].Value = product.ModelNo ?? string.Empty;
                                cmd.Parameters["@MARKET_PLACE"].Value = product.Marketplace ?? string.Empty;

                                cmd.ExecuteNonQuery();
                            }

                            transaction.Commit();
                        }
                    }
                    catch (Exception ex)
                    {
                        AppLogger.Error("InsertOrUpdateProducts Error", ex);
                        throw;
                    }
                }
            });
        }

        /// <summary>
        /// Inserts one SKUlogs row stamped with the current local time and returns its new rowid.
        /// Because of the unique (MARKET_PLACE, ModelNo) index, a pair that is already stored makes
        /// the insert throw, and the result is then 0.
        /// </summary>
        public long InsertSkuLog(SKULog log)
        {
            // On failure the catch returns 0, so 0 means "not inserted".
            return ExecuteWithWriteLock(() =>
            {
                try
                {
                    using (var conn = _connectionFactory.CreateOpenConnection())
                    {
                        var insertQuery = @"INSERT INTO SKUlogs
                                        (FNSKU, SKU, Title, ItemsPerBox, Colour, Size, ModelNo, MARKET_PLACE, QR, LastAccessedAt)
                                        VALUES (@FNSKU, @SKU, @Title, @ItemsPerBox, @Colour, @Size, @ModelNo, @MARKET_PLACE, @QR, @LastAccessedAt);";

                        using (var cmd = new SQLiteCommand(insertQuery, conn))
                        {
                            cmd.Parameters.AddWithValue("@FNSKU", log.FNSKU ?? "");
                            cmd.Parameters.AddWithValue("@SKU", log.SKU ?? "");
                            cmd.Parameters.AddWithValue("@Title", log.Title ?? "");
                            cmd.Parameters.AddWithValue("@ItemsPerBox", log.ItemsPerBox);
                            cmd.Parameters.AddWithValue("@Colour", log.Colour ?? "");
                            cmd.Parameters.AddWithValue("@Size", log.Size ?? "");
                            cmd.Parameters.AddWithValue("@ModelNo", log.ModelNo ?? "");
                            cmd.Parameters.AddWithValue("@MARKET_PLACE", log.MARKET_PLACE ?? "");
                            cmd.Parameters.AddWithValue("@QR", log.QR ?? "");
                            cmd.Parameters.AddWithValue("@LastAccessedAt", DateTime.Now);

                            // last_insert_rowid is tracked per connection, so the id has to be
                            // read through this same command and connection straight after the
                            // insert.
                            return ExecuteInsertAndGetId(cmd);
                        }
                    }
                }
                catch (Exception ex)
                {
                    AppLogger.Error("Error inserting SKU log: ", ex);
                    return 0;
                }
            });
        }

        /// <summary>
        /// Inserts one carton scan into MODELLogs and returns its rowid, or 0 on failure.
        /// SYNC_STATUS is written as given. Only rows left at 0 or NULL are picked up later by
        /// GetUnsyncedCartonLogsAsync.
        /// </summary>
        public long InsertModelLog(ModelLog log)
        {
            return ExecuteWithWriteLock(() =>
            {
                try
                {
                    using (var conn = _connectionFactory.CreateOpenConnection())
                    {
                        var insertQuery = @"INSERT INTO MODELLogs
                                        (
                                            QR, MODEL_NO, LIVE_WEIGHT, SYS_IP, RECORD_DATE, USER_ID,
                                            PC_NAME, MARKET_PLACE, PO_SKU, PO_NO, SYNC_STATUS, SYNCED_AT
                                        )
                                        VALUES
                                        (
                                            @QR, @MODEL_NO, @LIVE_WEIGHT, @SYS_IP, @RECORD_DATE, @USER_ID,
                                            @PC_NAME, @MARKET_PLACE, @PO_SKU, @PO_NO, @SYNC_STATUS, @SYNCED_AT
                                        );";

                        using (var cmd = new SQLiteCommand(insertQuery, conn))
                        {
                            cmd.Parameters.AddWithValue("@QR", log.QR ?? "");
                            cmd.Parameters.AddWithValue("@MODEL_NO", log.MODEL_NO ?? "");
                            cmd.Parameters.AddWithValue("@LIVE_WEIGHT", log.LIVE_WEIGHT);
                            cmd.Parameters.AddWithValue("@SYS_IP", log.SYS_IP ?? "");
                            cmd.Parameters.AddWithValue("@RECORD_DATE", log.RECORD_DATE);
                            cmd.Parameters.AddWithValue("@USER_ID", log.USER_ID ?? "");
                            cmd.Parameters.AddWithValue("@PC_NAME", log.PC_NAME ?? "");
                            cmd.Parameters.AddWithValue("@MARKET_PLACE", log.MARKET_PLACE ?? "");
                            cmd.Parameters.AddWithValue("@PO_SKU", log.PO_SKU ?? "");
                            cmd.Parameters.AddWithValue("@PO_NO", log.PO_NO ?? "");
                            cmd.Parameters.AddWithValue("@SYNC_STATUS", log.SYNC_STATUS);
                            // The cast to object lets ?? fall back to DBNull.Value, so a missing
                            // SYNCED_AT is stored as SQL NULL instead of empty text.
                            cmd.Parameters.AddWithValue("@SYNCED_AT", log.SYNCED_AT ?? (object)DBNull.Value);

                            return ExecuteInsertAndGetId(cmd);
                        }
                    }
                }
                catch (Exception ex)
                {
                    AppLogger.Error("Error inserting Model log: ", ex);
                    return 0;
                }
            });
        }

        /// <summary>
        /// Inserts one article scan into DailyLogs and returns its rowid, or 0 on failure.
        /// UpdateWrongShippingMark takes such a rowid to set WRONG_CARTON on the row afterwards. No
        /// sync status is written, so the row gets the schema's default for that column.
        /// </summary>
        public long InsertDailyLog(DailyLog log)
        {
            return ExecuteWithWriteLock(() =>
            {
                try
                {
                    using (var conn = _connectionFactory.CreateOpenConnection())
                    {
                        var insertQuery = @"INSERT INTO DailyLogs
                                        (
                                            FNSKU, RECORD_DATE, SYS_IP, USER_ID, LIVE_WEIGHT,
                                            WRONG_FNSKU, IS_WEIGHT_WRONG, IS_FNSKU_WRONG, MODEL_NO,
                                            WRONG_CARTON, MARKET_PLACE, PC_NAME
                                        )
                                        VALUES
                                        (
                                            @FNSKU, @RECORD_DATE, @SYS_IP, @USER_ID, @LIVE_WEIGHT,
                                            @WRONG_FNSKU, @IS_WEIGHT_WRONG, @IS_FNSKU_WRONG, @MODEL_NO,
                                            @WRONG_CARTON, @MARKET_PLACE, @PC_NAME
                                        );";

                        using (var cmd = new SQLiteCommand(insertQuery, conn))
                        {
                            cmd.Parameters.AddWithValue("@FNSKU", log.FNSKU ?? "");
                            cmd.Parameters.AddWithValue("@RECORD_DATE", log.RECORD_DATE);
                            cmd.Parameters.AddWithValue("@SYS_IP", log.SYS_IP ?? "");
                            cmd.Parameters.AddWithValue("@USER_ID", log.USER_ID ?? "");
                            cmd.Parameters.AddWithValue("@LIVE_WEIGHT", log.LIVE_WEIGHT);
                            cmd.Parameters.AddWithValue("@WRONG_FNSKU", log.WRONG_FNSKU ?? "");
                            cmd.Parameters.AddWithValue("@IS_WEIGHT_WRONG", log.IS_WEIGHT_WRONG);
                            cmd.Parameters.AddWithValue("@IS_FNSKU_WRONG", log.IS_FNSKU_WRONG);
                            cmd.Parameters.AddWithValue("@MODEL_NO", log.MODEL_NO ?? "");
                            cmd.Parameters.AddWithValue("@WRONG_CARTON", log.WRONG_CARTON ?? "");
                            cmd.Parameters.AddWithValue("@MARKET_PLACE", log.MARKET_PLACE ?? "");
                            cmd.Parameters.AddWithValue("@PC_NAME", log.PC_NAME ?? "");

                            return ExecuteInsertAndGetId(cmd);
                        }
                    }
                }
                catch (Exception ex)
                {
                    AppLogger.Error("Error inserting Daily log: ", ex);
                    return 0;
                }
            });
        }

        /// <summary>
        /// Runs the pending INSERT, then turns the same command into SELECT last_insert_rowid() on
        /// the same connection. The parameters are cleared because the new text uses none. Example:
        /// if the insert created rowid 42, the scalar is 42 and that is returned. The command is
        /// left altered, so it cannot be run again as the insert.
        /// </summary>
        private long ExecuteInsertAndGetId(SQLiteCommand cmd)
        {
            cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();
            cmd.CommandText = "SELECT last_insert_rowid();";
            return Convert.ToInt64(cmd.ExecuteScalar());
        }

        /// <summary>
        /// True when any MODELLogs row carries this QR. An error also gives false, so a failed read
        /// looks the same as an unknown carton.
        /// </summary>
        public bool CheckCartonExists(string QR)
        {
            try
            {
                using (var conn = _connectionFactory.CreateOpenConnection())
                {
                    var query = "SELECT COUNT(*) FROM MODELLogs WHERE QR = @QR";

                    using (var cmd = new SQLiteCommand(query, conn))
                    {
                        cmd.Parameters.AddWithValue("@QR", QR);
                        int count = Convert.ToInt32(cmd.ExecuteScalar());
                        return count > 0;
                    }
                }
            }
            catch (Exception ex)
            {
                AppLogger.Error("Error checking carton existence: ", ex);
                return false;
            }
        }

        /// <summary>
        /// Sets WRONG_CARTON on the DailyLogs row with the given id. It returns true only when a
        /// row changed, and false when the id matches nothing or the update throws.
        /// </summary>
        public bool UpdateWrongShippingMark(string cartonValue, long lastId)
        {
            return ExecuteWithWriteLock(() =>
            {
                try
                {
                    using (var conn = _connectionFactory.CreateOpenConnection())
                    {
                        var updateQuery = "UPDATE DailyLogs SET WRONG_CARTON = @cartonValue WHERE id = @id;";
                        
                        using (var cmd = new SQLiteCommand(updateQuery, conn))
                        {
                            cmd.Parameters.AddWithValue("@cartonValue", cartonValue);
                            cmd.Parameters.AddWithValue("@id", lastId);
                        
                            int rows = cmd.ExecuteNonQuery();
                            return rows > 0; 
                        }
                    }
                }
                catch (Exception ex)
                {
                    AppLogger.Error("Error updating carton value: ", ex);
                    return false;
                }
            });
        }

        /// <summary>
        /// Reads every SKUlogs row touched today, highest Id first. NULL numbers become 0 and a
        /// NULL LastAccessedAt becomes DateTime.MinValue. After an error, the rows read so far are
        /// returned.
        /// </summary>
        public List<SKULog> GetTodaySkuLogs()
        {
            var logs = new List<SKULog>();

            try
            {
                using (var conn = _connectionFactory.CreateOpenConnection())
                {
                    var query = @"SELECT * 
                         FROM SKUlogs
                         WHERE LastAccessedAt >= @StartOfDay
                         AND LastAccessedAt < @StartOfNextDay
                         ORDER BY Id DESC";

                    using (var cmd = new SQLiteCommand(query, conn))
                    {
                        DateTime today = DateTime.Now.Date;
                        DateTime tomorrow = today.AddDays(1);

                        cmd.Parameters.AddWithValue("@StartOfDay", today);
                        cmd.Parameters.AddWithValue("@StartOfNextDay", tomorrow);

                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                var log = new SKULog
                                {
                                    ID = reader["Id"] != DBNull.Value ? Convert.ToInt64(reader["Id"]) : 0,
                                    SKU = reader["SKU"]?.ToString() ?? string.Empty,
                                    FNSKU = reader["FNSKU"]?.ToString() ?? string.Empty,
                                    Title = reader["Title"]?.ToString() ?? string.Empty,
                                    Colour = reader["Colour"]?.ToString() ?? string.Empty,
                                    ModelNo = reader["ModelNo"]?.ToString() ?? string.Empty,
                                    Size = reader["Size"]?.ToString() ?? string.Empty,
                                    ItemsPerBox = reader["ItemsPerBox"] != DBNull.Value ? Convert.ToInt32(reader["ItemsPerBox"]) : 0,
                                    MARKET_PLACE = reader["MARKET_PLACE"]?.ToString() ?? "NA",
                                    QR = reader["QR"]?.ToString() ?? string.Empty,
                                    LastAccessedAt = reader["LastAccessedAt"] != DBNull.Value ? Convert.ToDateTime(reader["LastAccessedAt"]) : DateTime.MinValue
                                };

                                logs.Add(log);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AppLogger.Error("Error GetTodaySkuLogs", ex);
            }

            return logs;
        }

        /// <summary>
        /// Sets QR on every SKUlogs row with this FNSKU and marketplace, and a null qr is stored as
        /// SQL NULL. Matching no row is not treated as an error.
        /// </summary>
        public void UpdateQr(string marketPlace, string qr, string fnsku)
        {
            ExecuteWithWriteLock(() =>
            {
                try
                {
                    using (var conn = _connectionFactory.CreateOpenConnection())
                    {
                        var updateQuery = @"UPDATE SKUlogs 
                             SET QR = @qr 
                             WHERE FNSKU = @fnsku 
                             AND MARKET_PLACE = @MARKET_PLACE";

                        using (var cmd = new SQLiteCommand(updateQuery, conn))
                        {
                            cmd.Parameters.AddWithValue("@fnsku", fnsku);
                            cmd.Parameters.AddWithValue("@MARKET_PLACE", marketPlace);
                            cmd.Parameters.AddWithValue("@qr", (object?)qr ?? DBNull.Value);
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
                catch (Exception ex)
                {
                    AppLogger.Error("UpdateQr Error", ex);
                }
            });
        }

        /// <summary>
        /// Stamps LastAccessedAt on the rows GetSkuLog has just read, using the caller's open
        /// connection instead of a new one. searchType goes into the SQL text, so it has to be a
        /// column name GetSkuLog already accepted. This method takes the write lock itself, so it
        /// must not be called from inside a locked action.
        /// </summary>
        private void UpdateLastAccessedAt(SQLiteConnection conn, string marketplace, string searchType, string searchValue, DateTime lastAccessedAt)
        {
            ExecuteWithWriteLock(() =>
            {
                var updateQuery = $@"UPDATE SKUlogs
                                SET LastAccessedAt = @LastAccessedAt
                                WHERE MARKET_PLACE = @marketplace
                                AND {searchType} = @value COLLATE NOCASE";

                using (var cmd = new SQLiteCommand(updateQuery, conn))
                {
                    cmd.Parameters.AddWithValue("@LastAccessedAt", lastAccessedAt);
                    cmd.Parameters.AddWithValue("@marketplace", marketplace);
                    cmd.Parameters.AddWithValue("@value", searchValue);

                    cmd.ExecuteNonQuery();
                }
            });
        }

        /// <summary>
        /// Finds one SKUlogs row by exact marketplace plus FNSKU or ModelNo, compares the value
        /// without regard to case, and records the lookup time on it. It returns null when nothing
        /// matches, the search type is refused, or anything throws.
        /// </summary>
        public SKULog? GetSkuLog(string marketplace, string searchType, string searchValue)
        {
            try
            {
                using (var conn = _connectionFactory.CreateOpenConnection())
                {
                    // whitelist search types
                    var allowed = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
                    {
                        "FNSKU",
                        "ModelNo",
                    };

                    // The check sits inside the try, so a refused search type is logged and ends
                    // as null instead of reaching the caller as an exception. The check is needed
                    // because searchType is spliced into the SQL text below.
                    if (!allowed.Contains(searchType)) throw new ArgumentException("Invalid search type");

                    // LIMIT 1 applies when several rows match, for example two FNSKUs that differ
                    // only in case. One of them is returned, while the later UPDATE stamps all of
                    // them.
                    var query = $@"SELECT * 
                               FROM SKUlogs 
                               WHERE MARKET_PLACE = @marketplace 
                               AND {searchType} = @value COLLATE NOCASE
                               LIMIT 1";

                    using (var cmd = new SQLiteCommand(query, conn))
                    {
                        cmd.Parameters.AddWithValue("@marketplace", marketplace);
                        cmd.Parameters.AddWithValue("@value", searchValue);

                        using (var reader = cmd.ExecuteReader())
                        {
                            // No match returns null without stamping anything.
                            if (!reader.Read()) return null;

                            DateTime now = DateTime.Now;

                            // ID is left unset, so the returned log carries the default id.
                            // LastAccessedAt is the same instant that is written to the database.
                            var result = new SKULog
                            {
                                SKU = reader["SKU"]?.ToString() ?? string.Empty,
                                FNSKU = reader["FNSKU"]?.ToString() ?? string.Empty,
                                Title = reader["Title"]?.ToString() ?? string.Empty,
                                Colour = reader["Colour"]?.ToString() ?? string.Empty,
                                ModelNo = reader["ModelNo"]?.ToString() ?? string.Empty,
                                Size = reader["Size"]?.ToString() ?? string.Empty,
                                ItemsPerBox = reader["ItemsPerBox"] != DBNull.Value ? Convert.ToInt32(reader["ItemsPerBox"]) : 0,
                                MARKET_PLACE = reader["MARKET_PLACE"]?.ToString() ?? "NA",
                                QR = reader["QR"]?.ToString() ?? string.Empty,
                                LastAccessedAt = now
                            };

                            reader.Close();

                            // The reader is closed first so the same connection can run the
                            // UPDATE, which matches searchValue case-insensitively as the SELECT
                            // did.
                            UpdateLastAccessedAt(conn, marketplace, searchType, searchValue, now);

                            // Reached only after the stamp succeeded. An exception from
                            // UpdateLastAccessedAt goes to the catch below, and the caller
                            // receives null even though a row was found.
                            return result;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AppLogger.Error("Error GetSkuLog: ", ex);
            }

            return null;
        }

        /// <summary>
        /// Counts today's DailyLogs for one FNSKU and marketplace where both wrong flags are 0.
        /// DATE(RECORD_DATE) yields a date only when the stored text is in a form SQLite's date
        /// functions read; any other row gives NULL and is not counted. Returns 0 on error.
        /// </summary>
        public int GetItemCount(string fnsku, string market_place)
        {
            int count = 0;
            try
            {
                using (var conn = _connectionFactory.CreateOpenConnection())
                {
                    var query = @"SELECT COUNT(FNSKU)
                         FROM DailyLogs
                         WHERE IS_WEIGHT_WRONG = 0
                           AND IS_FNSKU_WRONG = 0
                           AND FNSKU = @FNSKU
                           AND MARKET_PLACE = @MARKET_PLACE
                           AND DATE(RECORD_DATE) = DATE('now', 'localtime')";

                    using (var cmd = new SQLiteCommand(query, conn))
                    {
                        cmd.Parameters.AddWithValue("@FNSKU", fnsku);
                        cmd.Parameters.AddWithValue("@MARKET_PLACE", market_place);
                        count = Convert.ToInt32(cmd.ExecuteScalar());
                    }
                }
            }
            catch (Exception ex)
            {
                AppLogger.Error("Error GetItemCount: ", ex);
            }
            return count;
        }

        /// <summary>
        /// Counts today's MODELLogs rows for one model and marketplace, whatever their sync status.
        /// The name MODELLOGS resolves to the MODELLogs table, because SQLite matches table names
        /// without regard to case.
        /// </summary>
        public int GetBoxCount(string marketPlace, string modelNumber)
        {
            int count = 0;
            try
            {
                using (var conn = _connectionFactory.CreateOpenConnection())
                {
                    string query = @"SELECT COUNT(*)
                                 FROM MODELLOGS
                                 WHERE
                                   MODEL_NO = @MODEL_NO
                                   AND MARKET_PLACE = @MARKET_PLACE
                                   AND DATE(RECORD_DATE) = DATE('now', 'localtime')";

                    using (var cmd = new SQLiteCommand(query, conn))
                    {
                        cmd.Parameters.AddWithValue("@MODEL_NO", modelNumber);
                        cmd.Parameters.AddWithValue("@MARKET_PLACE", marketPlace);
                        count = Convert.ToInt32(cmd.ExecuteScalar());
                    }
                }
            }
            catch (Exception ex)
            {
                AppLogger.Error("Error GetItemCount: ", ex);
            }
            return count;
        }

        /// <summary>
        /// Counts MODELLogs rows for one order line whose SYNC_STATUS is exactly 0. Rows with a
        /// NULL status are not counted here, although GetUnsyncedCartonLogsAsync does fetch them.
        /// Returns 0 on error.
        /// </summary>
        public int GetUnsyncedCartonCount(string marketPlace, string po, string sku)
        {
            try
            {
                using (var conn = _connectionFactory.CreateOpenConnection())
                using (var cmd = new SQLiteCommand(
                    @"SELECT COUNT(*) 
                                        FROM MODELLogs
                                        WHERE SYNC_STATUS = 0
                                        AND PO_NO = @PO_NO
                                        AND PO_SKU = @PO_SKU
                                        AND MARKET_PLACE = @MARKET_PLACE;", conn))
                {
                    cmd.Parameters.AddWithValue("@MARKET_PLACE", marketPlace);
                    cmd.Parameters.AddWithValue("@PO_NO", po);
                    cmd.Parameters.AddWithValue("@PO_SKU", sku);

                    return Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                AppLogger.Error("GetUnsyncedCartonCount failed", ex);
                return 0;
            }
        }
        /// <summary>
        /// Creates the table from the column list when it is absent; otherwise it only adds the
        /// columns the table lacks. It never drops, renames or retypes a column, so changing a
        /// column's type in a schema class has no effect on an existing table.
        /// </summary>
        public void CreateOrUpdateTable(string tableName, List<TableSchema.Column> columns)
        {
            if (columns == null || columns.Count == 0)
            {
                // Refused before the lock is taken, since CREATE TABLE needs at least one column.
                AppLogger.Error("No columns provided to create the table.");
                return;
            }
            ExecuteWithWriteLock(() =>
            {
                try
                {
                    using (var conn = _connectionFactory.CreateOpenConnection())
                    {
                        // Check if the table exists
                        string checkTableQuery = $@"SELECT name FROM sqlite_master WHERE type='table' AND name=@tableName";

                        bool tableExists = false;
                        using (var cmd = new SQLiteCommand(checkTableQuery, conn))
                        {
                            cmd.Parameters.AddWithValue("@tableName", tableName);
                            using (var reader = cmd.ExecuteReader())
                            {
                                tableExists = reader.HasRows;
                            }
                        }

                        if (!tableExists)
                        {
                            // Create the table if it doesn't exist
                            string columnDefinitions = TableSchema.GetDefinition(columns);
                            // SQLite accepts no parameters for identifiers, so the table name is
                            // quoted and spliced in directly. CheckAndCreateTables passes fixed
                            // names.
                            string createTableQuery = $"CREATE TABLE \"{tableName}\" ({columnDefinitions})";

                            using (var cmd = new SQLiteCommand(createTableQuery, conn))
                            {
                                cmd.ExecuteNonQuery();
                            }
                        }
                        else
                        {
                            // Get the existing schema using PRAGMA statement
                            var existingColumns = new List<string>();
                            string pragmaQuery = $@"PRAGMA table_info(""{tableName}"")";

                            using (var cmd = new SQLiteCommand(pragmaQuery, conn))
                            using (var reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    existingColumns.Add(reader["name"].ToString());
                                }
                            }

                            // Check for missing columns and add them
                            foreach (var column in columns)
                            {
                                if (existingColumns.Contains(column.Name))
                                {
                                    continue;
                                }

                                // Skip columns that contain PRIMARY KEY or AUTOINCREMENT because SQLite doesn't support adding them;
                                // a table's key, such as "PRIMARY KEY(FNSKU, MARKET_PLACE)", stands in the name.
                                bool isPrimaryOrAutoincrement = (column.Name + " " + column.DataType).IndexOf("PRIMARY", StringComparison.OrdinalIgnoreCase) >= 0
                                    || column.DataType.IndexOf("AUTOINCREMENT", StringComparison.OrdinalIgnoreCase) >= 0;

                                if (isPrimaryOrAutoincrement)
                                {
                                    AppLogger.Info($"Skipping column '{column.Name}' for table '{tableName}' because SQLite cannot add PRIMARY KEY/AUTOINCREMENT using ALTER TABLE.");
                                    continue;
                                }

                                // SQLite's ADD COLUMN rejects some definitions, such as NOT NULL
                                // without a non-null default. Such an error jumps to the catch and
                                // aborts the loop. Example: if the schema gains X and then Y and X
                                // fails, Y also stays missing until a later run.
                                string alterTableQuery = $"ALTER TABLE \"{tableName}\" ADD COLUMN \"{column.Name}\" {column.DataType}";
                                using (var cmd = new SQLiteCommand(alterTableQuery, conn))
                                {
                                    cmd.ExecuteNonQuery();
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    AppLogger.Error("Error creating or modifying table: ", ex);
                }
            });
        }

        // Fetches logs that need syncing
        public async Task<List<ModelLog>> GetUnsyncedCartonLogsAsync(int batchSize)
        {
            // Returns at most batchSize pending carton logs in ascending Id order, so repeated
            // calls work from the oldest. A row stays pending until MarkCartonLogsAsSyncedAsync
            // sets its status to 1, and a batch that is never marked is returned again. Errors are
            // logged and rethrown.
            var logs = new List<ModelLog>();

            try
            {
                // This read takes no write lock; a write running on another connection is left to
                // SQLite's own locking.
                using (var conn = await _connectionFactory.CreateOpenConnectionAsync())
                using (var command = new SQLiteCommand(
                    @"SELECT Id, QR, RECORD_DATE, SYS_IP, USER_ID,
                                       LIVE_WEIGHT, MODEL_NO, PC_NAME,
                                       MARKET_PLACE, PO_NO, PO_SKU
                                FROM MODELLogs
                                WHERE sync_status = 0 OR sync_status IS NULL
                                ORDER BY Id
                                LIMIT @limit", conn))
                {
                    command.Parameters.AddWithValue("@limit", batchSize);

                    using (var reader = await command.ExecuteReaderAsync())
                    {
                        while (await reader.ReadAsync())
                        {
                            // Id is narrowed to Int32 to fit MarkCartonLogsAsSyncedAsync's
                            // List<int>, and an id beyond that range throws. `as string` gives
                            // null for DBNull, and the ?? fallbacks then put placeholders in, so a
                            // NULL MARKET_PLACE becomes "NA".
                            logs.Add(new ModelLog
                            {
                                ID = Convert.ToInt32(reader["Id"]),
                                QR = reader["QR"] as string,
                                RECORD_DATE = reader["RECORD_DATE"] is DBNull ? DateTime.MinValue : Convert.ToDateTime(reader["RECORD_DATE"]),
                                SYS_IP = reader["SYS_IP"] as string,
                                USER_ID = reader["USER_ID"] as string,
                                LIVE_WEIGHT = reader["LIVE_WEIGHT"] is DBNull ? 0m : Convert.ToDecimal(reader["LIVE_WEIGHT"]),
                                MODEL_NO = reader["MODEL_NO"] as string ?? "0",
                                PC_NAME = reader["PC_NAME"] as string ?? "PC NAME NOT FOUND",
                                MARKET_PLACE = reader["MARKET_PLACE"] as string ?? "NA",
                                PO_NO = reader["PO_NO"] as string ?? "0",
                                PO_SKU = reader["PO_SKU"] as string ?? "0"
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AppLogger.Error("Error in GetUnsyncedLogsAsync: ", ex);
                throw;
            }

            return logs;
        }

        /// <summary>
        /// Applies the same batching as the carton reader to DailyLogs: at most batchSize pending
        /// rows, oldest first, with ids kept as Int64 to fit MarkArticleLogsAsSyncedAsync. Errors
        /// are logged and rethrown.
        /// </summary>
        public async Task<List<DailyLog>> GetUnsyncedArticleLogsAsync(int batchSize)
        {
            var logs = new List<DailyLog>();

            try
            {
                using (var conn = await _connectionFactory.CreateOpenConnectionAsync())
                using (var command = new SQLiteCommand(
                    @"SELECT Id, FNSKU, RECORD_DATE, SYS_IP, USER_ID,
                                       LIVE_WEIGHT, WRONG_FNSKU, IS_WEIGHT_WRONG, IS_FNSKU_WRONG,
                                       MODEL_NO, WRONG_CARTON, MARKET_PLACE, PC_NAME
                                FROM DailyLogs
                                WHERE sync_status = 0 OR sync_status IS NULL
                                ORDER BY Id
                                LIMIT @limit", conn))
                {
                    command.Parameters.AddWithValue("@limit", batchSize);

                    using (var reader = await command.ExecuteReaderAsync())
                    {
                        while (await reader.ReadAsync())
                        {
                            // SQLite stores the flags as integers. Convert.ToBoolean turns 0 into
                            // false and any other number into true, and NULL counts as false.
                            logs.Add(new DailyLog
                            {
                                ID = reader["Id"] is DBNull ? 0 : Convert.ToInt64(reader["Id"]),
                                FNSKU = reader["FNSKU"] as string,
                                RECORD_DATE = reader["RECORD_DATE"] is DBNull ? DateTime.MinValue : Convert.ToDateTime(reader["RECORD_DATE"]),
                                SYS_IP = reader["SYS_IP"] as string,
                                USER_ID = reader["USER_ID"] as string,
                                LIVE_WEIGHT = reader["LIVE_WEIGHT"] is DBNull ? 0m : Convert.ToDecimal(reader["LIVE_WEIGHT"]),
                                WRONG_FNSKU = reader["WRONG_FNSKU"] as string,
                                IS_WEIGHT_WRONG = reader["IS_WEIGHT_WRONG"] is DBNull ? false : Convert.ToBoolean(reader["IS_WEIGHT_WRONG"]),
                                IS_FNSKU_WRONG = reader["IS_FNSKU_WRONG"] is DBNull ? false : Convert.ToBoolean(reader["IS_FNSKU_WRONG"]),
                                MODEL_NO = reader["MODEL_NO"] as string ?? "0",
                                WRONG_CARTON = reader["WRONG_CARTON"] as string,
                                MARKET_PLACE = reader["MARKET_PLACE"] as string ?? "NA",
                                PC_NAME = reader["PC_NAME"] as string ?? "PC NAME NOT FOUND"
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AppLogger.Error("Error in GetUnsyncedDailyLogsAsync: ", ex);
                throw;
            }

            return logs;
        }

        /// <summary>
        /// Marks the given MODELLogs ids as synced with one parameterised UPDATE inside a
        /// transaction. A null or empty list returns before the lock is taken. Errors are logged
        /// and rethrown once the uncommitted transaction has been rolled back on dispose.
        /// </summary>
        public async Task MarkCartonLogsAsSyncedAsync(List<int> idList)
        {
            if (idList == null || idList.Count == 0) return;

            await ExecuteWithWriteLockAsync(async () =>
            {
                try
                {
                    using (var conn = await _connectionFactory.CreateOpenConnectionAsync())
                    using (var transaction = conn.BeginTransaction())
                    {
                        // Creates one placeholder per id. Example: ids [5, 9, 12] give
                        // "@p0,@p1,@p2", bound to 5, 9 and 12 in that order; ids that are not in
                        // the table are ignored. SQLite caps how many parameters a statement may
                        // carry, so the list length has to stay below that cap.
                        string inClause = string.Join(",", idList.Select((id, i) => $"@p{i}"));
                        // CURRENT_TIMESTAMP is SQLite's UTC time as text in the form YYYY-MM-DD
                        // HH:MM:SS.
                        string query = $@"UPDATE MODELLogs
                                  SET sync_status = 1, synced_at = CURRENT_TIMESTAMP
                                  WHERE Id IN ({inClause})";

                        using (var cmd = new SQLiteCommand(query, conn, transaction))
                        {
                            for (int i = 0; i < idList.Count; i++)
                            {
                                cmd.Parameters.AddWithValue($"@p{i}", idList[i]);
                            }

                            await cmd.ExecuteNonQueryAsync();
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    AppLogger.Error("Error in MarkCartonLogsAsSyncedAsync: ", ex);
                    throw;
                }
            });
        }

        /// <summary>
        /// DailyLogs counterpart of MarkCartonLogsAsSyncedAsync, taking long ids as
        /// GetUnsyncedArticleLogsAsync returns them. The transaction, placeholder and error rules
        /// are the same.
        /// </summary>
        public async Task MarkArticleLogsAsSyncedAsync(List<long> idList)
        {
            if (idList == null || idList.Count == 0) return;

            await ExecuteWithWriteLockAsync(async () =>
            {
                try
                {
                    using (var conn = await _connectionFactory.CreateOpenConnectionAsync())
                    using (var transaction = conn.BeginTransaction())
                    {
                        string inClause = string.Join(",", idList.Select((id, i) => $"@p{i}"));
                        string query = $@"UPDATE DailyLogs
                                  SET sync_status = 1, synced_at = CURRENT_TIMESTAMP
                                  WHERE Id IN ({inClause})";

                        using (var cmd = new SQLiteCommand(query, conn, transaction))
                        {
                            for (int i = 0; i < idList.Count; i++)
                            {
                                cmd.Parameters.AddWithValue($"@p{i}", idList[i]);
                            }

                            await cmd.ExecuteNonQueryAsync();
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    AppLogger.Error("Error in MarkArticleLogsAsSyncedAsync: ", ex);
                    throw;
                }
            });
        }
    }
}
