/*
 * Holds MySQL connection settings in public string fields and opens or closes a MySqlConnection
 * passed in by the caller. Failures are printed to the console instead of thrown, so the caller
 * has to check the connection's State itself.
 */
using System;
using MySql.Data.MySqlClient;

namespace DRAMEVAN
{
    class ConnectionClass
    {
        public string connectionString;
        public string SERVER_URL;

        public string SERVER_URL_CONTAINER;
        public void OpenConnectionMysql(MySqlConnection connection)
        {
            try
            {
                connection.Open();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error opening database connection: " + ex.Message);
            }
        }

        public void CloseConnectionMysql(MySqlConnection connection)
        {
            try
            {
                // The using block disposes the connection after closing it, so the same object
                // cannot be opened again.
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
    }


}
