/*
 * Describes the row shape of the MODELlog table, with the column list used to create it;
 * LiteDbClass.showModelData reads rows back into this class.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRAMEVAN
{
    class MODELLog
    {
        public string MODEL_NO { get; set; }
        public string CONTAINER_NO { get; set; }
        public DateTime RECORD_DATE { get; set; }
        public string SYS_IP { get; set; }
        public string USER_ID { get; set; }
        /// <summary>
        /// UNIT_PER_BOX has no column in MODELLogTable, so it is neither stored nor loaded and
        /// stays 0 in rows read from the database.
        /// </summary>
        public int UNIT_PER_BOX { get; set; }

        public class TableColumn
        {
            public string Name { get; set; }
            public string DataType { get; set; }
        }

        /// <summary>
        /// Produces "Name DataType" pairs joined by ", ". For example, the MODEL_NO and
        /// CONTAINER_NO columns give "MODEL_NO TEXT, CONTAINER_NO TEXT".
        /// </summary>
        public static string GetColumnsDefinition(List<TableColumn> columns)
        {
            return string.Join(", ", columns.Select(c => $"{c.Name} {c.DataType}"));
        }

        public class MODELLogTable
        {
            /// <summary>
            /// Each call returns a new list that starts with the auto-increment ID key.
            /// </summary>
            public static List<TableColumn> GetColumns()
            {
                return new List<TableColumn>
                {
                    new TableColumn { Name = "ID", DataType = "INTEGER PRIMARY KEY AUTOINCREMENT" },
                    new TableColumn { Name = "MODEL_NO", DataType = "TEXT" },
                    new TableColumn { Name = "CONTAINER_NO", DataType = "TEXT" },
                    new TableColumn { Name = "RECORD_DATE", DataType = "DATETIME" },
                    new TableColumn { Name = "SYS_IP", DataType = "TEXT" },
                    new TableColumn { Name = "USER_ID", DataType = "TEXT" }
                };
            }
        }
    }
}
