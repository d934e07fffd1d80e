/*
 * Dialog that edits the user settings held by ConfigService. The constructor creates the controls
 * and then copies ConfigService.CurrentConfig into a text box and four check boxes. Save requires
 * a non-blank Site ID, builds a fresh UserConfig from the controls, awaits UpdateConfig, and
 * closes only if that call succeeds. Cancel closes the dialog without writing anything.
 */
using DRAMEVAN.Services;
using DRAMEVAN.Services.DTOs;
using System;
using System.Windows.Forms;

namespace DRAMEVAN
{
    public class SettingsForm : Form
    {
        private readonly ConfigService _configService;
        private Label lblSiteId;
        private TextBox txtSiteId;
        private CheckBox chkTolerance;
        private CheckBox chkBigWeighingScale;
        private CheckBox chkByPassWeightScale;
        private CheckBox chkEnableFbuArticle;
        private Button btnSave;
        private Button btnCancel;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent has to run before LoadConfigToUI, because LoadConfigToUI writes to
        /// the controls it creates and would otherwise hit null fields.
        /// </summary>
        public SettingsForm(ConfigService configService)
        {
            InitializeComponent();
            _configService = configService;
            LoadConfigToUI();
        }

        private void LoadConfigToUI()
        {
            UserConfig config = _configService.CurrentConfig;
            txtSiteId.Text = config.SiteID;
            chkTolerance.Checked = config.EnableTolerance;
            chkBigWeighingScale.Checked = config.BigWeighingScale;
            chkByPassWeightScale.Checked = config.ByPassWeighingScale;
            chkEnableFbuArticle.Checked = config.EnableFbuArticle;
        }

        private async void BtnSave_Click(object sender, EventArgs e)
        {
            // Text that is only whitespace, such as "   ", is refused, and nothing is sent to
            // ConfigService.
            if (string.IsNullOrWhiteSpace(txtSiteId.Text.Trim()))
            {
                AutoClosingMessageBox.Show("Site ID is required.", "Error", 2000);
                return;
            }

            // A new object rather than an edited copy of CurrentConfig, so any other UserConfig
            // members keep their default values.
            UserConfig config = new UserConfig
            {
                SiteID = txtSiteId.Text.Trim(),
                EnableTolerance = chkTolerance.Checked,
                BigWeighingScale = chkBigWeighingScale.Checked,
                ByPassWeighingScale = chkByPassWeightScale.Checked,
                EnableFbuArticle = chkEnableFbuArticle.Checked
            };

            try
            {
                // Disabling the whole form blocks a second Save click, and any other input, while
                // UpdateConfig is pending.
                Enabled = false;
                await _configService.UpdateConfig(config);
                AutoClosingMessageBox.Show("Settings saved successfully.", "Success", 1000);
                // Close only on success; on failure the dialog stays open with the user's edits
                // intact so they can retry. Mono ignores Close on a disabled form.
                Enabled = true;
                Close();
            }
            catch (Exception ex)
            {
                AutoClosingMessageBox.Show(ex.Message, "Error", 3000);
            }
            finally
            {
                // Re-enables the form after a failed save so the user can retry. On success it was
                // already re-enabled before Close.
                Enabled = true;
            }

        }

        /// <summary>
        /// Edits are dropped, because only Save calls UpdateConfig.
        /// </summary>
        private void BtnCancel_Click(object sender, EventArgs e) => Close();

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            lblSiteId = new Label();
            txtSiteId = new TextBox();
            chkTolerance = new CheckBox();
            chkBigWeighingScale = new CheckBox();
            chkByPassWeightScale = new CheckBox();
            chkEnableFbuArticle = new CheckBox();
            btnSave = new Button();
            btnCancel = new Button();
            SuspendLayout();
            // 
            // lblSiteId
            // 
            lblSiteId.AutoSize = true;
            lblSiteId.Location = new System.Drawing.Point(25, 25);
            lblSiteId.Name = "lblSiteId";
            lblSiteId.Size = new System.Drawing.Size(43, 13);
            lblSiteId.Text = "Site ID";
            // 
            // txtSiteId
            // 
            txtSiteId.Location = new System.Drawing.Point(90, 22);
            txtSiteId.Name = "txtSiteId";
            txtSiteId.Size = new System.Drawing.Size(160, 20);
            // 
            // chkTolerance
            // 
            chkTolerance.AutoSize = true;
            chkTolerance.Location = new System.Drawing.Point(90, 60);
            chkTolerance.Name = "chkTolerance";
            chkTolerance.Size = new System.Drawing.Size(108, 17);
            chkTolerance.Text = "Enable Tolerance";
            // 
            // chkBigWeighingScale
            // 
            chkBigWeighingScale.AutoSize = true;
            chkBigWeighingScale.Location = new System.Drawing.Point(90, 90);
            chkBigWeighingScale.Name = "chkBigWeighingScale";
            chkBigWeighingScale.Size = new System.Drawing.Size(130, 17);
            chkBigWeighingScale.Text = "Big Weighing Scale";
            // 
            // chkByPassWeightScale
            // 
            chkByPassWeightScale.AutoSize = true;
            chkByPassWeightScale.Location = new System.Drawing.Point(90, 120);
            chkByPassWeightScale.Name = "chkByPassWeightScale";
            chkByPassWeightScale.Size = new System.Drawing.Size(130, 17);
            chkByPassWeightScale.Text = "Bypass Weighing Scale";
            // 
            // chkEnableFbuArticle
            // 
            chkEnableFbuArticle.AutoSize = true;
            chkEnableFbuArticle.Location = new System.Drawing.Point(90, 150);
            chkEnableFbuArticle.Name = "chkEnableFbuArticle";
            chkEnableFbuArticle.Size = new System.Drawing.Size(130, 17);
            chkEnableFbuArticle.Text = "Enable FBU Article";
            // 
            // btnSave
            // 
            btnSave.Location = new System.Drawing.Point(130, 195);
            btnSave.Name = "btnSave";
            btnSave.Size = new System.Drawing.Size(75, 23);
            btnSave.Text = "Save";
            btnSave.UseVisualStyleBackColor = true;
            btnSave.Click += BtnSave_Click;
            // 
            // btnCancel
            // 
            btnCancel.Location = new System.Drawing.Point(215, 195);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(75, 23);
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += BtnCancel_Click;
            // 
            // SettingsForm
            // 
            ClientSize = new System.Drawing.Size(330, 250);
            Controls.Add(lblSiteId);
            Controls.Add(txtSiteId);
            Controls.Add(chkTolerance);
            Controls.Add(chkBigWeighingScale);
            Controls.Add(chkByPassWeightScale);
            Controls.Add(chkEnableFbuArticle);
            Controls.Add(btnSave);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SettingsForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Settings";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
