/*
 * Compares the version text from the server with the running assembly's version and asks whether
 * to update when they differ. Yes starts the updater at once; No waits five minutes and then
 * starts it anyway. Starting the updater launches an external program from a fixed path and then
 * ends this process.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DRAMEVAN
{
    internal class Updater
    {
        private SoftwareVersionUtility SoftwareVersionUtility = new SoftwareVersionUtility();

        public string SVNversion;
        public string Softwareversion;


        public async Task CheckVersionAsync()
        {
            SVNversion = await SoftwareVersionUtility.CheckVersion();

            Softwareversion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

            if (SVNversion != Softwareversion)
            {
                DialogResult dialogResult = MessageBox.Show("A new version is available. Do you want to update now?", "Update Available", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dialogResult == DialogResult.Yes)
                {
                    await StartUpdateProcessAsync();
                }
                else
                {
                    // 300 seconds is five minutes; awaiting Task.Delay does not block the UI
                    // thread meanwhile.
                    await Task.Delay(TimeSpan.FromSeconds(300));
                    await StartUpdateProcessAsync();
                }
            }
        }

        public async Task StartUpdateProcessAsync()
        {
            try
            {
                // Start the DRAMEVAN Updater application
                string updaterPath = @"C:\Users\Public\Documents\DRAMEVAN\DRAMEVANUpdater.exe";
                var processStartInfo = new System.Diagnostics.ProcessStartInfo
                {
                    FileName = updaterPath,
                    UseShellExecute = false,


                };
                System.Diagnostics.Process.Start(processStartInfo);
                // Exit runs only if Process.Start succeeds. When launching fails, the catch shows
                // the error and the program keeps running.
                Environment.Exit(0); // Close the DRAMEVAN software
            }
            catch (Exception ex)
            {
                // Handle any exceptions that occur during the update process
                MessageBox.Show("Failed to start the update process: " + ex.Message, "Update Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
