/*
 * Shows text in a small top-most dialog that a Windows Forms timer closes after the given
 * milliseconds, so the call blocks in ShowDialog until then or until the user closes it.
 */
using System.Windows.Forms;

namespace DRAMEVAN
{
    /// <summary>
    /// A modal message, like MessageBox, that closes by itself after the given time.
    /// </summary>
    public static class AutoClosingMessageBox
    {
        public static void Show(string text, string caption, int milliseconds = 2000)
        {
            using var form = new Form
            {
                Text = caption,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                StartPosition = FormStartPosition.CenterScreen,
                MinimizeBox = false,
                MaximizeBox = false,
                ShowInTaskbar = false,
                TopMost = true,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Padding = new Padding(20)
            };
            form.Controls.Add(new Label { Text = text, AutoSize = true, MaximumSize = new Size(400, 0) });

            // Interval must be at least 1, or setting it throws; ShowDialog's modal message loop
            // runs the tick.
            using var timer = new Timer { Interval = milliseconds };
            timer.Tick += (s, e) =>
            {
                // Stopping first keeps a later tick from closing again.
                timer.Stop();
                form.Close();
            };
            timer.Start();
            form.ShowDialog();
        }
    }
}
