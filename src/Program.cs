using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Net.Http;
using MySql.Data.MySqlClient;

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
            SQLiteDb.SqLiteDb db = new SQLiteDb.SqLiteDb();
            db.InitializeDatabase();
            Debug.WriteLine("DRAMEVAN app started..");

            // Hide the console window
            try
            {
                var handle = GetConsoleWindow();
                // 0 is SW_HIDE. Without a console the handle is zero and nothing is hidden.
                ShowWindow(handle, 0);
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                // A host without kernel32/user32 has no console window to hide.
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // A newer published version is downloaded first; once its installer is started this
            // version ends, otherwise it keeps running.
            UpdateInfo? update = UpdateService.GetNewerVersionAsync().GetAwaiter().GetResult();
            if (update != null)
            {
                using var updateForm = new UpdateDownloadForm(update);
                updateForm.ShowDialog();
                if (updateForm.InstallerStarted)
                    return;
            }

            // The login window and the main window take turns as the context's main form; the
            // application exits when the current one is closed.
            var context = new ApplicationContext();
            void ShowLogin()
            {
                var loginForm = new LoginForm();
                loginForm.LoginSuccess += userName =>
                {
                    var mainForm = new MainForm(userName);
                    mainForm.Logout += () =>
                    {
                        ShowLogin();
                        mainForm.Close();
                    };
                    context.MainForm = mainForm;
                    mainForm.Show();
                    // Closed after the login click has finished and enabled the form again; Mono
                    // ignores Close on a disabled form.
                    loginForm.BeginInvoke(new Action(loginForm.Close));
                };
                context.MainForm = loginForm;
                loginForm.Show();
            }
            ShowLogin();
            Application.Run(context);
        }
    }
}
