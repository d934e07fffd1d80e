/*
 * Describes the row shape of the SKUlog table, with the column list that LiteDbClass turns into
 * the table's CREATE definition; showData fills these properties from each row.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRAMEVAN
{
    public class SKULog
    {
        public string SKU { get; set; }
        public DateTime RECORD_DATE { get; set; }
        public string SYS_IP { get; set; }
        public string USER_ID { get; set; }

        public class TableColumn
        {
            public string Name { get; set; }
            public string DataType { get; set; }
        }

        /// <summary>
        /// Joins each column as "Name DataType" with ", ", for example "SKU TEXT, RECORD_DATE
        /// DATETIME". An empty list yields an empty string.
        /// </summary>
        public static string GetColumnsDefinition(List<TableColumn> columns)
        {
            return string.Join(", ", columns.Select(c => $"{c.Name} {c.DataType}"));
        }

        public class SKULogTable
        {
            /// <summary>
            /// The ID key is generated by SQLite and has no matching property, so it is never
            /// loaded into a SKULog.
            /// </summary>
            public static List<TableColumn> GetColumns()
            {
                return new List<TableColumn>
                {
                    new TableColumn { Name = "ID", DataType = "INTEGER PRIMARY KEY AUTOINCREMENT" },
                    new TableColumn { Name = "SKU", DataType = "TEXT" },
                    new TableColumn { Name = "RECORD_DATE", DataType = "DATETIME" },
                    new TableColumn { Name = "SYS_IP", DataType = "TEXT" },
                    new TableColumn { Name = "USER_ID", DataType = "TEXT" }
                };
            }
        }
    }
}
