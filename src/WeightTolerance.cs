/*
 * Holds one weight-tolerance record per article and marketplace and opens and closes a MySQL
 * connection kept in a field. It also describes a tolerance table whose column list can be joined
 * into the column part of a table definition. OpenConnection returns null on failure instead of
 * throwing, so callers must check its result.
 */
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRAMEVAN
{
    internal class WeightTolerance
    {
        private string connectionString = "server=db.example;user=itemVerification;password=<password>;database=item_verification_system;";
        private MySqlConnection connection;

        public string FNSKU { get; set; }
        public double WEIGHT_TOLERANCE { get; set; }
        public DateTime WEIGHT_TOLERANCE_DATETIME { get; set; }

        public string MARKET_PLACE { get; set; }


        public MySqlConnection OpenConnection()
        {
            try
            {
                // Each call creates a new connection and overwrites the field, so an earlier
                // connection is no longer reachable from CloseConnection.
                connection = new MySqlConnection(connectionString);
                connection.Open();
                Console.WriteLine("Mysql connection opened successfully");
                return connection;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error opening SQLite connection: " + ex.Message);
                return null;
            }
        }

       
    


        public void CloseConnection()
        {
            try
            {
                // The null-conditional skips Close when OpenConnection was never called.
                connection?.Close();
                Console.WriteLine("Mysql connection closed successfully");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error closing SQLite connection: " + ex.Message);
            }
        }



        public class WeightToleranceTable
        {
            public static List<TableColumn> GetColumns()
            {
                return new List<TableColumn>
        {
            new TableColumn { Name = "Id", DataType = "INTEGER PRIMARY KEY AUTOINCREMENT" },
            new TableColumn { Name = "FNSKU", DataType = "TEXT" },
            new TableColumn { Name = "WEIGHT_TOLERANCE_DATETIME", DataType = "DATETIME" },
            new TableColumn { Name = "WEIGHT_TOLERANCE", DataType = "REAL" },
            new TableColumn {Name = "MARKET_PLACE", DataType = "TEXT"}
        };
            }
        }

        public class TableColumn
        {
            public string Name { get; set; }
            public string DataType { get; set; }
        }




        public static string GetColumnsDefinition(List<TableColumn> columns)
        {
            // Example: the Id and FNSKU columns give "Id INTEGER PRIMARY KEY AUTOINCREMENT, FNSKU
            // TEXT"; an empty list gives an empty string.
            return string.Join(", ", columns.Select(c => $"{c.Name} {c.DataType}"));
        }
      
    }
}
