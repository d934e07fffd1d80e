/*
 * Shows a modal, topmost red alert whose title and detail text come from the caller. It plays an
 * alert sound when shown and stops it on close, so the sound lasts as long as the dialog stays
 * open. Its only button sets DialogResult.OK and closes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DRAMEVAN.Services;

namespace DRAMEVAN
{
    public class CriticalAlertForm : Form
    {
        private Panel headerPanel;
        private PictureBox pbIcon;
        private Label lblTitle;
        private Panel cardPanel;
        private Label lblDetails;
        private Panel actionPanel;
        private Button btnOk;

        private readonly AlertSoundService _alertSoundService;

        public CriticalAlertForm(string title, string details)
        {
            InitializeComponent();
            _alertSoundService = new AlertSoundService();
            // Replaces the default title set in InitializeComponent.
            lblTitle.Text = title;
            lblDetails.Text = details;
            btnOk.Focus();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            _alertSoundService?.PlayAlertSound();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _alertSoundService?.StopAlertSound();
            base.OnFormClosed(e);
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            var danger = Color.FromArgb(220, 38, 38);     // Red 600
            var primary = Color.FromArgb(239, 68, 68);    // Red 500
            var primaryHover = Color.FromArgb(248, 113, 113);
            var surface = Color.FromArgb(248, 250, 252);  // Slate 50
            var textPrimary = Color.FromArgb(15, 23, 42); // Slate 900
            var border = Color.FromArgb(226, 232, 240);   // Slate 200

            // Form base
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = surface;
            this.ClientSize = new Size(560, 300);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ControlBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.Text = "CRITICAL ALERT";

            // Header
            headerPanel = new Panel
            {
                BackColor = danger,
                Dock = DockStyle.Top,
                Height = 78
            };

            pbIcon = new PictureBox
            {
                BackColor = Color.Transparent,
                SizeMode = PictureBoxSizeMode.CenterImage,
                Location = new Point(18, 18),
                Size = new Size(42, 42),
                Image = SystemIcons.Warning.ToBitmap()
            };

            lblTitle = new Label
            {
                AutoSize = false,
                ForeColor = Color.White,
                Font = new Font("Segoe UI", 16F, FontStyle.Bold),
                Location = new Point(68, 18),
                Size = new Size(470, 42),
                TextAlign = ContentAlignment.MiddleLeft,
                Text = "WRONG ARTICLE FOUND!"
            };

            headerPanel.Controls.Add(pbIcon);
            headerPanel.Controls.Add(lblTitle);

            // Card
            cardPanel = new Panel
            {
                BackColor = Color.White,
                Location = new Point(18, 92),
                Size = new Size(560 - 36, 190),
                Padding = new Padding(16),
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right
            };

            // Simple border via paint
            cardPanel.Paint += (s, e) =>
            {
                using (var pen = new Pen(border, 1))
                {
                    var rect = cardPanel.ClientRectangle;
                    rect.Width -= 1;
                    rect.Height -= 1;
                    e.Graphics.DrawRectangle(pen, rect);
                }
            };

            lblDetails = new Label
            {
                Dock = DockStyle.Fill,
                AutoSize = false,
                TextAlign = ContentAlignment.TopLeft,
                ForeColor = textPrimary,
                Font = new Font("Segoe UI", 11.5F, FontStyle.Regular),
                Padding = new Padding(2)
            };

            // Action area
            actionPanel = new Panel
            {
                Dock = DockStyle.Bottom,
                Height = 64,
                BackColor = Color.White
            };

            btnOk = new Button
            {
                Text = "OKAY",
                BackColor = primary,
                ForeColor = Color.White,
                FlatStyle = FlatStyle.Flat,
                FlatAppearance = { BorderSize = 0, MouseOverBackColor = primaryHover, MouseDownBackColor = danger },
                Font = new Font("Segoe UI", 11F, FontStyle.Bold),
                Size = new Size(160, 44),
                Anchor = AnchorStyles.Top | AnchorStyles.Right,
                Location = new Point(cardPanel.Width - 16 - 160 - 1, 10) // 1px inset to account for card border
            };
            btnOk.Click += BtnOk_Click;

            actionPanel.Controls.Add(btnOk);

            // Keep the Ok button aligned on resize
            actionPanel.Resize += (s, e) =>
            {
                btnOk.Left = actionPanel.ClientSize.Width - 160;
                btnOk.Top = (actionPanel.ClientSize.Height - 44) / 2;
            };

            // Compose card
            cardPanel.Controls.Add(lblDetails);
            cardPanel.Controls.Add(actionPanel);

            // Add to form
            this.Controls.Add(cardPanel);
            this.Controls.Add(headerPanel);
        }
    }
}
