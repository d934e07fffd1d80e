/*
 * Defines the cached article record, with a reset that returns it to an empty state, and the
 * SQLite column list for its table. Every property has a column of the same name, listed in the
 * same order, and the table's Id column backs ID.
 */
using System;
using System.Collections.Generic;

namespace DRAMEVAN.SQLiteDb
{
    public class SKULog
    {
        /// <summary>
        /// long matches SQLite's 64-bit INTEGER key, which the INTEGER PRIMARY KEY column aliases
        /// to the rowid.
        /// </summary>
        public long ID { get; set; }
        public string FNSKU { get; set; }
        public string SKU { get; set; }
        public string Title { get; set; }
        public int ItemsPerBox { get; set; }
        /// <summary>
        /// Both double and REAL are 64-bit floating point, so a weight round-trips through the
        /// table unchanged.
        /// </summary>
        public double NetWeightKg { get; set; }
        public string Colour { get; set; }
        public string Size { get; set; }
        public string ModelNo { get; set; }
        public DateTime RECORD_DATE { get; set; }
        public string SYS_IP { get; set; }
        public string USER_ID { get; set; }
        public string MARKET_PLACE { get; set; }
        public string QR { get; set; }
        /// <summary>
        /// Stored in a DATETIME column; ResetFields sets it to DateTime.MinValue through default.
        /// </summary>
        public DateTime LastAccessedAt { get; set; }

        /// <summary>
        /// Brings the selected article back to empty, so no article is selected after a reset.
        /// </summary>
        public void ResetFields()
        {
            ID = 0;
            // Strings become empty rather than null, so code reading them after a reset can call
            // string methods without a null check.
            FNSKU = SKU = Title = Colour = Size = ModelNo = SYS_IP = USER_ID = MARKET_PLACE = QR = string.Empty;
            ItemsPerBox = 0;
            NetWeightKg = 0;
            // default for DateTime is DateTime.MinValue, not the current time.
            RECORD_DATE = LastAccessedAt = default;
        }
    }

    public static class SKULogTable
    {
        public static List<TableSchema.Column> GetColumns()
        {
            return new List<TableSchema.Column>
            {
                new TableSchema.Column { Name = "Id", DataType = "INTEGER PRIMARY KEY AUTOINCREMENT" },
                new TableSchema.Column { Name = "FNSKU", DataType = "TEXT" },
                new TableSchema.Column { Name = "SKU", DataType = "TEXT" },
                new TableSchema.Column { Name = "Title", DataType = "TEXT" },
                new TableSchema.Column { Name = "ItemsPerBox", DataType = "INTEGER" },
                new TableSchema.Column { Name = "NetWeightKg", DataType = "REAL" },
                new TableSchema.Column { Name = "Colour", DataType = "TEXT" },
                new TableSchema.Column { Name = "Size", DataType = "TEXT" },
                new TableSchema.Column { Name = "ModelNo", DataType = "TEXT" },
                new TableSchema.Column { Name = "RECORD_DATE", DataType = "DATETIME" },
                new TableSchema.Column { Name = "SYS_IP", DataType = "TEXT" },
                new TableSchema.Column { Name = "USER_ID", DataType = "TEXT" },
                new TableSchema.Column { Name = "MARKET_PLACE", DataType = "TEXT" },
                new TableSchema.Column { Name = "QR", DataType = "TEXT" },
                new TableSchema.Column { Name = "LastAccessedAt", DataType = "DATETIME" }
            };
        }
    }
}
