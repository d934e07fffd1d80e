/*
 * Dialog that downloads an update installer and hands it off for installation. Once first shown,
 * it awaits UpdateService.DownloadInstallerAsync and updates the label and bar from the progress
 * reports. It then asks UpdateService to start the installer after this process exits and sets
 * InstallerStarted. Every user attempt to close is cancelled until that work ends, whether it
 * succeeds or fails, and then the form closes itself. The caller reads InstallerStarted afterwards
 * to learn the outcome.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DRAMEVAN
{
    internal sealed class UpdateDownloadForm : Form
    {
        private readonly UpdateInfo _update;
        private readonly Label _statusLabel;
        private readonly ProgressBar _progressBar;
        /// <summary>
        /// Stays false until the download attempt finishes. OnFormClosing cancels every close
        /// request until then.
        /// </summary>
        private bool _allowClose;

        /// <summary>
        /// True only if the installer was scheduled without an exception. A failed download leaves
        /// it false.
        /// </summary>
        public bool InstallerStarted { get; private set; }

        public UpdateDownloadForm(UpdateInfo update)
        {
            _update = update;

            Text = "Updating DRAMEVAN";
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            // Removes the title-bar close button. Alt+F4 is still blocked by OnFormClosing.
            ControlBox = false;
            ShowInTaskbar = true;
            ClientSize = new System.Drawing.Size(420, 120);

            _statusLabel = new Label
            {
                Left = 20,
                Top = 20,
                Width = 380,
                Height = 25,
                Text = "Preparing update..."
            };

            // The bar starts as a marquee and switches to a percentage only once a report includes
            // a total size.
            _progressBar = new ProgressBar
            {
                Left = 20,
                Top = 55,
                Width = 380,
                Height = 25,
                Minimum = 0,
                Maximum = 100,
                Style = ProgressBarStyle.Marquee,
                MarqueeAnimationSpeed = 30
            };

            Controls.Add(_statusLabel);
            Controls.Add(_progressBar);

            Shown += UpdateDownloadForm_Shown;
        }

        private async void UpdateDownloadForm_Shown(object sender, EventArgs e)
        {
            try
            {
                _statusLabel.Text = "Downloading DRAMEVAN update...";

                // Created on the UI thread, so Progress<T> posts each report back to that thread,
                // where UpdateProgress can touch the controls.
                Progress<UpdateDownloadProgress> progress =
                    new Progress<UpdateDownloadProgress>(UpdateProgress);

                string installerPath = await UpdateService.DownloadInstallerAsync(
                    _update,
                    progress
                );

                _statusLabel.Text = "Starting installation...";
                _progressBar.Style = ProgressBarStyle.Marquee;

                // The 500 ms pause lets the "Starting installation..." text paint before the
                // installer is scheduled.
                await Task.Delay(500);

                UpdateService.StartInstallerAfterCurrentProcessExits(installerPath);

                InstallerStarted = true;
            }
            catch (Exception ex)
            {
                // A failure is only logged. No message is shown, and the form still closes.
                AppLogger.Error("DRAMEVAN update download failed.", ex);
            }
            finally
            {
                // The flag has to be set before Close, or OnFormClosing would cancel this close as
                // well.
                _allowClose = true;
                Close();
            }
        }

        private void UpdateProgress(UpdateDownloadProgress progress)
        {
            // Without a total size, no percentage can be computed, so the bar keeps its marquee.
            if (!progress.HasTotalBytes)
            {
                _statusLabel.Text = "Downloading DRAMEVAN update...";
                return;
            }

            if (_progressBar.Style != ProgressBarStyle.Continuous)
                _progressBar.Style = ProgressBarStyle.Continuous;

            // Percent has to fall within the bar's range of 0 to 100, or setting Value throws.
            _progressBar.Value = progress.Percent;
            _statusLabel.Text =
                "Downloading DRAMEVAN update... " + progress.Percent + "%";
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Cancels every close, including Alt+F4 and closes requested by the system, until the
            // download handler allows it.
            if (!_allowClose)
            {
                e.Cancel = true;
                return;
            }

            base.OnFormClosing(e);
        }
    }
}
