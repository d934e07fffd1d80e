using System;
using System.IO;

namespace DRAMEVAN
{
    /// <summary>
    /// Appends timestamped lines to DRAMEVAN.log beside the local database. Logging never throws,
    /// so a failed write cannot break the caller.
    /// </summary>
    public static class AppLogger
    {
        private static readonly string _logPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), "DRAMEVAN", "DRAMEVAN.log");
        private static readonly object _lock = new object();

        public static void Info(string message) => Write("INFO", message);

        public static void Error(string message) => Write("ERROR", message);

        public static void Error(string message, Exception exception) => Write("ERROR", message + Environment.NewLine + exception);

        private static void Write(string level, string message)
        {
            try
            {
                lock (_lock)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(_logPath));
                    File.AppendAllText(_logPath, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {level} {message}{Environment.NewLine}");
                }
            }
            catch (Exception)
            {
                // Nowhere left to report it.
            }
        }
    }
}
