/*
 * Describes one row of the DAILYlog table as a property bag and supplies the column list that
 * LiteDbClass joins into that table's CREATE TABLE definition.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace DRAMEVAN
{
    class DailyLog
    {
        public string FNSKU { get; set; }
        public DateTime RECORD_DATE { get; set; }
        public string SYS_IP { get; set; }
        public string USER_ID { get; set; }
        public string LIVE_WEIGHT { get; set; }
        public string WRONG_FNSKU { get; set; }
        /// <summary>
        /// Stored in a BOOLEAN column; GetAllLogsFromDatabase turns a NULL or non-bool stored value
        /// into false.
        /// </summary>
        public bool IS_WEIGHT_WRONG { get; set; }
        public bool IS_FNSKU_WRONG { get; set; }

        public class TableColumn
        {
            public string Name { get; set; }
            public string DataType { get; set; }
        }

        /// <summary>
        /// Joins each column as "Name DataType" with ", " between them. For example, ID and FNSKU
        /// give "ID INTEGER PRIMARY KEY AUTOINCREMENT, FNSKU TEXT", and an empty list gives an
        /// empty string.
        /// </summary>
        public static string GetColumnsDefinition(List<TableColumn> columns)
        {
            return string.Join(", ", columns.Select(c => $"{c.Name} {c.DataType}"));
        }
        // Define the list of table columns for DailyLogTable
        public class DailyLogTable
        {
            /// <summary>
            /// Builds a new list on each call. The ID column has no matching property and is filled
            /// by SQLite.
            /// </summary>
            public static List<TableColumn> GetColumns()
            {
                return new List<TableColumn>
            {
                new TableColumn { Name = "ID", DataType = "INTEGER PRIMARY KEY AUTOINCREMENT" },
                new TableColumn { Name = "FNSKU", DataType = "TEXT" },
                new TableColumn { Name = "LIVE_WEIGHT", DataType = "TEXT" },
                new TableColumn { Name = "WRONG_FNSKU", DataType = "TEXT" },
                new TableColumn { Name = "IS_WEIGHT_WRONG", DataType = "BOOLEAN" },
                new TableColumn { Name = "IS_FNSKU_WRONG", DataType = "BOOLEAN" },
                new TableColumn { Name = "RECORD_DATE", DataType = "DATETIME" },
                new TableColumn { Name = "SYS_IP", DataType = "TEXT" },
                new TableColumn { Name = "USER_ID", DataType = "TEXT" }
            };
            }
        }


    }
}
