/*
 * Holds a two-value weight-tolerance record and the column list of its table, which
 * TableSchema.GetDefinition turns into a definition string.
 */
using System.Collections.Generic;

namespace DRAMEVAN.SQLiteDb
{
    public class WeightTolerance
    {
        public decimal ItemWeight { get; set; }
        public decimal WeightToleranceFactor { get; set; }
    }

    public static class WeightToleranceTable
    {
        /// <summary>
        /// The last entry has an empty type, so GetDefinition emits it as "PRIMARY KEY(FNSKU,
        /// MARKET_PLACE) " with a trailing space. That entry makes FNSKU and MARKET_PLACE together
        /// the table key.
        /// </summary>
        public static List<TableSchema.Column> GetColumns() =>
            new()
            {
                new() { Name = "FNSKU", DataType = "TEXT" },
                new() { Name = "MARKET_PLACE", DataType = "TEXT" },
                new() { Name = "DATETIME", DataType = "DATETIME" },
                new() { Name = "ITEM_WEIGHT", DataType = "REAL" },
                new() { Name = "WEIGHT_TOLERANCE_FACTOR", DataType = "REAL" },
                new() { Name = "PRIMARY KEY(FNSKU, MARKET_PLACE)", DataType = "" }
            };
    }
}
