/*
 * Stores scan logs in a local SQLite file, dramevanDB.db, in the application folder. Most methods
 * open their own connection through OpenConnection, run one statement or reader, and release it
 * through CloseConnection or a using declaration, so no connection is kept between calls. Tables
 * are created from the column lists of SKULog, MODELLog and DailyLog, and rows are read back into
 * those classes. DAILYlog rows can be exported as JSON and then deleted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Text.Json;

namespace DRAMEVAN
{
    partial class LiteDbClass
    {
        public string SERVER_URL;

        /// <summary>
        /// Opens dramevanDB.db in the application folder. If Open throws, the error is printed and the
        /// same unopened connection is still returned, so the first command run on it fails
        /// instead.
        /// </summary>
        public SQLiteConnection OpenConnection()
        {
            // BaseDirectory is the folder of the running application, so the database sits beside
            // the executable whatever the current working directory is.
            string filePath = AppDomain.CurrentDomain.BaseDirectory + @"dramevanDB.db";

            SQLiteConnection connection = new SQLiteConnection("Data Source=" + filePath + ";Version=3;");
            try
            {
                connection.Open();

                return connection;

            }
            catch (Exception ex)
            {
                Console.WriteLine("Error opening database connection: " + ex.Message);
            }
            return connection;

        }

        /// <summary>
        /// Closes and disposes the connection that OpenConnection returned.
        /// </summary>
        public void CloseConnection(SQLiteConnection connection)
        {
            try
            {
                using (connection)
                {
                    connection.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error closing database connection: " + ex.Message);
            }
        }

        /// <summary>
        /// Rewrites the SKU of every row whose SKU equals oldSKU, so several rows can change at
        /// once. tableName goes into the SQL text as-is and must name a table with a SKU column,
        /// while both SKU values are sent as parameters.
        /// </summary>
        public void UpdateSKURecord(string tableName, string oldSKU, string newSKU)
        {
            string updateQuery = $"UPDATE {tableName} SET SKU = @newSKU WHERE SKU = @oldSKU";
            SQLiteConnection connection = OpenConnection();
            using (SQLiteCommand command = new SQLiteCommand(updateQuery, connection))
            {
                command.Parameters.AddWithValue("@oldSKU", oldSKU);
                command.Parameters.AddWithValue("@newSKU", newSKU);
                command.ExecuteNonQuery();
            }
            CloseConnection(connection);
        }

        public void InsertRecord<T>(string tableName, T record, string property, string property2)
        {
            string insertQuery = $"INSERT INTO {tableName} ({property}, {property2}) VALUES (@{property}, @{property2})";

            SQLiteConnection connection = OpenConnection();
            using (SQLiteCommand command = new SQLiteCommand(insertQuery, connection))
            {
                command.Parameters.AddWithValue($"@{property}", typeof(T).GetProperty(property).GetValue(record));
                command.Parameters.AddWithValue($"@{property2}", typeof(T).GetProperty(property2).GetValue(record));
                command.ExecuteNonQuery();
            }
            CloseConnection(connection);
        }

        /// <summary>
        /// Returns true as soon as the query yields at least one row with this SKU, without reading
        /// any row. The using declarations dispose the reader and the connection on both return
        /// paths.
        /// </summary>
        public bool CheckSkuRunning(string sku, string tableName)
        {
            string selectQuery = $"SELECT * FROM {tableName} WHERE SKU = @sku";

            using SQLiteConnection connection = OpenConnection();
            using (SQLiteCommand command = new SQLiteCommand(selectQuery, connection))
            {
                command.Parameters.AddWithValue("@sku", sku);
                using SQLiteDataReader reader = command.ExecuteReader();
                if (reader.HasRows)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Loads every SKUlog row into a SKULog and prints it. The RECORD_DATE cast needs the
        /// provider to return a boxed DateTime, so a NULL date in any row throws and ends the load.
        /// </summary>
        public List<SKULog> showData()
        {
            List<SKULog> skuLogs = new List<SKULog>();

            string sqlSelect = "SELECT * FROM SKUlog";

            SQLiteConnection connection = OpenConnection();
            using SQLiteCommand cmd = new SQLiteCommand(sqlSelect, connection);
            using SQLiteDataReader reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                SKULog skuLog = new SKULog
                {
                    SKU = reader["SKU"].ToString(),
                    RECORD_DATE = (DateTime)reader["RECORD_DATE"],
                    SYS_IP = reader["SYS_IP"].ToString(),
                    USER_ID = reader["USER_ID"].ToString(),
                };

                skuLogs.Add(skuLog);
                Console.WriteLine($"SKU: {skuLog.SKU}, RUN_COUNTS: {skuLog.RECORD_DATE}, SYS_IP: {skuLog.SYS_IP}, USER_ID: {skuLog.USER_ID}");
            }
            CloseConnection(connection);
            return skuLogs;
        }

        /// <summary>
        /// Follows the same pattern as showData for MODELlog. That table has no UNIT_PER_BOX
        /// column, so the property keeps its default of 0 in every returned MODELLog.
        /// </summary>
        public List<MODELLog> showModelData()
        {
            List<MODELLog> modelLogs = new List<MODELLog>();

            string sqlSelect = "SELECT * FROM MODELlog";
            SQLiteConnection connection = OpenConnection();
            using SQLiteCommand cmd = new SQLiteCommand(sqlSelect, connection);
            using SQLiteDataReader reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                MODELLog modelLog = new MODELLog
                {
                    MODEL_NO = reader["MODEL_NO"].ToString(),
                    CONTAINER_NO = reader["CONTAINER_NO"].ToString(),
                    RECORD_DATE = (DateTime)reader["RECORD_DATE"],
                    SYS_IP = reader["SYS_IP"].ToString(),
                    USER_ID = reader["USER_ID"].ToString(),
                };

                modelLogs.Add(modelLog);

                Console.WriteLine($"MODEL_NO: {modelLog.MODEL_NO}, CONTAINER_NO: {modelLog.CONTAINER_NO}, RECORD_DATE: {modelLog.RECORD_DATE}, SYS_IP: {modelLog.SYS_IP}, USER_ID: {modelLog.USER_ID}");
            }
            CloseConnection(connection);
            return modelLogs;
        }


        /// <summary>
        /// Makes sure FnskuContainerMapping exists, then counts its rows. The count returned is the
        /// one taken before the copy step, so the caller gets 0 whenever the table was empty at
        /// that moment.
        /// </summary>
        public int FillCounts(string fnsku)
        {
            string tableName = "FnskuContainerMapping";
            string columnFnsku = "FNSKU";
            string columnContainerNo = "CONTAINER_NO";
            
            // FNSKU is the primary key, so the table holds at most one row per FNSKU and a second
            // insert of the same FNSKU fails.
            EnsureTableExists(tableName, "FNSKU TEXT PRIMARY KEY, CONTAINER_NO TEXT");

            int rowCount = RowCount(tableName);


            Console.WriteLine("Num of rows count " + rowCount);

            if (rowCount == 0)
            {
                string queryFnskuContainerMapping = $"SELECT {columnFnsku}, {columnContainerNo} FROM FnskuContainerMapping";
                using SQLiteConnection connection = OpenConnection();
                using SQLiteCommand cmd = new SQLiteCommand(queryFnskuContainerMapping, connection);
                using SQLiteDataReader reader = cmd.ExecuteReader();
                int count = 0;

                while (reader.Read())
                {
                    Console.WriteLine("Insert in database");

                    count++;
                    Console.WriteLine(reader[columnFnsku] + " " + reader[columnContainerNo]);
                    MainForm.ContainerItem containerItem = new MainForm.ContainerItem()
                    {
                        property1 = reader[columnFnsku].ToString(),
                        property2 = reader[columnContainerNo].ToString()
                    };
                    InsertRecord(tableName, containerItem, nameof(containerItem.property1), nameof(containerItem.property2));
                }
            }

            return rowCount;
        }

        /// <summary>
        /// Creates each table the application uses if it is missing. The three log definitions come
        /// from their classes' column lists; for example, SKUlog gets "ID INTEGER PRIMARY KEY
        /// AUTOINCREMENT, SKU TEXT, RECORD_DATE DATETIME, SYS_IP TEXT, USER_ID TEXT". The mapping
        /// table uses the same literal definition as FillCounts.
        /// </summary>
        public void CheckAndCreateDb()
        {
            EnsureTableExists("SKUlog", SKULog.GetColumnsDefinition(SKULog.SKULogTable.GetColumns()));
            EnsureTableExists("MODELlog", MODELLog.GetColumnsDefinition(MODELLog.MODELLogTable.GetColumns()));
            EnsureTableExists("DAILYlog", DailyLog.GetColumnsDefinition(DailyLog.DailyLogTable.GetColumns()));
            EnsureTableExists("FnskuContainerMapping", "FNSKU TEXT PRIMARY KEY, CONTAINER_NO TEXT");
        }
        
        /// <summary>
        /// CREATE TABLE IF NOT EXISTS makes repeat calls do nothing, and it also leaves an existing
        /// table with a different column set unchanged. The MODELlog and DAILYlog variants below
        /// differ only in the column class they accept.
        /// </summary>
        public void CreateSKUlogTable(string tableName, List<SKULog.TableColumn> columns)
        {
            SQLiteConnection connection = OpenConnection();

            string columnsDefinition = SKULog.GetColumnsDefinition(columns);
            // The table name and the column text are inserted unquoted, so every Name and DataType
            // must be valid SQLite syntax.
            string query = $"CREATE TABLE IF NOT EXISTS {tableName} ({columnsDefinition})";

            using (SQLiteCommand command = new SQLiteCommand(query, connection))
            {
                command.ExecuteNonQuery();
            }

            CloseConnection(connection);
        }

        public void CreateMODELlogTable(string tableName, List<MODELLog.TableColumn> columns)
        {
            SQLiteConnection connection = OpenConnection();

            string columnsDefinition = MODELLog.GetColumnsDefinition(columns);
            string query = $"CREATE TABLE IF NOT EXISTS {tableName} ({columnsDefinition})";

            using (SQLiteCommand command = new SQLiteCommand(query, connection))
            {
                command.ExecuteNonQuery();
            }

            CloseConnection(connection);
        }

        public void CreateDailylogTable(string tableName, List<DailyLog.TableColumn> columns)
        {
            SQLiteConnection connection = OpenConnection();

            string columnsDefinition = DailyLog.GetColumnsDefinition(columns);
            string query = $"CREATE TABLE IF NOT EXISTS {tableName} ({columnsDefinition})";

            using (SQLiteCommand command = new SQLiteCommand(query, connection))
            {
                command.ExecuteNonQuery();
            }

            CloseConnection(connection);
        }

        /// <summary>
        /// Reads every DAILYlog row except its ID. A NULL text column becomes an empty string
        /// through DBNull.ToString. The as-casts turn NULL or mismatched values into false or
        /// default(DateTime), which is 0001-01-01 00:00:00, so such rows do not stop the load.
        /// </summary>
        public List<DailyLog> GetAllLogsFromDatabase()
        {
            List<DailyLog> result = new List<DailyLog>();

            string query = "SELECT * FROM DAILYlog";

            SQLiteConnection connection = OpenConnection();
            using (SQLiteCommand command = new SQLiteCommand(query, connection))
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    result.Add(new DailyLog
                    {
                        FNSKU = reader["FNSKU"].ToString(),
                        LIVE_WEIGHT = reader["LIVE_WEIGHT"].ToString(),
                        WRONG_FNSKU = reader["WRONG_FNSKU"].ToString(),
                        IS_WEIGHT_WRONG = reader["IS_WEIGHT_WRONG"] as bool? ?? false,
                        IS_FNSKU_WRONG = reader["IS_FNSKU_WRONG"] as bool? ?? false,
                        RECORD_DATE = reader["RECORD_DATE"] as DateTime? ?? default(DateTime),
                        SYS_IP = reader["SYS_IP"].ToString(),
                        USER_ID = reader["USER_ID"].ToString()
                    });
                }
            };
            CloseConnection(connection);

            return result;
        }

        /// <summary>
        /// Uses System.Text.Json defaults, so property names keep their exact casing, such as FNSKU
        /// and IS_WEIGHT_WRONG, and an empty list becomes "[]".
        /// </summary>
        public string ConvertLogsToJson(List<DailyLog> logs)
        {
            return JsonSerializer.Serialize(logs);
        }

        /// <summary>
        /// Removes every row but keeps the table. The AUTOINCREMENT counter is not reset, so new
        /// rows get IDs above any used before. Rows not read first through GetAllLogsFromDatabase
        /// are gone.
        /// </summary>
        public void DeleteAllLogsFromDatabase()
        {
            string query = "DELETE FROM DAILYlog";

            SQLiteConnection connection = OpenConnection();
            using (SQLiteCommand command = new SQLiteCommand(query, connection))
            {
                command.ExecuteNonQuery();
            }

            CloseConnection(connection);
        }
    }
}
