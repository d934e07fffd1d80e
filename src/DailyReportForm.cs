/*
 * Lists the day's scanned logs in a read-only grid. It binds a BindingList over the caller's list
 * to the grid. After binding, every row whose log has IS_WEIGHT_WRONG set is coloured red. Each
 * row then gets its 1-based position painted into the first column. Only the seven columns defined
 * in InitializeComponent appear, because automatic column generation is off.
 */
using DRAMEVAN.Services;
using DRAMEVAN.SQLiteDb;
using Guna.UI2.WinForms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DRAMEVAN
{
    public class DailyReportForm : Form
    {
        private DataGridViewCellStyle alternatingRowsStyle;
        private DataGridViewCellStyle columnHeaderStyle;
        private DataGridViewCellStyle defaultCellStyle;
        private Guna2DataGridView dgvScannedItems;
        private System.ComponentModel.IContainer components = null;

        private readonly BindingList<DailyLog> scannedBindingList;

        public DailyReportForm(List<DailyLog> scannedItems)
        {
            InitializeComponent();

            // Wraps the caller's list without copying it, so the grid shows that list's items.
            scannedBindingList = new BindingList<DailyLog>(scannedItems);
            dgvScannedItems.DataSource = scannedBindingList;

            dgvScannedItems.DataBindingComplete += DgvScannedItems_DataBindingComplete;
            dgvScannedItems.RowPostPaint += DgvScannedItems_RowPostPaint;
        }

        private void DgvScannedItems_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            foreach (DataGridViewRow row in dgvScannedItems.Rows)
            {
                // Row colours are set once per binding pass, so a log whose flag changes later
                // keeps its old colour until the grid is bound again.
                if (row.DataBoundItem is DailyLog log && log.IS_WEIGHT_WRONG)
                {
                    row.DefaultCellStyle.BackColor = Color.LightCoral;
                    row.DefaultCellStyle.ForeColor = Color.White;
                    row.DefaultCellStyle.SelectionBackColor = Color.IndianRed;
                    row.DefaultCellStyle.SelectionForeColor = Color.White;
                }
            }
        }

        private void DgvScannedItems_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            if (!(sender is DataGridView grid)) return;
            string rowIndex = (e.RowIndex + 1).ToString();
            // Column 0 is "Item No", which has no DataPropertyName, so this painted number is its
            // only content; row index 0 shows "1".
            Rectangle rect = grid.GetCellDisplayRectangle(0, e.RowIndex, true);
            TextRenderer.DrawText(e.Graphics, rowIndex, grid.Font, rect, grid.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
        }

        /// <summary>
        /// The container created in InitializeComponent holds no components here, but it is still
        /// disposed along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.alternatingRowsStyle = new DataGridViewCellStyle();
            this.columnHeaderStyle = new DataGridViewCellStyle();
            this.defaultCellStyle = new DataGridViewCellStyle();
            this.dgvScannedItems = new Guna2DataGridView();

            this.SuspendLayout();
            // 
            // alternatingRowsStyle
            // 
            this.alternatingRowsStyle.BackColor = Color.FromArgb(230, 230, 245);
            this.alternatingRowsStyle.ForeColor = Color.Black;
            this.alternatingRowsStyle.SelectionBackColor = Color.FromArgb(135, 206, 250);
            this.alternatingRowsStyle.SelectionForeColor = Color.Black;
            // 
            // columnHeaderStyle
            // 
            this.columnHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.columnHeaderStyle.BackColor = Color.FromArgb(100, 88, 255);
            this.columnHeaderStyle.ForeColor = Color.White;
            this.columnHeaderStyle.Font = new Font("Segoe UI", 10F, FontStyle.Bold, GraphicsUnit.Point);
            this.columnHeaderStyle.SelectionBackColor = Color.FromArgb(100, 88, 255);
            this.columnHeaderStyle.SelectionForeColor = Color.White;
            this.columnHeaderStyle.WrapMode = DataGridViewTriState.True;
            // 
            // defaultCellStyle
            // 
            this.defaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.defaultCellStyle.BackColor = Color.White;
            this.defaultCellStyle.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point);
            this.defaultCellStyle.ForeColor = Color.Black;
            this.defaultCellStyle.SelectionBackColor = Color.FromArgb(135, 206, 250);
            this.defaultCellStyle.SelectionForeColor = Color.Black;
            // 
            // dgvScannedItems
            // 
            this.dgvScannedItems.AlternatingRowsDefaultCellStyle = this.alternatingRowsStyle;
            this.dgvScannedItems.ColumnHeadersDefaultCellStyle = this.columnHeaderStyle;
            this.dgvScannedItems.ColumnHeadersHeight = 36;
            this.dgvScannedItems.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvScannedItems.DefaultCellStyle = this.defaultCellStyle;
            this.dgvScannedItems.GridColor = Color.FromArgb(192, 192, 255);
            this.dgvScannedItems.Name = "dgvScannedItems";
            this.dgvScannedItems.RowHeadersVisible = false;
            this.dgvScannedItems.RowTemplate.Height = 25;
            this.dgvScannedItems.TabIndex = 59;
            this.dgvScannedItems.Dock = DockStyle.Fill;

            // 
            // DailyReportForm
            // 
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(800, 450);
            this.MinimumSize = new Size(800, 450);
            this.Text = "Daily Report";
            this.Name = "DailyReportForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.dgvScannedItems.ReadOnly = true;
            this.dgvScannedItems.AllowUserToAddRows = false;
            this.dgvScannedItems.AllowUserToDeleteRows = false;
            this.dgvScannedItems.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvScannedItems.MultiSelect = false;
            this.dgvScannedItems.EnableHeadersVisualStyles = false;
            this.dgvScannedItems.ScrollBars = ScrollBars.Vertical;
            this.dgvScannedItems.ColumnHeadersVisible = true;
            this.dgvScannedItems.AutoGenerateColumns = false;

            // Add column definitions for data binding
            this.dgvScannedItems.Columns.AddRange(new DataGridViewColumn[] {
                new DataGridViewTextBoxColumn() { Name = "ItemNo", HeaderText = "Item No" },
                new DataGridViewTextBoxColumn() { Name = "SKU", HeaderText = "SKU", DataPropertyName = "SKU" },
                new DataGridViewTextBoxColumn() { Name = "MODEL_NO", HeaderText = "Model", DataPropertyName = "MODEL_NO" },
                new DataGridViewTextBoxColumn() { Name = "FNSKU", HeaderText = "FNSKU", DataPropertyName = "FNSKU" },
                new DataGridViewTextBoxColumn() { Name = "MARKET_PLACE", HeaderText = "Market Place", DataPropertyName = "MARKET_PLACE" },
                new DataGridViewTextBoxColumn() { Name = "LIVE_WEIGHT", HeaderText = "Weight", DataPropertyName = "LIVE_WEIGHT" },
                new DataGridViewTextBoxColumn() { Name = "RECORD_DATE", HeaderText = "Time Stamp", DataPropertyName = "RECORD_DATE" }
            });

            // 
            // Form Controls
            // 
            components = new System.ComponentModel.Container();
            this.Controls.Add(this.dgvScannedItems);

            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
