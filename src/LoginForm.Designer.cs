using DRAMEVAN;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Guna.UI2.WinForms;

namespace DRAMEVAN
{
    partial class LoginForm
    {
        private System.ComponentModel.IContainer? components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();

            // ----------------------------------------
            // Controls
            // ----------------------------------------
            borderlessForm = new Guna2BorderlessForm(components);
            bgPanel = new Guna2GradientPanel();
            tlpCenterLayout = new TableLayoutPanel();
            btnClose = new Guna2ControlBox();
            btnMin = new Guna2ControlBox();

            cardPanel = new Guna2ShadowPanel();
            txtUserName = new Guna2TextBox();
            txtPassword = new Guna2TextBox(); 
            btnLogin = new Guna2Button();

            SuspendLayout();
            bgPanel.SuspendLayout();
            tlpCenterLayout.SuspendLayout();
            
            // ----------------------------------------
            // BorderlessForm
            // ----------------------------------------
            borderlessForm.ContainerControl = this;
            borderlessForm.BorderRadius = 14;
            borderlessForm.TransparentWhileDrag = true;
            borderlessForm.DockIndicatorTransparencyValue = 0.6;
            borderlessForm.DragStartTransparencyValue = 1;

            // ----------------------------------------
            // Controls
            // ----------------------------------------
            txtUserName.BorderRadius = 12;
            txtUserName.PlaceholderText = "Username";
            txtUserName.Font = new Font("Segoe UI", 10F);
            txtUserName.ForeColor = Color.FromArgb(17, 24, 39);
            txtUserName.PlaceholderForeColor = Color.FromArgb(156, 163, 175);
            txtUserName.BorderColor = Color.FromArgb(229, 231, 235);
            txtUserName.FillColor = Color.FromArgb(249, 250, 251);
            txtUserName.FocusedState.BorderColor = Color.FromArgb(99, 102, 241);
            txtUserName.HoverState.BorderColor = Color.FromArgb(99, 102, 241);
            txtUserName.Location = new Point(24, 35);
            txtUserName.Size = new Size(272, 44);

            txtPassword.BorderRadius = 12;
            txtPassword.PlaceholderText = "Password";
            txtPassword.Font = new Font("Segoe UI", 10F);
            txtPassword.ForeColor = Color.FromArgb(17, 24, 39);
            txtPassword.PlaceholderForeColor = Color.FromArgb(156, 163, 175);
            txtPassword.BorderColor = Color.FromArgb(229, 231, 235);
            txtPassword.FillColor = Color.FromArgb(249, 250, 251);
            txtPassword.FocusedState.BorderColor = Color.FromArgb(99, 102, 241);
            txtPassword.HoverState.BorderColor = Color.FromArgb(99, 102, 241);
            txtPassword.PasswordChar = '●';
            txtPassword.Location = new Point(24, 92);
            txtPassword.Size = new Size(272, 44);
            txtPassword.IconRightSize = new Size(18, 18);
            txtPassword.IconRightCursor = Cursors.Hand;
            txtPassword.IconRightClick += BtnTogglePass_Click;
            txtPassword.IconRight = Resource.hide;

            btnLogin.BorderRadius = 14;
            btnLogin.Text = "LOGIN";
            btnLogin.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            btnLogin.FillColor = Color.FromArgb(99, 102, 241);
            btnLogin.HoverState.FillColor = Color.FromArgb(79, 70, 229);
            btnLogin.ForeColor = Color.White;
            btnLogin.Location = new Point(24, 160);
            btnLogin.Size = new Size(272, 46);
            btnLogin.Click += BtnLogin_Click;

            // ----------------------------------------
            // CardPanel
            // ----------------------------------------
            cardPanel.BackColor = Color.Transparent;
            cardPanel.FillColor = Color.White;                 
            cardPanel.Radius = 16;
            cardPanel.ShadowColor = Color.Black;
            cardPanel.ShadowDepth = 110;
            cardPanel.ShadowShift = 2;
            cardPanel.ShadowStyle = Guna2ShadowPanel.ShadowMode.Default;
            cardPanel.Dock = DockStyle.Fill;
            cardPanel.Margin = new Padding(0);
            cardPanel.Controls.Add(txtUserName);
            cardPanel.Controls.Add(txtPassword);
            cardPanel.Controls.Add(btnLogin);

            // ----------------------------------------
            // Layout Panel
            // ----------------------------------------
            tlpCenterLayout.ColumnCount = 3;
            tlpCenterLayout.RowCount = 3;
            tlpCenterLayout.Dock = DockStyle.Fill;
            tlpCenterLayout.BackColor = Color.Transparent;
            tlpCenterLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F)); // left x = 50
            tlpCenterLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 320F)); // card width
            tlpCenterLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F)); // right x = 50

            tlpCenterLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 50F)); // top y = 50
            tlpCenterLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 260F)); // card height
            tlpCenterLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 50F)); // bottom y = 50

            tlpCenterLayout.Controls.Add(cardPanel, 1, 1);
            // ----------------------------------------
            // bgPanel
            // ----------------------------------------
            bgPanel.Dock = DockStyle.Fill;
            bgPanel.FillColor = Color.FromArgb(245, 247, 255);
            bgPanel.FillColor2 = Color.White;
            bgPanel.GradientMode = LinearGradientMode.Vertical;
            bgPanel.Controls.Add(tlpCenterLayout);
            
            // ----------------------------------------
            // CloseButton
            // ----------------------------------------
            btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnClose.FillColor = Color.Transparent;
            btnClose.IconColor = Color.DimGray;
            btnClose.Size = new Size(30, 30);

            // ----------------------------------------
            // MinButton
            // ----------------------------------------
            btnMin.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnMin.ControlBoxType = Guna.UI2.WinForms.Enums.ControlBoxType.MinimizeBox; // chỉ hiện nút thu nhỏ
            btnMin.FillColor = Color.Transparent;
            btnMin.IconColor = Color.DimGray;
            btnMin.Size = new Size(30, 30);

            // ----------------------------------------
            // Form
            // ----------------------------------------
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(520, 420); 
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Login";
            Load += LoginForm_Load;

            Controls.Add(bgPanel);
            Controls.Add(btnMin);
            Controls.Add(btnClose);

            btnClose.Location = new Point(this.ClientSize.Width - 40, 8);
            btnClose.BringToFront();

            btnMin.Location = new Point(this.ClientSize.Width - 75, 8);
            btnMin.BringToFront();

            tlpCenterLayout.ResumeLayout(false);
            tlpCenterLayout.PerformLayout();
            bgPanel.ResumeLayout(false);
            bgPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
