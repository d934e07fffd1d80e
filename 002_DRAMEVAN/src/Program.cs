using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using MaterialSkin;
using MaterialSkin.Controls;
using System.Net.Http;
using MySql.Data.MySqlClient;
using MySqlX.XDevAPI.Relational;

namespace DRAMEVAN
{
    static class Program
    {

        public static string filePath = AppDomain.CurrentDomain.BaseDirectory + @"config.properties";
        public static string username;
        [DllImport("kernel32.dll")]
        static extern IntPtr GetConsoleWindow();
        [DllImport("user32.dll")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        public static bool CheckContainer = false;


        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            Debug.WriteLine("Waiting for database setup checks..");
            // Creates the tables before any form opens, so a SQLite failure shows up before the UI
            // starts.
            LiteDbClass db = new LiteDbClass();
            db.CheckAndCreateDb();
            Debug.WriteLine("DRAMEVAN app started..");

            // Hide the console window
            var handle = GetConsoleWindow();
            // 0 is SW_HIDE. Without a console the handle is zero and nothing is hidden.
            ShowWindow(handle, 0);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Only LoginForm is started here; the application exits when its message loop ends.
            Application.Run(new LoginForm());

          
        }
    }
}
