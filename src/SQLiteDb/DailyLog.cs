/*
 * Holds one logged record and the column list for the SQLite table that stores such records.
 * DailyLog carries the values: the FNSKU, record time, source machine and user, the live weight,
 * the flags and values for a wrong FNSKU, weight or carton, and the sync state.
 * DailyLogTable.GetColumns describes the matching columns by name and SQLite type. The property
 * names match the column names except that ID maps to "Id", and SKU has no column.
 */
using System;
using System.Collections.Generic;

namespace DRAMEVAN.SQLiteDb
{
    public class DailyLog
    {
        public long ID { get; set; }
        public string FNSKU { get; set; }
        public DateTime RECORD_DATE { get; set; }
        public string SYS_IP { get; set; }
        public string USER_ID { get; set; }

        /// <summary>
        /// Kept as decimal here but declared REAL in DailyLogTable, so it is stored as a SQLite
        /// floating-point value.
        /// </summary>
        public decimal LIVE_WEIGHT { get; set; }

        public string WRONG_FNSKU { get; set; }

        public bool IS_WEIGHT_WRONG { get; set; }
        public bool IS_FNSKU_WRONG { get; set; }
        public string MODEL_NO { get; set; }
        /// <summary>
        /// The article's SKU from SKUlogs, for the daily report; not a DailyLogs column and not
        /// synced.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public string SKU { get; set; }
        public string WRONG_CARTON { get; set; }
        public string MARKET_PLACE { get; set; }
        public string PC_NAME { get; set; }
        /// <summary>
        /// Paired with SYNCED_AT, which stays null until a sync time is assigned.
        /// </summary>
        public int SYNC_STATUS { get; set; }
        public DateTime? SYNCED_AT { get; set; }
    }
    public static class DailyLogTable
    {
        /// <summary>
        /// Builds a new list on each call. The list order is the column order, and the first entry
        /// is the auto-increment key. Types such as BOOLEAN and DATETIME are declared as written.
        /// </summary>
        public static List<TableSchema.Column> GetColumns()
        {
            return new List<TableSchema.Column>
            {
                new TableSchema.Column { Name = "Id", DataType = "INTEGER PRIMARY KEY AUTOINCREMENT" },
                new TableSchema.Column { Name = "FNSKU", DataType = "TEXT" },
                new TableSchema.Column { Name = "RECORD_DATE", DataType = "DATETIME" },
                new TableSchema.Column { Name = "SYS_IP", DataType = "TEXT" },
                new TableSchema.Column { Name = "USER_ID", DataType = "TEXT" },

                new TableSchema.Column { Name = "LIVE_WEIGHT", DataType = "REAL" },
                new TableSchema.Column { Name = "WRONG_FNSKU", DataType = "TEXT" },

                new TableSchema.Column { Name = "IS_WEIGHT_WRONG", DataType = "BOOLEAN" },
                new TableSchema.Column { Name = "IS_FNSKU_WRONG", DataType = "BOOLEAN" },
                new TableSchema.Column { Name = "MODEL_NO", DataType = "TEXT" },
                new TableSchema.Column { Name = "WRONG_CARTON", DataType = "TEXT" },
                new TableSchema.Column { Name = "MARKET_PLACE", DataType = "TEXT" },
                new TableSchema.Column { Name = "PC_NAME", DataType = "TEXT" },

                new TableSchema.Column { Name = "SYNC_STATUS", DataType = "INTEGER" },
                new TableSchema.Column { Name = "SYNCED_AT", DataType = "DATETIME" },
            };
        }
    }

}
