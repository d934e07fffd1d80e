/*
 * Describes one daily log record in two forms: as settable properties, and as an ordered list of
 * column names with SQLite type text. GetColumns supplies that list, and GetColumnsDefinition
 * joins it into a comma-separated column clause; the Id column exists only in the list, not as a
 * property.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRAMEVAN
{
    public class DailyLog
    {

        public class TableColumn
        {
            public string Name { get; set; }
            public string DataType { get; set; }
        }
        public class DailyLogTable
        {
            /// <summary>
            /// Builds a new list on each call, so a caller can change it without affecting later
            /// calls; the order here is the column order of the joined definition.
            /// </summary>
            public static List<TableColumn> GetColumns()
            {
                return new List<TableColumn>
                 {
                     new TableColumn { Name = "Id", DataType = "INTEGER PRIMARY KEY AUTOINCREMENT" },
                     new TableColumn { Name = "FNSKU", DataType = "TEXT" },
                     new TableColumn { Name = "RECORD_DATE", DataType = "DATETIME" },
                     new TableColumn { Name = "SYS_IP", DataType = "TEXT" },
                     new TableColumn { Name = "USER_ID", DataType = "TEXT" },
                     new TableColumn { Name = "LIVE_WEIGHT", DataType = "REAL" },
                     new TableColumn { Name = "WRONG_FNSKU", DataType = "TEXT" },
                     new TableColumn { Name = "IS_WEIGHT_WRONG", DataType = "BOOLEAN" },
                     new TableColumn { Name = "IS_FNSKU_WRONG", DataType = "BOOLEAN" },
                     new TableColumn { Name = "MODEL_NO", DataType = "TEXT" },
                     new TableColumn { Name = "NET_WEIGHT", DataType = "REAL" },
                     new TableColumn { Name = "WRONG_CARTON", DataType = "TEXT" },
                     new TableColumn { Name = "MARKET_PLACE", DataType = "TEXT" },
                     new TableColumn { Name = "PC_NAME", DataType = "TEXT" }
                 };
            }
        }

        // Properties
        public string FNSKU { get; set; }
        public DateTime RECORD_DATE { get; set; }
        public string SYS_IP { get; set; }
        public string USER_ID { get; set; }
        public decimal LIVE_WEIGHT { get; set; }
        public string WRONG_FNSKU { get; set; }
        public bool IS_WEIGHT_WRONG { get; set; }
        public bool IS_FNSKU_WRONG { get; set; }
        public string MODEL_NO { get; set; }
        public decimal NET_WEIGHT { get; set; }
        public string WRONG_CARTON { get; set; }
        public string MARKET_PLACE { get; set; }
        public string PC_NAME { get; set; }

        // Method to get columns definition as a string
        public static string GetColumnsDefinition(List<TableColumn> columns)
        {
            // Each column becomes its name, a space and its type, joined by comma and space, e.g.
            // Id and FNSKU give "Id INTEGER PRIMARY KEY AUTOINCREMENT, FNSKU TEXT"; an empty list
            // gives an empty string.
            return string.Join(", ", columns.Select(c => c.Name + " " + c.DataType));
        }
    }
}
