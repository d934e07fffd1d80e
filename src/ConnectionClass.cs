/*
 * Holds MySQL connection settings and three base URLs that end in a query parameter awaiting a
 * value, and wraps opening and closing a caller-supplied MySqlConnection so failures show in a
 * message box instead of being thrown.
 */
using MySql.Data.MySqlClient;
using System;
using System.Data.SQLite;
using System.Windows.Forms;

namespace DRAMEVAN
{
    internal class ConnectionClass
    {
        public string connectionString = "Server=192.168.90.75;Database=world;Uid=<user>;Pwd=<password>";
        public string SERVER_URL = "https://catalog.example/cosmos/rest/website/product-detail?data=";
        public string SERVER_URL_CONTAINER = "https://catalog.example/cosmos/rest/get-container-items?containerNo=";
        public string SERVER_URL_MODEL_NO = "https://catalog.example/cosmos/rest/get-product-details?modelNo=";

        /// <summary>
        /// Any exception from Open is caught and shown, so the caller gets no exception and must
        /// check the connection's State before use.
        /// </summary>
        public void OpenConnectionMysql(MySqlConnection connection)
        {
            try
            {
                connection.Open();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error opening connection: " + ex.Message);
            }
        }
        public void CloseConnectionMysql(MySqlConnection connection)
        {
            try
            {
                connection.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error opening connection: " + ex.Message);
            }
        }
    }
}
