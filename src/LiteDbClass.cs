/*
 * Keeps a local SQLite database of scan logs, SKU records, carton records and weight tolerances,
 * and uploads the DailyLogs and MODELLogs tables as JSON over HTTP. Every method works through one
 * shared SQLiteConnection field. Each one opens it, runs parameterized or assembled SQL, and
 * closes it again, usually in a finally block, so one call's open must not overlap another's.
 * Setup runs as CheckAndCreateDb for the folder and file, then the Create*Table methods to build
 * or extend each table, before the insert, lookup and count methods are used. An upload opens the
 * connection, reads every row while recording the highest Id seen, closes, posts the JSON, and on
 * a success status deletes rows up to that recorded Id. Most failures are written to the console
 * and turned into false, 0, -1 or an empty list rather than thrown.
 */
using System;
using System.IO;
using System.Data.SQLite;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net.Http;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Windows.Forms;

namespace DRAMEVAN
{
    /// <summary>
    /// The connection and both read marks live on the instance, so the read that sets a mark and
    /// the delete that uses it must run on the same object.
    /// </summary>
    class LiteDbClass
    {
        private MainForm _mainForm;

        /// <summary>
        /// Endpoint that postDataAsync posts the DailyLogs JSON to; it is public and writable, so a
        /// caller may change it before an upload.
        /// </summary>
        public string SERVER_URL = "https://verification.example/api/webhook/article-verification-log";
        /// <summary>
        /// Endpoint that postDataAsyncCarton posts the MODELLogs JSON to.
        /// </summary>
        public string SERVER_URL_CARTON = "https://verification.example/api/rest/carton-verification-logs";

        // Define the folder path and database name
        private static string folderPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), "DRAMEVAN");
        private static string dbFileName = "DRAMEVAN.db";
        /// <summary>
        /// Static initializers run in textual order, so folderPath and dbFileName above are already
        /// set when this path is combined; placed above them, Path.Combine would receive null and
        /// throw.
        /// </summary>
        private static string dbPath = Path.Combine(folderPath, dbFileName);
        /// <summary>
        /// Version=3 selects the SQLite 3 file format for System.Data.SQLite. The connection field
        /// below is built from this string when each instance is created.
        /// </summary>
        private static string connectionString = $"Data Source={dbPath};Version=3;";


        // Create an instance of SQLiteConnection
        private SQLiteConnection connection = new SQLiteConnection(connectionString);

        // The highest Id that the last read of each log table saw; the delete after an upload
        // stops there, so rows saved during the upload stay for the next one.
        private long lastReadLogId;
        /// <summary>
        /// Same mark for MODELLogs, set by GetAllLogsFromDatabaseAsyncCarton and used by
        /// DeleteAllLogsFromDatabaseCarton; both marks start at 0 and, because the reads use
        /// Math.Max, only grow.
        /// </summary>
        private long lastReadCartonLogId;

        /// <summary>
        /// Only the two upload methods use the form, to set btn_post_data.Enabled back to true when
        /// they finish.
        /// </summary>
        public LiteDbClass(MainForm mainForm)
        {
            _mainForm = mainForm;
        }

        /// <summary>
        /// Opens the shared connection and returns it, or logs the error and returns null. Callers
        /// in this class ignore the return value, so a failed open shows up only when their first
        /// command runs on the unopened connection, inside that caller's own try.
        /// </summary>
        public SQLiteConnection OpenConnection()
        {
            try
            {
                connection.Open();
                Console.WriteLine("SQLite connection opened successfully");
                return connection;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error opening SQLite connection: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Many methods here close twice, once in the body or catch and again in finally; a second
        /// Close on a connection that is already closed does nothing.
        /// </summary>
        public void CloseConnection()
        {
            try
            {
                connection?.Close();
                Console.WriteLine("SQLite connection closed successfully");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error closing SQLite connection: " + ex.Message);
            }
        }

        /// <summary>
        /// Stores one tolerance per (FNSKU, marketplace) pair. INSERT OR REPLACE relies on the
        /// UNIQUE(FNSKU, MARKET_PLACE) constraint that CreateToleranceTable puts on a new table:
        /// saving ("X1", "M1", 0.05) and then ("X1", "M1", 0.08) replaces the first row, leaving
        /// 0.08 with the second timestamp. Returns true when the statement ran without an exception
        /// and false, after logging, when it threw.
        /// </summary>
        public bool InsertOrUpdateWeightTolerance(string FNSKU, string market_place, double weight_tolerance,string dramevan_name)

        {
           


            try
            {
                OpenConnection();
                string query = @"INSERT OR REPLACE INTO weight_tolerance 
                         (FNSKU, MARKET_PLACE, WEIGHT_TOLERANCE, WEIGHT_TOLERANCE_DATETIME)
                         VALUES (@fnsku, @market_place, @weight_tolerance, @datetime)";

                using (SQLiteCommand cmd = new SQLiteCommand(query, connection))
                {
                    cmd.Parameters.AddWithValue("@fnsku", FNSKU);
                    cmd.Parameters.AddWithValue("@market_place", market_place);
                    cmd.Parameters.AddWithValue("@weight_tolerance", weight_tolerance);
                    // The timestamp is taken from the local clock at the moment of the write.
                    cmd.Parameters.AddWithValue("@datetime", DateTime.Now);
                    cmd.ExecuteNonQuery();
                }
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("InsertOrUpdate Error: " + ex.Message);
                return false;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Changes the SKU on every row of tableName whose SKU equals oldSKU; with no matching rows
        /// nothing changes and the success line is still printed. Errors are only written to the
        /// console, so the caller cannot tell a failed update from a completed one.
        /// </summary>
        public void UpdateSKURecord(string tableName, string oldSKU, string newSKU)
        {
            try
            {
                try
                {
                    // Update the record
                    OpenConnection();
                    // A table name cannot be a SQL parameter, so it is spliced into the text and
                    // must name a real table with a SKU column; both SKU values are bound as
                    // parameters.
                    string query = "UPDATE " + tableName + " SET SKU = @NewSKU WHERE SKU = @OldSKU";
                    using (SQLiteCommand command = new SQLiteCommand(query, connection))
                    {
                        command.Parameters.AddWithValue("@OldSKU", oldSKU);
                        command.Parameters.AddWithValue("@NewSKU", newSKU);
                        command.ExecuteNonQuery();
                    }

                    // Closed here on success, and again by the outer finally on every path.
                    CloseConnection();

                    Console.WriteLine("SKU updated successfully");
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error updating SKU: " + ex.Message);
                }
            }
            finally
            {
                CloseConnection();
            }
        }
        /// <summary>
        /// Looks up the tolerance stored for this FNSKU and marketplace. ExecuteScalar gives null
        /// when no row matches, so a missing row, a NULL value and a failed query all return 0.0,
        /// the same as a stored tolerance of zero.
        /// </summary>
        public double GetWeightTolerance(string fnsku, string marketPlace)
        {
            double weightTolerance = 0.0;

            try
            {
                OpenConnection();

                string query = @"
            SELECT weight_tolerance 
            FROM weight_tolerance
            WHERE FNSKU = @fnsku AND MARKET_PLACE = @market_place";

                using (SQLiteCommand cmd = new SQLiteCommand(query, connection))
                {
                    cmd.Parameters.AddWithValue("@fnsku", fnsku);
                    cmd.Parameters.AddWithValue("@market_place", marketPlace);

                    object result = cmd.ExecuteScalar();

                    if (result != null && result != DBNull.Value)
                    {
                        weightTolerance = Convert.ToDouble(result);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error fetching weight tolerance: " + ex.Message);
            }
            finally
            {
                CloseConnection();
            }

            return weightTolerance;
        }





        public void InsertRecord<T>(string tableName, T record, string property, string property2)
        {


            try
            {
                try
                {
                    string tempSku = "";
                    string tempFnsku = "";

                    // Get the properties of the record
                    var properties = typeof(T).GetProperties();
                    // Picks out the values of the two key properties by name; a name that T does
                    // not have leaves its value as the empty string.
                    foreach (var prop in properties)
                    {
                        if (prop.Name == property)
                        {
                            // A null value in a key property makes ToString throw here, which the
                            // catch below logs, so no row is written.
                            tempSku = prop.GetValue(record).ToString();
                        }
                        if (prop.Name == property2)
                        {
                            tempFnsku = prop.GetValue(record).ToString();
                        }
                    }

                    // DailyLogs rows are appended with no duplicate check. For any other table
                    // RecordExists runs first; it opens and closes the same shared connection
                    // itself, which is why this method opens the connection only after that check
                    // returns.
                    if (tableName == "DailyLogs")
                    {
                        // Open connection
                        OpenConnection();

                        // Generate the columns and values for the query dynamically
                        string columns = string.Join(", ", properties.Select(prop => prop.Name));
                        // Columns and placeholders come from the same property array in the same
                        // order, so each column lines up with its parameter; for properties SKU
                        // and FNSKU this gives "INSERT INTO t (SKU, FNSKU) VALUES (@SKU, @FNSKU)".
                        string values = string.Join(", ", properties.Select(prop => "@" + prop.Name));
                        string query = $"INSERT INTO {tableName} ({columns}) VALUES ({values})";

                        // Perform command execution
                        using (SQLiteCommand command = new SQLiteCommand(query, connection))
                        {
                            foreach (var prop in properties)
                            {
                                // Values are bound as parameters; only the table name and property
                                // names reach the SQL text.
                                command.Parameters.AddWithValue("@" + prop.Name, prop.GetValue(record));
                            }
                            command.ExecuteNonQuery();
                        }

                        CloseConnection();
                        Console.WriteLine("Record inserted successfully");
                    }
                    else
                    {
                        // Check if record already exists
                        if (!RecordExists(tableName, (property, tempSku), (property2, tempFnsku)))
                        {
                            // Open connection
                            OpenConnection();

                            // Generate the columns and values for the query dynamically
                            string columns = string.Join(", ", properties.Select(prop => prop.Name));
                            // Same statement as the DailyLogs branch, reached only when no row
                            // already holds both key values. For InsertRecord("SKUlogs", r, "SKU",
                            // "FNSKU") with SKU "A1" and FNSKU "X9", an existing row with SKU A1
                            // and FNSKU X9 means this insert is skipped.
                            string values = string.Join(", ", properties.Select(prop => "@" + prop.Name));
                            string query = $"INSERT INTO {tableName} ({columns}) VALUES ({values})";

                            // Perform command execution
                            using (SQLiteCommand command = new SQLiteCommand(query, connection))
                            {
                                foreach (var prop in properties)
                                {
                                    command.Parameters.AddWithValue("@" + prop.Name, prop.GetValue(record));
                                }
                                command.ExecuteNonQuery();
                            }

                            CloseConnection();
                            Console.WriteLine("Record inserted successfully");
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error inserting record: " + ex.Message);
                }
            }
            finally
            {
                // Closes on every path, including the one where RecordExists found a match and
                // nothing was opened here.
                CloseConnection();
            }
        }


        /// <summary>
        /// Counts rows in tableName whose columns equal the given values and reports whether any
        /// exist. Pairs with a null name are left out of both the WHERE clause and the parameters.
        /// Any error, including the argument check, is logged and returns false, so to InsertRecord
        /// a failed check looks the same as no match and the insert goes ahead.
        /// </summary>
        private bool RecordExists(string tableName, params (string PropertyName, object Value)[] properties)
        {




            try
            {
                // Validate parameters
                string whereClause = null;
                if (string.IsNullOrEmpty(tableName) || properties == null || properties.Length == 0)
                {
                    // Thrown inside the outer try, so the outer catch turns it into a false result
                    // instead of letting it reach the caller.
                    throw new ArgumentNullException("tableName, record, or properties", "Table name, record, and at least one property must be provided.");
                }

                try
                {
                    // Open the determined connection
                    OpenConnection();

                    // Build the WHERE clause dynamically based on provided properties

                    if (properties[1].Item1 != null)
                    {
                        // The second pair's name picks the joiner. With ("SKU","A1") and
                        // ("FNSKU","X9") this gives "SKU = @SKU AND FNSKU = @FNSKU"; with
                        // ("SKU","A1") and (null,"") only one condition survives the filter, so
                        // joining with "" gives "SKU = @SKU".
                        whereClause = string.Join(" AND ", properties.Where(p => p.PropertyName != null).Select(p => $"{p.PropertyName} = @{p.PropertyName}"));
                    }
                    else
                    {
                        whereClause = string.Join("", properties.Where(p => p.PropertyName != null).Select(p => $"{p.PropertyName} = @{p.PropertyName}"));
                    }



                    string query = $"SELECT COUNT(*) FROM {tableName} WHERE {whereClause}";

                    // Create a command using the determined connection
                    using (SQLiteCommand command = new SQLiteCommand(query, connection))
                    {
                        // Add parameters for each property
                        foreach (var (PropertyName, Value) in properties)
                        {
                            if (PropertyName != null)
                            {
                                // Adds a parameter only for the named pairs, matching the
                                // placeholders the clause above used.
                                command.Parameters.Add(new SQLiteParameter($"@{PropertyName}", Value));
                            }
                        }

                        // COUNT(*) always returns one row, so ExecuteScalar gives a number even
                        // when nothing matches.
                        int count = Convert.ToInt32(command.ExecuteScalar());
                        return count > 0;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error checking existence: " + ex.Message);
                    // Rethrown after logging, so the finally closes the connection and the outer
                    // catch returns false.
                    throw;
                }
                finally
                {
                    CloseConnection();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("General error in SKUExists method: " + ex.Message);
                return false;
            }
        }




        /// <summary>
        /// Reports whether tableName has any row with this FNSKU; the table name is spliced into
        /// the SQL and must have an FNSKU column. False means either no row or an error.
        /// </summary>
        public bool CheckSkuRunning(string sku, string tableName)
        {
            try
            {
                OpenConnection();
                string query = "SELECT COUNT(*) FROM " + tableName + " WHERE FNSKU = @FNSKU ";

                // Create a command using the determined connection
                using (SQLiteCommand command = new SQLiteCommand(query, connection))
                {
                    command.Parameters.AddWithValue("@FNSKU", sku);

                    int count = Convert.ToInt32(command.ExecuteScalar());
                    return count > 0;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error checking SKU existence: " + ex.Message);
                return false;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Reports whether MODELLogs already has a row with both this QR and this model number. A
        /// failed query also returns false.
        /// </summary>
        public bool checkCarton(string model_no, string QR)
        {
            try
            {
                OpenConnection();
                string query = "SELECT COUNT(*) FROM MODELLogs WHERE QR = @QR and MODEL_NO = @MODEL_NO";

                // Create a command using the determined connection
                using (SQLiteCommand command = new SQLiteCommand(query, connection))
                {
                    command.Parameters.AddWithValue("@MODEL_NO", model_no);
                    command.Parameters.AddWithValue("@QR", QR);

                    int count = Convert.ToInt32(command.ExecuteScalar());
                    return count > 0;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error checking SKU existence: " + ex.Message);
                return false;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Returns the largest id in DailyLogs. On an empty table ExecuteScalar gives null and
        /// Convert.ToInt32(null) gives 0, so 0 means no rows and -1 means the query failed. SQLite
        /// column names ignore case, so this id is the same column the upload code reads as Id.
        /// </summary>
        public int GetLastRecord()
        {
            try
            {
                OpenConnection();
                // Define the query to select the primary key of the last record
                string query = "SELECT id FROM DailyLogs ORDER BY id DESC LIMIT 1;";

                // Create a command using the determined connection
                using (SQLiteCommand command = new SQLiteCommand(query, connection))
                {

                    int count = Convert.ToInt32(command.ExecuteScalar());
                    return count;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error retrieving the last record id: " + ex.Message);
                return -1;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Writes cartonValue into WRONG_CARTON of the row with this id. Given the result of
        /// GetLastRecord it tags the newest DailyLogs row; with 0 or -1 from that method no row
        /// matches and false is returned.
        /// </summary>
        public bool UpdateCartonValue(string cartonValue, int lastId)
        {
            try
            {
                OpenConnection();
                // Define the query to update the carton value for the record with the provided primary key
                string query = "UPDATE DailyLogs SET WRONG_CARTON = @cartonValue WHERE id = @id;";

                // Create a command using the determined connection
                using (SQLiteCommand command = new SQLiteCommand(query, connection))
                {
                    // Add parameters to the command
                    command.Parameters.AddWithValue("@cartonValue", cartonValue);
                    command.Parameters.AddWithValue("@id", lastId);

                    // Execute the update query
                    int rowsAffected = command.ExecuteNonQuery();

                    // Return true if the update was successful (1 row was affected), otherwise false
                    return rowsAffected > 0;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error updating carton value: " + ex.Message);
                return false; // Return false if an exception occurs
            }
            finally
            {
                CloseConnection();
            }
        }



        /// <summary>
        /// Reads every SKUlogs row into SKULog objects, turning NULL text into empty strings, NULL
        /// numbers into 0, a NULL date into DateTime.MinValue and a NULL marketplace into "NA".
        /// Errors are swallowed: the list holds whatever rows were read before the failure,
        /// possibly none, and a column missing from the table makes the first row fail.
        /// </summary>
        public List<SKULog> showData()
        {
            List<SKULog> skuList = new List<SKULog>();

            try
            {
                {
                    OpenConnection();
                    string query = "SELECT * FROM SKUlogs";
                    using (SQLiteCommand command = new SQLiteCommand(query, connection))
                    {
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                SKULog sku = new SKULog
                                {
                                    SKU = reader["SKU"] != DBNull.Value ? reader["SKU"].ToString() : string.Empty,
                                    FNSKU = reader["FNSKU"] != DBNull.Value ? reader["FNSKU"].ToString() : string.Empty,
                                    SYS_IP = reader["SYS_IP"] != DBNull.Value ? reader["SYS_IP"].ToString() : string.Empty,
                                    Title = reader["Title"] != DBNull.Value ? reader["Title"].ToString() : string.Empty,
                                    NetWeightKg = reader["NetWeightKg"] != DBNull.Value ? Convert.ToDouble(reader["NetWeightKg"]) : 0,
                                    Colour = reader["Colour"] != DBNull.Value ? reader["Colour"].ToString() : string.Empty,
                                    ModelNo = reader["ModelNo"] != DBNull.Value ? reader["ModelNo"].ToString() : string.Empty,
                                    Size = reader["Size"] != DBNull.Value ? reader["Size"].ToString() : string.Empty,
                                    RECORD_DATE = reader["RECORD_DATE"] != DBNull.Value ? Convert.ToDateTime(reader["RECORD_DATE"]) : DateTime.MinValue,
                                    USER_ID = reader["USER_ID"] != DBNull.Value ? reader["USER_ID"].ToString() : string.Empty,
                                    ItemsPerBox = reader["ItemsPerBox"] != DBNull.Value ? Convert.ToInt32(reader["ItemsPerBox"]) : 0,
                                    MARKET_PLACE = reader["MARKET_PLACE"] != DBNull.Value ? reader["MARKET_PLACE"].ToString() : "NA"
                                };

                                skuList.Add(sku);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                CloseConnection();
            }

            return skuList;
        }

        /// <summary>
        /// Deletes SKUlogs rows for this FNSKU whose marketplace equals market_place or is NULL, so
        /// a row saved without a marketplace is removed whichever marketplace is passed. Unlike
        /// most methods here it has no try block, so an exception reaches the caller before
        /// CloseConnection runs.
        /// </summary>
        public void DeleteRow(string FNSKU, string market_place)
        {
            OpenConnection();
            string query = "DELETE FROM SKUlogs WHERE FNSKU = @fnsku AND(MARKET_PLACE = @MARKET_PLACE OR MARKET_PLACE IS NULL)";
            using (SQLiteCommand cmd = new SQLiteCommand(query, connection))
            {
                cmd.Parameters.AddWithValue("@fnsku", FNSKU);
                cmd.Parameters.AddWithValue("@MARKET_PLACE", market_place);
                cmd.ExecuteNonQuery();
            }
            CloseConnection();
        }

        /// <summary>
        /// Newest first by RECORD_DATE. As in showData, a NULL weight or date reads as 0 or
        /// DateTime.MinValue.
        /// </summary>
        public List<MODELLog> showModelData()
        {
            List<MODELLog> skuList = new List<MODELLog>();

            try
            {
                {
                    OpenConnection();
                    string query = "SELECT MODEL_NO,QR,LIVE_WEIGHT,SYS_IP,RECORD_DATE,USER_ID , PC_NAME , MARKET_PLACE FROM MODELLogs order by RECORD_DATE desc ";
                    using (SQLiteCommand command = new SQLiteCommand(query, connection))
                    {
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // The text columns here are not null-checked; a NULL comes back as
                                // DBNull, whose ToString gives an empty string.
                                MODELLog sku = new MODELLog
                                {
                                    MODEL_NO = reader["MODEL_NO"].ToString(),
                                    QR = reader["QR"].ToString(),
                                    LIVE_WEIGHT = reader["LIVE_WEIGHT"] != DBNull.Value ? Convert.ToDecimal(reader["LIVE_WEIGHT"].ToString()) : 0,
                                    SYS_IP = reader["SYS_IP"].ToString(),
                                    RECORD_DATE = reader["RECORD_DATE"] != DBNull.Value ? Convert.ToDateTime(reader["RECORD_DATE"]) : DateTime.MinValue,
                                    USER_ID = reader["USER_ID"].ToString(),
                                    PC_NAME = reader["PC_NAME"].ToString(),
                                    MARKET_PLACE = reader["MARKET_PLACE"].ToString()
                                };

                                skuList.Add(sku);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                CloseConnection();
            }

            return skuList;
        }


        /// <summary>
        /// Counts the DailyLogs rows for this FNSKU that pass all three checks: neither wrong flag
        /// is set and LIVE_WEIGHT is above 0.121. A row weighing 0.121 is left out and one weighing
        /// 0.122 counts. Returns 0 when nothing matches or the query fails.
        /// </summary>
        public int FillCounts(string fnsku, string market_place)
        {
            int skuCount = 0;
            try
            {
                OpenConnection();

                string query = "";

                // "NA" is the same fallback that showData and the log readers use for a missing
                // marketplace, so this branch also counts rows whose MARKET_PLACE is NULL. LIKE
                // with no wildcards matches 'NA' without regard to case, so 'na' counts too.
                // SQLite column names ignore case, so is_weight_wrong here is the IS_WEIGHT_WRONG
                // column.
                if (market_place == "NA")
                {
                    query = @"SELECT COUNT(FNSKU) AS Total_item
              FROM DailyLogs
              WHERE is_weight_wrong = 0
              AND is_fnsku_wrong = 0
              AND FNSKU = @FNSKU
              AND LIVE_WEIGHT > 0.121
              AND (MARKET_PLACE IS NULL OR MARKET_PLACE LIKE 'NA')";

                }
                else
                {
                    // Any other marketplace must match exactly, and rows with a NULL marketplace
                    // are not counted.
                    query = @"SELECT COUNT(FNSKU) AS Total_item
              FROM DailyLogs
              WHERE is_weight_wrong = 0
              AND is_fnsku_wrong = 0
              AND FNSKU = @FNSKU
              AND LIVE_WEIGHT > 0.121
              AND MARKET_PLACE = @MARKET_PLACE";

                }
                using (SQLiteCommand command = new SQLiteCommand(query, connection))
                {
                    command.Parameters.AddWithValue("@FNSKU", fnsku);
                    command.Parameters.AddWithValue("@MARKET_PLACE", market_place);
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        // COUNT yields exactly one row, so this loop runs once and takes the
                        // total.
                        while (reader.Read())
                        {
                            skuCount = reader.GetInt32(0); // Assuming Total_items is the first column
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                CloseConnection();
            }

            return skuCount;
        }

        /// <summary>
        /// Counts the MODELLogs rows for this model whose LIVE_WEIGHT is above 0.121, the same
        /// threshold as FillCounts. Returns 0 when none match or the query fails.
        /// </summary>
        public int FillCarton(string modelNo)
        {
            int modelCount = 0;
            try
            {
                OpenConnection();
                string query = @"SELECT COUNT(MODEL_NO) AS Total_item FROM MODELLogs WHERE MODEL_NO = @MODEL_NO and LIVE_WEIGHT >  0.121";

                using (SQLiteCommand command = new SQLiteCommand(query, connection))
                {
                    command.Parameters.AddWithValue("@MODEL_NO", modelNo);
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            modelCount = reader.GetInt32(0); // Assuming Total_items is the first column
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                CloseConnection();
            }

            return modelCount;
        }

        /// <summary>
        /// Makes sure the folder and the database file exist; an existing file is left as it is,
        /// and CreateDirectory does nothing when the folder is already there. The connection string
        /// is recomputed from the same dbPath, so its value does not change, and the connection
        /// field already built from it is kept. Errors are only logged.
        /// </summary>
        public void CheckAndCreateDb()
        {
            try
            {
                // Create folder if it doesn't exist
                Directory.CreateDirectory(folderPath);

                // Connection string
                connectionString = $"Data Source={dbPath};Version=3;";
                // Create database file if it doesn't exist
                bool databaseCreated = File.Exists(dbPath);
                if (!databaseCreated)
                {
                    SQLiteConnection.CreateFile(dbPath);
                    Console.WriteLine("SQLite database created successfully");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error creating database: " + ex.Message);
            }
        }




        /// <summary>
        /// Brings a table in line with a column list. If tableName is missing it is created from
        /// SKULog.GetColumnsDefinition(columns); if it exists, each listed column not found by name
        /// is added with ALTER TABLE. Existing columns are never changed or dropped, so a type
        /// change in the list does not reach an existing table. The table name goes into the SQL
        /// text.
        /// </summary>
        public void CreateSKUlogTable(string tableName, List<SKULog.TableColumn> columns)
        {

            try
            {
                // Open the determined connection
                OpenConnection();

                // Check if the table exists
                string checkTableExistsQuery = $"SELECT name FROM sqlite_master WHERE type='table' AND name='{tableName}'";
                bool tableExists = false;

                // Create a command using the determined connection
                using (SQLiteCommand commandCheckTable = new SQLiteCommand(checkTableExistsQuery, connection))
                {
                    // Execute the command and check if it returns any rows
                    using (SQLiteDataReader readerCheckTable = commandCheckTable.ExecuteReader())
                    {
                        tableExists = readerCheckTable.HasRows;
                    }
                }

                // HasRows on the sqlite_master lookup is true only when a table with exactly this
                // name exists.
                if (!tableExists)
                {
                    // Table doesn't exist, create it
                    string createTableQuery = $"CREATE TABLE {tableName} ({SKULog.GetColumnsDefinition(columns)})";

                    using (SQLiteCommand commandCreateTable = new SQLiteCommand(createTableQuery, connection))
                    {
                        commandCreateTable.ExecuteNonQuery();
                    }

                    Console.WriteLine($"Table '{tableName}' created.");
                }
                else
                {
                    // Table exists, check if columns exist and add them if they don't

                    foreach (var column in columns)
                    {
                        // Check if the column exists
                        string checkColumnExistsQuery = $"PRAGMA table_info({tableName})";
                        bool columnExists = false;

                        using (SQLiteCommand commandCheckColumn = new SQLiteCommand(checkColumnExistsQuery, connection))
                        {
                            using (SQLiteDataReader readerCheckColumn = commandCheckColumn.ExecuteReader())
                            {
                                while (readerCheckColumn.Read())
                                {
                                    if (readerCheckColumn["name"].ToString() == column.Name)
                                    {
                                        columnExists = true;
                                        break;
                                    }
                                }
                            }
                        }

                        if (!columnExists)
                        {
                            // Column doesn't exist, add it
                            string addColumnQuery = $"ALTER TABLE {tableName} ADD COLUMN {column.Name} {column.DataType}";

                            // An ALTER that fails throws out of the loop to the catch, so the
                            // columns after it are not added until the next run.
                            using (SQLiteCommand commandAddColumn = new SQLiteCommand(addColumnQuery, connection))
                            {
                                commandAddColumn.ExecuteNonQuery();
                            }
                            Console.WriteLine($"Column '{column.Name}' added to table '{tableName}'.");
                        }
                    }
                }

                CloseConnection();
            }
            catch (Exception ex)

            {

                Console.WriteLine("Error creating or modifying table: " + ex.Message);
                CloseConnection();
            }
            finally
            {
                CloseConnection();
            }
        }


        /// <summary>
        /// Same create-or-extend steps as CreateSKUlogTable, using MODELLog.GetColumnsDefinition
        /// for a new table and adding listed columns that are missing from an existing one.
        /// </summary>
        public void CreateMODELlogTable(string tableName, List<MODELLog.TableColumn> columns)

        {


            try
            {
                // Open the determined connection
                OpenConnection();


                // Check if the table exists
                string checkTableExistsQuery = $"SELECT name FROM sqlite_master WHERE type='table' AND name='{tableName}'";
                bool tableExists = false;

                // Create a command using the determined connection
                using (SQLiteCommand commandCheckTable = new SQLiteCommand(checkTableExistsQuery, connection))
                {
                    // Execute the command and check if it returns any rows
                    using (SQLiteDataReader readerCheckTable = commandCheckTable.ExecuteReader())
                    {
                        tableExists = readerCheckTable.HasRows;
                    }
                }

                if (!tableExists)
                {
                    // Table doesn't exist, create it
                    string createTableQuery = $"CREATE TABLE {tableName} ({MODELLog.GetColumnsDefinition(columns)})";

                    using (SQLiteCommand commandCreateTable = new SQLiteCommand(createTableQuery, connection))
                    {
                        commandCreateTable.ExecuteNonQuery();
                    }

                    Console.WriteLine($"Table '{tableName}' created.");
                }
                else
                {
                    // Table exists, check if columns exist and add them if they don't

                    foreach (var column in columns)
                    {
                        // Check if the column exists
                        string checkColumnExistsQuery = $"PRAGMA table_info({tableName})";
                        // As in the other table methods, the existing names are reread for each
                        // column and compared exactly, and a failed ALTER ends the loop.
                        bool columnExists = false;

                        using (SQLiteCommand commandCheckColumn = new SQLiteCommand(checkColumnExistsQuery, connection))
                        {
                            using (SQLiteDataReader readerCheckColumn = commandCheckColumn.ExecuteReader())
                            {
                                while (readerCheckColumn.Read())
                                {
                                    if (readerCheckColumn["name"].ToString() == column.Name)
                                    {
                                        columnExists = true;
                                        break;
                                    }
                                }
                            }
                        }

                        if (!columnExists)
                        {
                            // Column doesn't exist, add it
                            string addColumnQuery = $"ALTER TABLE {tableName} ADD COLUMN {column.Name} {column.DataType}";

                            using (SQLiteCommand commandAddColumn = new SQLiteCommand(addColumnQuery, connection))
                            {
                                commandAddColumn.ExecuteNonQuery();
                            }
                            Console.WriteLine($"Column '{column.Name}' added to table '{tableName}'.");
                        }
                    }
                }

                CloseConnection();
            }
            catch (Exception ex)

            {

                Console.WriteLine("Error creating or modifying table: " + ex.Message);
                CloseConnection();
            }
            finally
            {
                CloseConnection();
            }
        }


        /// <summary>
        /// Same create-or-extend steps for the DailyLogs layout, with DailyLog.GetColumnsDefinition
        /// building the definition of a new table.
        /// </summary>
        public void CreateDailylogTable(string tableName, List<DailyLog.TableColumn> columns)
        {

            try
            {
                // Open the determined connection
                OpenConnection();

                // Check if the table exists
                string checkTableExistsQuery = $"SELECT name FROM sqlite_master WHERE type='table' AND name='{tableName}'";
                bool tableExists = false;

                // Create a command using the determined connection
                using (SQLiteCommand commandCheckTable = new SQLiteCommand(checkTableExistsQuery, connection))
                {
                    // Execute the command and check if it returns any rows
                    using (SQLiteDataReader readerCheckTable = commandCheckTable.ExecuteReader())
                    {
                        tableExists = readerCheckTable.HasRows;
                    }
                }

                if (!tableExists)
                {
                    // Table doesn't exist, create it
                    string createTableQuery = $"CREATE TABLE {tableName} ({DailyLog.GetColumnsDefinition(columns)})";

                    using (SQLiteCommand commandCreateTable = new SQLiteCommand(createTableQuery, connection))
                    {
                        commandCreateTable.ExecuteNonQuery();
                    }

                    Console.WriteLine($"Table '{tableName}' created.");
                }
                else
                {
                    // Table exists, check if columns exist and add them if they don't

                    foreach (var column in columns)
                    {
                        // Check if the column exists
                        string checkColumnExistsQuery = $"PRAGMA table_info({tableName})";
                        bool columnExists = false;

                        using (SQLiteCommand commandCheckColumn = new SQLiteCommand(checkColumnExistsQuery, connection))
                        {
                            using (SQLiteDataReader readerCheckColumn = commandCheckColumn.ExecuteReader())
                            {
                                while (readerCheckColumn.Read())
                                {
                                    if (readerCheckColumn["name"].ToString() == column.Name)
                                    {
                                        columnExists = true;
                                        break;
                                    }
                                }
                            }
                        }

                        if (!columnExists)
                        {
                            // Column doesn't exist, add it
                            string addColumnQuery = $"ALTER TABLE {tableName} ADD COLUMN {column.Name} {column.DataType}";

                            using (SQLiteCommand commandAddColumn = new SQLiteCommand(addColumnQuery, connection))
                            {
                                commandAddColumn.ExecuteNonQuery();
                            }
                            Console.WriteLine($"Column '{column.Name}' added to table '{tableName}'.");
                        }
                    }
                }

                CloseConnection();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error creating or modifying table: " + ex.Message);
                CloseConnection();
            }
            finally
            {
                CloseConnection();
            }
        }


        /// <summary>
        /// Creates or extends the tolerance table. A null or empty column list returns before the
        /// connection is opened. Unlike the other table methods, the table name is bound as a
        /// parameter in the existence check and quoted in the DDL, and a new table also gets a
        /// UNIQUE(FNSKU, MARKET_PLACE) constraint.
        /// </summary>
        public void CreateToleranceTable(string tableName, List<WeightTolerance.TableColumn> columns)
        {


            if (columns == null || columns.Count == 0)
            {
                Console.WriteLine("No columns provided to create the table.");
                return;
            }

            try
            {
                // Open the database connection
                OpenConnection();

                // Check if the table exists
                string checkTableQuery = "SELECT name FROM sqlite_master WHERE type='table' AND name=@tableName";
                bool tableExists = false;

                using (SQLiteCommand commandCheckTable = new SQLiteCommand(checkTableQuery, connection))
                {
                    commandCheckTable.Parameters.AddWithValue("@tableName", tableName); // Parameterized query

                    using (SQLiteDataReader readerCheckTable = commandCheckTable.ExecuteReader())
                    {
                        tableExists = readerCheckTable.HasRows; // Correct way to check if a table exists
                    }
                }

                if (!tableExists)
                {
                    // Table doesn't exist, create it
                    string createTableQuery = WeightTolerance.GetColumnsDefinition(columns);
                    // With a definition such as "FNSKU TEXT, MARKET_PLACE TEXT" the statement
                    // becomes CREATE TABLE "t" (FNSKU TEXT, MARKET_PLACE TEXT, UNIQUE(FNSKU,
                    // MARKET_PLACE)). The constraint is added only at creation; extending an
                    // existing table below never adds it, and without it
                    // InsertOrUpdateWeightTolerance has no (FNSKU, MARKET_PLACE) conflict to
                    // replace on.
                    createTableQuery = createTableQuery + ", UNIQUE(FNSKU, MARKET_PLACE)"; // Ensure uniqueness

                    string createQuery = $"CREATE TABLE \"{tableName}\" ({createTableQuery})";

                    using (SQLiteCommand commandCreateTable = new SQLiteCommand(createQuery, connection))
                    {
                        commandCreateTable.ExecuteNonQuery();
                    }

                    Console.WriteLine($"Table '{tableName}' created with UNIQUE constraint on (FNSKU, MARKET_PLACE).");
                }
                else
                {
                    // Table exists, check for missing columns
                    List<string> existingColumns = new List<string>();

                    // Fetch existing columns
                    string checkColumnQuery = $"PRAGMA table_info(\"{tableName}\")";
                    // Existing names are read once here, before any column is added, rather than
                    // once per column.
                    using (SQLiteCommand commandCheckColumn = new SQLiteCommand(checkColumnQuery, connection))
                    {
                        using (SQLiteDataReader readerCheckColumn = commandCheckColumn.ExecuteReader())
                        {
                            while (readerCheckColumn.Read())
                            {
                                existingColumns.Add(readerCheckColumn["name"].ToString());
                            }
                        }
                    }

                    // Add missing columns
                    foreach (var column in columns)
                    {
                        if (!existingColumns.Contains(column.Name))
                        {
                            string addColumnQuery = $"ALTER TABLE \"{tableName}\" ADD COLUMN {column.Name} {column.DataType}";

                            using (SQLiteCommand commandAddColumn = new SQLiteCommand(addColumnQuery, connection))
                            {
                                commandAddColumn.ExecuteNonQuery();
                            }

                            Console.WriteLine($"Column '{column.Name}' added to table '{tableName}'.");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error creating or modifying table: " + ex.Message);
            }
            finally
            {
                CloseConnection();
            }
        }








        /// <summary>
        /// Reads every MODELLogs row into MODELLog objects without opening the connection, so the
        /// caller must open it first, as postDataAsyncCarton does. While reading, it raises
        /// lastReadCartonLogId to the largest Id seen. Errors are logged and rethrown.
        /// </summary>
        public async Task<List<MODELLog>> GetAllLogsFromDatabaseAsyncCarton()
        {
            List<MODELLog> logs = new List<MODELLog>();

            try
            {
                using (SQLiteCommand command = new SQLiteCommand("SELECT * FROM MODELLogs", connection))
                {
                    using (var reader = await command.ExecuteReaderAsync())
                    {
                        while (await reader.ReadAsync())
                        {
                            // Needs an Id column; a NULL Id makes Convert.ToInt64 throw, which
                            // ends the read. Math.Max keeps the mark from an earlier read if that
                            // one was higher.
                            lastReadCartonLogId = Math.Max(lastReadCartonLogId, Convert.ToInt64(reader["Id"]));
                            // Missing values get fallbacks that the upload JSON then carries: null
                            // for QR, SYS_IP and USER_ID, DateTime.MinValue for the date, 0 for
                            // the weight, "0" for the model, "PC NAME NOT FOUND" for the PC name
                            // and "NA" for the marketplace. RECORD_DATE is parsed from its text
                            // form with DateTime.Parse.
                            var log = new MODELLog
                            {

                                QR = reader["QR"] is DBNull ? null : reader["QR"].ToString(),

                                RECORD_DATE = reader["RECORD_DATE"] is DBNull ? DateTime.MinValue : DateTime.Parse(reader["RECORD_DATE"].ToString()),
                                SYS_IP = reader["SYS_IP"] is DBNull ? null : reader["SYS_IP"].ToString(),
                                USER_ID = reader["USER_ID"] is DBNull ? null : reader["USER_ID"].ToString(),
                                LIVE_WEIGHT = reader["LIVE_WEIGHT"] is DBNull ? 0 : Convert.ToDecimal(reader["LIVE_WEIGHT"].ToString()),
                                MODEL_NO = reader["MODEL_NO"] is DBNull ? "0" : reader["MODEL_NO"].ToString(),
                                PC_NAME = reader["PC_NAME"] is DBNull ? "PC NAME NOT FOUND" : reader["PC_NAME"].ToString(),
                                MARKET_PLACE = reader["MARKET_PLACE"] is DBNull ? "NA" : reader["MARKET_PLACE"].ToString()
                            };

                            logs.Add(log);
                        }
                    }
                }

                return logs;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error in GetAllLogsFromDatabaseAsync: " + ex.Message);
                // Rethrown so that postDataAsyncCarton's catch shows the message and skips both
                // the post and the delete.
                throw;
            }
        }


        /// <summary>
        /// Reads every DailyLogs row without opening the connection; postDataAsync opens it
        /// beforehand. lastReadLogId is raised to the largest Id read, which
        /// DeleteAllLogsFromDatabase later uses as its limit.
        /// </summary>
        public async Task<List<DailyLog>> GetAllLogsFromDatabaseAsync()
        {
            List<DailyLog> logs = new List<DailyLog>();

            try
            {
                using (SQLiteCommand command = new SQLiteCommand("SELECT * FROM DailyLogs", connection))
                {
                    using (var reader = await command.ExecuteReaderAsync())
                    {
                        while (await reader.ReadAsync())
                        {
                            lastReadLogId = Math.Max(lastReadLogId, Convert.ToInt64(reader["Id"]));
                            // The flags come from SQLite integers through Convert.ToBoolean, so 1
                            // gives true and 0 gives false. A NULL flag reads as false, a NULL
                            // weight as 0, a NULL model as "0" and a NULL marketplace as "NA",
                            // while other NULL text stays null.
                            var log = new DailyLog
                            {
                                FNSKU = reader["FNSKU"] is DBNull ? null : reader["FNSKU"].ToString(),
                                RECORD_DATE = reader["RECORD_DATE"] is DBNull ? DateTime.MinValue : DateTime.Parse(reader["RECORD_DATE"].ToString()),
                                SYS_IP = reader["SYS_IP"] is DBNull ? null : reader["SYS_IP"].ToString(),
                                USER_ID = reader["USER_ID"] is DBNull ? null : reader["USER_ID"].ToString(),
                                LIVE_WEIGHT = reader["LIVE_WEIGHT"] is DBNull ? 0 : Convert.ToDecimal(reader["LIVE_WEIGHT"].ToString()),
                                WRONG_FNSKU = reader["WRONG_FNSKU"] is DBNull ? null : reader["WRONG_FNSKU"].ToString(),
                                IS_WEIGHT_WRONG = reader["IS_WEIGHT_WRONG"] is DBNull ? false : Convert.ToBoolean(reader["IS_WEIGHT_WRONG"]),
                                IS_FNSKU_WRONG = reader["IS_FNSKU_WRONG"] is DBNull ? false : Convert.ToBoolean(reader["IS_FNSKU_WRONG"]),
                                NET_WEIGHT = reader["NET_WEIGHT"] is DBNull ? 0 : Convert.ToDecimal(reader["NET_WEIGHT"].ToString()),
                                MODEL_NO = reader["MODEL_NO"] is DBNull ? "0" : reader["MODEL_NO"].ToString(),
                                WRONG_CARTON = reader["WRONG_CARTON"] is DBNull ? null : reader["WRONG_CARTON"].ToString(),
                                MARKET_PLACE = reader["MARKET_PLACE"] != DBNull.Value ? reader["MARKET_PLACE"].ToString() : "NA",
                                PC_NAME = reader["PC_NAME"] is DBNull ? null : reader["PC_NAME"].ToString()
                            };

                            logs.Add(log);
                        }
                    }
                }

                return logs;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error in GetAllLogsFromDatabaseAsync: " + ex.Message);
                // Rethrown so that postDataAsync's catch shows it and nothing is posted or
                // deleted.
                throw;
            }
        }

        /// <summary>
        /// Projects each log into an anonymous object, so the JSON carries exactly these thirteen
        /// fields under these names and in this order, whatever else DailyLog holds. An empty list
        /// serializes to an empty JSON array; Formatting.Indented only adds whitespace.
        /// </summary>
        public string ConvertLogsToJson(List<DailyLog> logs)
        {
            var formattedLogs = logs.Select(log => new
            {
                FNSKU = log.FNSKU,
                RECORD_DATE = log.RECORD_DATE,
                SYS_IP = log.SYS_IP,
                USER_ID = log.USER_ID,
                LIVE_WEIGHT = log.LIVE_WEIGHT,
                WRONG_FNSKU = log.WRONG_FNSKU,
                IS_WEIGHT_WRONG = log.IS_WEIGHT_WRONG,
                IS_FNSKU_WRONG = log.IS_FNSKU_WRONG,
                NET_WEIGHT = log.NET_WEIGHT,
                MODEL_NO = log.MODEL_NO,
                WRONG_CARTON = log.WRONG_CARTON,
                MARKET_PLACE = log.MARKET_PLACE,
                PC_NAME = log.PC_NAME
            }).ToList();

            var json = JsonConvert.SerializeObject(formattedLogs, Formatting.Indented);
            return json;
        }

        /// <summary>
        /// Same projection for carton logs, with eight fields; postDataAsyncCarton sends the result
        /// as the request body.
        /// </summary>
        public string ConvertLogsToJsonCarton(List<MODELLog> logs)
        {
            var formattedLogs = logs.Select(log => new
            {
                MODEL_NO = log.MODEL_NO,
                QR = log.QR,
                RECORD_DATE = log.RECORD_DATE,
                SYS_IP = log.SYS_IP,
                USER_ID = log.USER_ID,
                LIVE_WEIGHT = log.LIVE_WEIGHT,
                PC_NAME = log.PC_NAME,
                MARKET_PLACE = log.MARKET_PLACE
            }).ToList();

            var json = JsonConvert.SerializeObject(formattedLogs, Formatting.Indented);
            return json;
        }
        /// <summary>
        /// Clears DailyLogs up to the last row read, inside one transaction, so a failure leaves
        /// every row in place. Errors are rethrown to the caller.
        /// </summary>
        public void DeleteAllLogsFromDatabase()
        {
            OpenConnection();
            using (SQLiteTransaction transaction = connection.BeginTransaction())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand("DELETE FROM DailyLogs WHERE Id <= @lastId", connection))
                    {
                        // The limit comes from the last GetAllLogsFromDatabaseAsync call on this
                        // instance. If none has run it is still 0, and only rows with an Id of 0
                        // or less are removed.
                        command.Parameters.AddWithValue("@lastId", lastReadLogId);
                        command.ExecuteNonQuery();
                    }
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error deleting logs: " + ex.Message);
                    // Rolling back before the close undoes a partial delete; the finally then
                    // closes again, which has no further effect.
                    transaction.Rollback();
                    CloseConnection();
                    throw;
                }
                finally
                {
                    CloseConnection();
                }
            }
        }
        /// <summary>
        /// Clears MODELLogs up to lastReadCartonLogId in one transaction, rolling back and
        /// rethrowing on error. Each table has its own mark, so a carton upload never deletes
        /// DailyLogs rows, and the reverse.
        /// </summary>
        public void DeleteAllLogsFromDatabaseCarton()
        {
            OpenConnection();
            using (SQLiteTransaction transaction = connection.BeginTransaction())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand("DELETE FROM MODELLogs WHERE Id <= @lastId", connection))
                    {
                        command.Parameters.AddWithValue("@lastId", lastReadCartonLogId);
                        command.ExecuteNonQuery();
                    }
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error deleting logs: " + ex.Message);
                    transaction.Rollback();
                    CloseConnection();
                    throw;
                }
                finally
                {
                    CloseConnection();
                }
            }
        }

        /// <summary>
        /// The order matters. Open, because the reader does not open the connection. Read all logs,
        /// then close before the upload so the network call does not hold the connection. Delete
        /// local rows only after a success status, so a rejected post keeps the logs for another
        /// attempt. async void means callers cannot await this, so its errors are shown here.
        /// </summary>
        public async void postDataAsync()
        {
            using HttpClient client = new HttpClient();
            // HttpClient's default timeout is 100 seconds; this raises it to five minutes. When it
            // runs out, PostAsync throws and the catch below reports it with the logs still
            // stored.
            client.Timeout = TimeSpan.FromMinutes(5);

            // Call GetAllLogsFromDatabaseAsync to load logs
            OpenConnection();
            try
            {
                var logs = await GetAllLogsFromDatabaseAsync();
                // An empty table means no request is sent at all.
                if (logs.Count > 0)
                {
                    // Closed before the upload; the finally closes it on the other paths.
                    CloseConnection();
                    string jsonData = ConvertLogsToJson(logs);
                    var content = new StringContent(jsonData, Encoding.UTF8, "application/json");
                    // Only the status code decides whether the local rows are deleted.
                    var response = await client.PostAsync(SERVER_URL, content);
                    if (response.IsSuccessStatusCode)
                    {
                        var responseString = await response.Content.ReadAsStringAsync();
                        // If the delete throws, the catch shows its error even though the server
                        // accepted the data, and the rows stay, so the next upload sends them
                        // again.
                        DeleteAllLogsFromDatabase();
                        MessageBox.Show("DATA POSTED SUCCESSFULLY ! ");
                        // Every path, including the catch, sets btn_post_data.Enabled back to
                        // true.
                        _mainForm.btn_post_data.Enabled = true;

                    }
                    else
                    {
                        MessageBox.Show("ERROR POSTING DATA ! ");
                        _mainForm.btn_post_data.Enabled = true;
                    }
                }
                else
                {
                    MessageBox.Show("NO DATA FOUND ! ");
                    _mainForm.btn_post_data.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error: " + ex.Message);
                _mainForm.btn_post_data.Enabled = true;
            }
            finally
            {
                // Closing here covers the empty and exception paths, where the connection may
                // still be open from before the read.
                CloseConnection();
            }
        }

        /// <summary>
        /// Uploads MODELLogs the way postDataAsync uploads DailyLogs: open, read with the Id mark,
        /// close, post to SERVER_URL_CARTON, and delete up to the mark only on a success status. It
        /// shows a message box only when an exception occurs. Success, a rejected post and an empty
        /// table all end silently with btn_post_data enabled again, the same button the DailyLogs
        /// upload uses.
        /// </summary>
        public async void postDataAsyncCarton()
        {
            using HttpClient client = new HttpClient();
            client.Timeout = TimeSpan.FromMinutes(5);

            // Call GetAllLogsFromDatabaseAsyncCarton to load logs
            OpenConnection();
            try
            {
                var logs = await GetAllLogsFromDatabaseAsyncCarton();
                if (logs.Count > 0)
                {
                    // Closed before the network call, as in postDataAsync.
                    CloseConnection();
                    string jsonData = ConvertLogsToJsonCarton(logs);
                    var content = new StringContent(jsonData, Encoding.UTF8, "application/json");
                    var response = await client.PostAsync(SERVER_URL_CARTON, content);
                    if (response.IsSuccessStatusCode)
                    {
                        var responseString = await response.Content.ReadAsStringAsync();
                        // A delete failure is rethrown into the catch below, so its message is
                        // shown and the posted rows stay for the next upload.
                        DeleteAllLogsFromDatabaseCarton();
                        _mainForm.btn_post_data.Enabled = true;

                    }
                    else
                    {
                        _mainForm.btn_post_data.Enabled = true;
                    }
                }
                else
                {
                    _mainForm.btn_post_data.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error: " + ex.Message);
                _mainForm.btn_post_data.Enabled = true;
            }
            finally
            {
                CloseConnection();
            }
        }
    }
}
