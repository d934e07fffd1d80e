using System;
using System.Data.SQLite;
using System.IO;
using System.Threading.Tasks;

namespace DRAMEVAN.SQLiteDb
{
    /// <summary>
    /// Opens connections to DRAMEVAN.db in the common documents folder's DRAMEVAN folder. SQLite
    /// creates the file on the first open; the folder is created here when missing.
    /// </summary>
    public class SqLiteConnectionFactory
    {
        private static readonly string folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), "DRAMEVAN");
        private static readonly string connectionString = $"Data Source={Path.Combine(folderPath, "DRAMEVAN.db")};Version=3;";

        public SqLiteConnectionFactory()
        {
            Directory.CreateDirectory(folderPath);
        }

        public SQLiteConnection CreateOpenConnection()
        {
            var connection = new SQLiteConnection(connectionString);
            connection.Open();
            return connection;
        }

        public async Task<SQLiteConnection> CreateOpenConnectionAsync()
        {
            var connection = new SQLiteConnection(connectionString);
            await connection.OpenAsync();
            return connection;
        }
    }
}
