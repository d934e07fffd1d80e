/*
 * Draws a statistic card: a large bold count above a smaller caption, on a rounded, bordered
 * background that the control paints itself. The two labels fill a one-column table split 62% and
 * 38% by height. CountText and CaptionText read and write those labels directly. The control's own
 * BackColor is transparent, so only OnPaint gives the card its fill and outline, using the three
 * fields below.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;


namespace DRAMEVAN.UI.Controls
{
    public class ProductionStatCardControl : UserControl
    {
        private TableLayoutPanel tlpStatCardLayout;
        private Label lblStatCount;
        private Label lblStatCaption;


        /// <summary>
        /// Corner radius in pixels. A value of 0 or less gives square corners.
        /// </summary>
        private int _borderRadius = 12;
        private Color _borderColor = Color.FromArgb(120, 120, 120);
        private Color _cardBackColor = Color.FromArgb(245, 245, 245);

        public ProductionStatCardControl()
        {
            InitializeComponent();
            // With ResizeRedraw the whole rounded outline is repainted on every size change, not
            // just the newly exposed strip. Double buffering stops the fill and border from
            // flickering.
            SetStyle(
                ControlStyles.UserPaint |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer |
                ControlStyles.ResizeRedraw,
                true);
        }
        public string CountText
        {
            get => lblStatCount.Text;
            set => lblStatCount.Text = value;
        }

        public string CaptionText
        {
            get => lblStatCaption.Text;
            set => lblStatCaption.Text = value;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            Rectangle bounds = ClientRectangle;
            // Shrinks the path by one pixel so the 1-pixel border's right and bottom edges stay
            // visible. For a 130-wide control, Right becomes 129, the last pixel column.
            bounds.Width -= 1;
            bounds.Height -= 1;

            using GraphicsPath path = CreateRoundedRectanglePath(
                bounds, _borderRadius);

            using SolidBrush fillBrush = new SolidBrush(_cardBackColor);
            using Pen borderPen = new Pen(_borderColor, 1f);

            e.Graphics.FillPath(fillBrush, path);
            e.Graphics.DrawPath(borderPen, path);
        }

        /// <summary>
        /// Traces four quarter arcs clockwise: top-left from 180°, top-right from 270°,
        /// bottom-right from 0°, and bottom-left from 90°. CloseFigure then joins them with
        /// straight edges. Each arc sits in a diameter-sized square in its corner.
        /// </summary>
        private static GraphicsPath CreateRoundedRectanglePath(
            Rectangle bounds,
            int radius)
        {
            GraphicsPath path = new GraphicsPath();

            if (radius <= 0)
            {
                path.AddRectangle(bounds);
                path.CloseFigure();
                return path;
            }

            // With the default radius of 12, the diameter is 24, so the top-right arc's square
            // starts at Right - 24.
            int diameter = radius * 2;

            path.AddArc(
                bounds.Left,
                bounds.Top,
                diameter,
                diameter,
                180,
                90);

            path.AddArc(
                bounds.Right - diameter,
                bounds.Top,
                diameter,
                diameter,
                270,
                90);

            path.AddArc(
                bounds.Right - diameter,
                bounds.Bottom - diameter,
                diameter,
                diameter,
                0,
                90);

            path.AddArc(
                bounds.Left,
                bounds.Bottom - diameter,
                diameter,
                diameter,
                90,
                90);

            path.CloseFigure();
            return path;
        }

        #region Auto Generated Code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            tlpStatCardLayout = new System.Windows.Forms.TableLayoutPanel();
            lblStatCount = new System.Windows.Forms.Label();
            lblStatCaption = new System.Windows.Forms.Label();
            tlpStatCardLayout.SuspendLayout();
            SuspendLayout();
            // 
            // tlpStatCardLayout
            // 
            tlpStatCardLayout.BackColor = System.Drawing.Color.Transparent;
            tlpStatCardLayout.ColumnCount = 1;
            tlpStatCardLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tlpStatCardLayout.Controls.Add(lblStatCount, 0, 0);
            tlpStatCardLayout.Controls.Add(lblStatCaption, 0, 1);
            tlpStatCardLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            tlpStatCardLayout.Location = new System.Drawing.Point(8, 8);
            tlpStatCardLayout.Margin = new System.Windows.Forms.Padding(0);
            tlpStatCardLayout.Name = "tlpStatCardLayout";
            tlpStatCardLayout.RowCount = 2;
            tlpStatCardLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 62F));
            tlpStatCardLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 38F));
            tlpStatCardLayout.Size = new System.Drawing.Size(154, 79);
            tlpStatCardLayout.TabIndex = 0;
            // 
            // lblStatCount
            // 
            lblStatCount.BackColor = System.Drawing.Color.Transparent;
            lblStatCount.Dock = System.Windows.Forms.DockStyle.Fill;
            lblStatCount.Font = new System.Drawing.Font("Segoe UI", 22F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            lblStatCount.ForeColor = System.Drawing.Color.Black;
            lblStatCount.Margin = new System.Windows.Forms.Padding(0);
            lblStatCount.Name = "lblStatCount";
            lblStatCount.TabIndex = 0;
            lblStatCount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblStatCaption
            // 
            lblStatCaption.BackColor = System.Drawing.Color.Transparent;
            lblStatCaption.Dock = System.Windows.Forms.DockStyle.Fill;
            lblStatCaption.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            lblStatCaption.ForeColor = System.Drawing.Color.Black;
            lblStatCaption.Margin = new System.Windows.Forms.Padding(0);
            lblStatCaption.Name = "lblStatCaption";
            lblStatCaption.TabIndex = 1;
            lblStatCaption.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // ProductionStatCardControl
            // 
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.Transparent;
            Controls.Add(tlpStatCardLayout);
            Margin = new System.Windows.Forms.Padding(5);
            Name = "ProductionStatCardControl";
            Size = new System.Drawing.Size(130, 75);
            tlpStatCardLayout.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
        #endregion
    }
}
