/*
 * Builds a column-definition string for a table from name and type pairs, joining each pair as
 * "name type" with commas between them.
 */
using System.Collections.Generic;
using System.Linq;

namespace DRAMEVAN.SQLiteDb
{
    public static class TableSchema
    {
        /// <summary>
        /// Example: columns A TEXT and B REAL give "A TEXT, B REAL". An empty sequence gives an
        /// empty string.
        /// </summary>
        public static string GetDefinition(IEnumerable<Column> columns) =>
            string.Join(", ", columns.Select(c => c.Name + " " + c.DataType));

        public class Column
        {
            public string Name { get; set; } = default!;
            public string DataType { get; set; } = default!;
        }
    }
}
