/*
 * Defines the locally stored carton record and the SQLite column list used to build its table.
 * Properties and columns pair up by name, but their order differs: QR precedes MODEL_NO in the
 * table. Any mapping between the two therefore has to go by name, not by position.
 */
using System;
using System.Collections.Generic;

namespace DRAMEVAN.SQLiteDb
{
    /// <summary>
    /// One confirmed carton, stored locally until it is synced; it maps to the columns in
    /// ModelLogTable.
    /// </summary>
    public class ModelLog
    {
        /// <summary>
        /// Backed by the table's autoincrement Id column; SQLite matches column names without
        /// regard to case, so Id and ID name the same column.
        /// </summary>
        public int ID { get; set; }
        public string MODEL_NO { get; set; }
        public string QR { get; set; }

        /// <summary>
        /// Kept in a REAL column, which is a 64-bit float, so decimal digits beyond double
        /// precision do not survive storage.
        /// </summary>
        public decimal LIVE_WEIGHT { get; set; }

        public string SYS_IP { get; set; }
        public DateTime RECORD_DATE { get; set; }
        public string USER_ID { get; set; }
        public string PC_NAME { get; set; }
        public string MARKET_PLACE { get; set; }
        public string PO_SKU { get; set; }
        public string PO_NO { get; set; }
        public int SYNC_STATUS { get; set; }
        /// <summary>
        /// Nullable so that a record not yet synced can carry no sync time.
        /// </summary>
        public DateTime? SYNCED_AT { get; set; }
    }

    public static class ModelLogTable
    {
        public static List<TableSchema.Column> GetColumns()
        {
            return new List<TableSchema.Column>
            {
                new TableSchema.Column { Name = "Id", DataType = "INTEGER PRIMARY KEY AUTOINCREMENT" },
                new TableSchema.Column { Name = "QR", DataType = "TEXT" },
                new TableSchema.Column { Name = "MODEL_NO", DataType = "TEXT" },
                new TableSchema.Column { Name = "LIVE_WEIGHT", DataType = "REAL" },
                new TableSchema.Column { Name = "SYS_IP", DataType = "TEXT" },
                new TableSchema.Column { Name = "RECORD_DATE", DataType = "DATETIME" },
                new TableSchema.Column { Name = "USER_ID", DataType = "TEXT" },
                new TableSchema.Column { Name = "PC_NAME", DataType = "TEXT" },
                new TableSchema.Column { Name = "MARKET_PLACE", DataType = "TEXT" },
                new TableSchema.Column { Name = "PO_SKU", DataType = "TEXT" },
                new TableSchema.Column { Name = "PO_NO", DataType = "TEXT" },
                new TableSchema.Column { Name = "SYNC_STATUS", DataType = "INTEGER" },
                new TableSchema.Column { Name = "SYNCED_AT", DataType = "DATETIME" }
            };
        }
    }
}
