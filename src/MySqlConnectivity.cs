/*
 * Records that a named PC is active by writing the current local time into its row in a remote
 * MySQL line table. If no row exists, it inserts one with blank site, department and floor.
 * Reachability is tested first with a ping, and the method returns quietly when the ping fails.
 * Each call opens its own connection, counts the matching rows, then updates or inserts on that
 * same connection.
 */
using MySql.Data.MySqlClient;
using System;

namespace DRAMEVAN
{
    internal class MySqlConnectivity
    {
        private readonly string connectionString = $"server=db.example;user=itemVerification;password=<password>;database=item_verification_system";
        public void UpdateClientActivity(string pcName)
        {
            // The ping goes to a public address, not the database host, so Open can still throw
            // when the database is unreachable.
            if (!IsInternetAvailable()) return; // Prevent errors if no internet

            using (MySqlConnection conn = new MySqlConnection(connectionString))
            {
                conn.Open();

                // Check if PC exists in the database
                long count = 0;
                string checkQuery = "SELECT COUNT(*) FROM dramevan_line WHERE line_name = @pcName";
                using (MySqlCommand checkCmd = new MySqlCommand(checkQuery, conn))
                {
                    checkCmd.Parameters.AddWithValue("@pcName", pcName);
                    count = Convert.ToInt64(checkCmd.ExecuteScalar()); // Convert since ExecuteScalar might return a long
                }

                // The time is local and formatted as text on a 24-hour clock, so 2 PM is written
                // as 14:00:00.
                string currentDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                // Any count above zero takes the update branch, and the UPDATE changes every row
                // with that line name, not just one.
                if (count > 0)
                {
                    // If exists, update last_client_activity
                    string updateQuery = "UPDATE dramevan_line SET last_client_activity = @date WHERE line_name = @pcName";
                    using (MySqlCommand updateCmd = new MySqlCommand(updateQuery, conn))
                    {
                        updateCmd.Parameters.AddWithValue("@pcName", pcName);
                        updateCmd.Parameters.AddWithValue("@date", currentDateTime);
                        updateCmd.ExecuteNonQuery();
                    }
                }
                else
                {
                    // If not exists, insert new record
                    string insertQuery = @"
                INSERT INTO dramevan_line 
                (line_name, site, department, floor, device_type, status, last_client_activity, created_at, department_id) 
                VALUES (@pcName, '', '', '', 'PC', 1, @date, @date, 0)";

                    // A new row is typed PC with status 1 and department id 0, and its activity
                    // and creation times are set to the same moment.
                    using (MySqlCommand insertCmd = new MySqlCommand(insertQuery, conn))
                    {
                        insertCmd.Parameters.AddWithValue("@pcName", pcName);
                        insertCmd.Parameters.AddWithValue("@date", currentDateTime);
                        insertCmd.ExecuteNonQuery();
                    }
                }
            }
        }

        private bool IsInternetAvailable()
        {
            try
            {
                using (System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping())
                {
                    // A failed reply or any exception counts as offline, and each check can wait
                    // up to three seconds.
                    System.Net.NetworkInformation.PingReply reply = ping.Send("8.8.8.8", 3000);
                    return reply.Status == System.Net.NetworkInformation.IPStatus.Success;
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
