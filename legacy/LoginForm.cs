/*
 * Login window that keeps static credential fields and a config file path. It probes internet
 * access to decide whether the cb_Cont checkbox can be used.
 */
using MaterialSkin.Controls;
using Microsoft.VisualBasic.FileIO;
using MySqlX.XDevAPI.Relational;
using System;
using System.Drawing;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows.Forms;


namespace DRAMEVAN
{
    public partial class LoginForm : MaterialForm
    {
        public static string filePath = AppDomain.CurrentDomain.BaseDirectory + @"config.properties";
        public static string username;
        public static string password;

        public bool bool_cb_cont = false;


        /// <summary>
        /// Designer components are released only on an explicit Dispose, not from a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Any exception marks ping_btn red and disables cb_Cont. This covers a DNS failure, a
        /// timeout, and a non-success status, which GetStringAsync raises as an exception. The
        /// response body itself is ignored.
        /// </summary>
        private async Task CheckConnectivityAsync()
        {
            try
            {

                using (var httpClient = new HttpClient())
                {
                    await httpClient.GetStringAsync("http://connectivity.example/ping.txt");
                }

                ping_btn.ForeColor = Color.Green;
                
                cb_Cont.Enabled = true;
                Console.WriteLine("Internet connectivity detected");
            }
            catch (Exception)
            {
                ping_btn.ForeColor = Color.Red;
                cb_Cont.Enabled = false;
                Console.WriteLine("No internet connectivity");
            }
        }
    }
}
