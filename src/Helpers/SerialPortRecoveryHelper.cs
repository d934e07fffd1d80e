using DRAMEVAN.Services.WeightServices;
using System;
using System.Diagnostics;
using System.Management;
using System.Threading;
using System.Windows.Forms;

namespace DRAMEVAN.Helpers
{
    /// <summary>
    /// Recovers a locked scale port and relaunches the application.
    /// </summary>
    public static class SerialPortRecoveryHelper
    {
        /// <summary>
        /// When it succeeds, this call never returns because the process is killed. Failures are
        /// only shown to the user.
        /// </summary>
        public static void RefreshAppAndResetCom(WeightScaleReaderService weightScaleReaderService)
        {
            try
            {
                // 1. Try to force close dllhost.exe (COM Surrogate) which locks RS232 ports
                KillComSurrogate();

                // 2. We reload/refresh the service port mapping
                string? newPort = weightScaleReaderService.GetCompatiblePort(RJCP.IO.Ports.SerialPortStream.GetPortNames());
                
                // 3. Optional Device Manager Toggle (Requires Admin)
                if (!string.IsNullOrEmpty(newPort))
                {
                    // Toggling is skipped when no compatible port is found, but the restart still
                    // goes ahead.
                    ToggleComPort(newPort);
                }

                // 4. App Restart
                string appPath = Application.ExecutablePath;
                // The new instance is started before the current one is killed, so both run
                // briefly; a Kill skips normal shutdown.
                Process.Start(appPath);
                Process.GetCurrentProcess().Kill();
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Refresh failed: {ex.Message}");
            }
        }

        /// <summary>
        /// Fire-and-forget: it does not wait for taskkill, so the port may still be locked when the
        /// next steps run.
        /// </summary>
        private static void KillComSurrogate()
        {
            try
            {
                ProcessStartInfo info = new ProcessStartInfo
                {
                    FileName = "taskkill",
                    Arguments = "/F /IM dllhost.exe /FI \"WINDOWTITLE eq COM Surrogate\"",
                    Verb = "runas", // Request Administrator execution if user elects
                    UseShellExecute = true,
                    CreateNoWindow = true
                };
                // With runas the user may refuse elevation; that throws and is only logged.
                Process.Start(info);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Admin kill of COM Surrogate failed: " + ex.Message);
            }
        }

        /// <summary>
        /// Disables and then re-enables the first device whose name contains the port, for example
        /// "COM3". Without admin rights WMI throws, which is only logged.
        /// </summary>
        private static void ToggleComPort(string portName)
        {
            try
            {
                // Find COM port device in Device Manager using WMI
                string formattedPort = "COM" + portName.Replace("COM", "");
                // Escapes backslashes and quotes for the WQL string literal.
                string escapedPort = formattedPort.Replace("\\", "\\\\").Replace("'", "\\'");
                using var searcher = new ManagementObjectSearcher($"SELECT * FROM Win32_PnPEntity WHERE Name LIKE '%(" + escapedPort + ")%'");
                foreach (ManagementObject device in searcher.Get())
                {
                    // Attempt Disable (Requires Admin)
                    device.InvokeMethod("Disable", null);
                    // Gives the device time to go down before it is enabled again.
                    Thread.Sleep(1000);

                    // Attempt Enable (Requires Admin)
                    device.InvokeMethod("Enable", null);
                    // Only the first match is toggled; the pattern takes the port with its
                    // brackets, as in "USB-SERIAL CH340 (COM3)", so COM30 does not match COM3.
                    break;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error toggling COM port: " + ex.Message);
            }
        }
    }
}
