using Guna.UI2.WinForms;
using Guna.UI2.WinForms.Suite;
using System.Windows.Forms;

namespace DRAMEVAN
{
    partial class CartonForm
    {
        private System.Windows.Forms.Panel pnlTitle;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblShippingMark;
        private Guna.UI2.WinForms.Guna2TextBox txtShippingMark;
        private Guna.UI2.WinForms.Suite.CustomizableEdges customizableEdges1;
        private Guna.UI2.WinForms.Suite.CustomizableEdges customizableEdges2;

        private void InitializeComponent()
        {
            this.customizableEdges1 = new Guna.UI2.WinForms.Suite.CustomizableEdges();
            this.customizableEdges2 = new Guna.UI2.WinForms.Suite.CustomizableEdges();
            this.pnlTitle = new System.Windows.Forms.Panel();
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblShippingMark = new System.Windows.Forms.Label();
            this.txtShippingMark = new Guna.UI2.WinForms.Guna2TextBox();
            this.pnlTitle.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTitle
            // 
            this.pnlTitle.BackColor = System.Drawing.Color.FromArgb(192, 192, 255);
            this.pnlTitle.Controls.Add(this.lblTitle);
            this.pnlTitle.Location = new System.Drawing.Point(0, 9);
            this.pnlTitle.Name = "pnlTitle";
            this.pnlTitle.Size = new System.Drawing.Size(531, 48);
            this.pnlTitle.TabIndex = 24;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Segoe UI", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblTitle.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.lblTitle.Location = new System.Drawing.Point(4, 5);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Scan Carton";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblShippingMark
            // 
            this.lblShippingMark.AutoSize = true;
            this.lblShippingMark.Location = new System.Drawing.Point(8, 66);
            this.lblShippingMark.Name = "lblShippingMark";
            this.lblShippingMark.TabIndex = 25;
            this.lblShippingMark.Text = "Master Carton :";
            // 
            // txtShippingMark
            // 
            this.txtShippingMark.BackColor = System.Drawing.SystemColors.ControlLight;
            this.txtShippingMark.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.txtShippingMark.CustomizableEdges = this.customizableEdges1;
            this.txtShippingMark.DefaultText = "";
            this.txtShippingMark.DisabledState.BorderColor = System.Drawing.Color.FromArgb(208, 208, 208);
            this.txtShippingMark.DisabledState.FillColor = System.Drawing.Color.FromArgb(226, 226, 226);
            this.txtShippingMark.DisabledState.ForeColor = System.Drawing.Color.FromArgb(138, 138, 138);
            this.txtShippingMark.DisabledState.PlaceholderForeColor = System.Drawing.Color.FromArgb(138, 138, 138);
            this.txtShippingMark.FocusedState.BorderColor = System.Drawing.Color.FromArgb(94, 148, 255);
            this.txtShippingMark.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.txtShippingMark.HoverState.BorderColor = System.Drawing.Color.FromArgb(94, 148, 255);
            this.txtShippingMark.Location = new System.Drawing.Point(9, 90);
            this.txtShippingMark.Name = "txtShippingMark";
            this.txtShippingMark.PlaceholderForeColor = System.Drawing.Color.Silver;
            this.txtShippingMark.PlaceholderText = "Scan shipping mark ...!";
            this.txtShippingMark.SelectedText = "";
            this.txtShippingMark.ShadowDecoration.CustomizableEdges = this.customizableEdges2;
            this.txtShippingMark.Size = new System.Drawing.Size(376, 36);
            this.txtShippingMark.TabIndex = 27;
            this.txtShippingMark.KeyPress += new System.Windows.Forms.KeyPressEventHandler(TxtShippingMark_KeyPress);
            // 
            // CartonForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.ClientSize = new System.Drawing.Size(531, 348);
            this.Controls.Add(this.txtShippingMark);
            this.Controls.Add(this.lblShippingMark);
            this.Controls.Add(this.pnlTitle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MinimizeBox = false;
            this.Name = "CartonForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.pnlTitle.ResumeLayout(false);
            this.pnlTitle.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
