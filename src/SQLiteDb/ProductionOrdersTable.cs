using System.Collections.Generic;

namespace DRAMEVAN.SQLiteDb
{
    /// <summary>
    /// Production orders synced from the server; the key (MARKET_PLACE, PRODUCTION_ORDER, SKU) is
    /// the ON CONFLICT target of InsertOrUpdateProductionOrders.
    /// </summary>
    public static class ProductionOrdersTable
    {
        public static List<TableSchema.Column> GetColumns() =>
            new()
            {
                new() { Name = "MARKET_PLACE", DataType = "TEXT" },
                new() { Name = "PRODUCTION_ORDER", DataType = "TEXT" },
                new() { Name = "SKU", DataType = "TEXT" },
                new() { Name = "BOXES", DataType = "INTEGER" },
                new() { Name = "ORDER_DATE", DataType = "TEXT" },
                new() { Name = "PRIMARY KEY(MARKET_PLACE, PRODUCTION_ORDER, SKU)", DataType = "" }
            };
    }
}
