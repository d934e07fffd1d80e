// Stand-in for Guna.UI2.WinForms (not served by NuGet here): each Guna2 control that the forms use
// is the Windows Forms control it stands for, with the style properties that the forms set.
using System.Drawing.Drawing2D;
using Guna.UI2.WinForms.Suite;

namespace Guna.UI2.WinForms
{
    public class Guna2Button : Button
    {
        public int BorderRadius { get; set; }
        public ControlState HoverState { get; } = new ControlState();

        public Color FillColor
        {
            get => BackColor;
            set => BackColor = value;
        }
    }

    public class Guna2CheckBox : CheckBox
    {
        public ControlState CheckedState { get; } = new ControlState();
        public ControlState UncheckedState { get; } = new ControlState();
    }

    public class Guna2HtmlLabel : Label
    {
        public Guna2HtmlLabel()
        {
            // The original sizes itself to its text unless told otherwise.
            AutoSize = true;
        }
    }

    public class Guna2DataGridView : DataGridView
    {
    }

    public class Guna2ContextMenuStrip : ContextMenuStrip
    {
        public MenuRenderStyle RenderStyle { get; } = new MenuRenderStyle();
    }

    /// <summary>
    /// Owner-drawn like the original: the items are drawn here with their display text.
    /// </summary>
    public class Guna2ComboBox : ComboBox
    {
        public Color FocusedColor { get; set; }
        public ControlState FocusedState { get; } = new ControlState();
        public CustomizableEdges CustomizableEdges { get; set; } = new CustomizableEdges();
        public ShadowDecoration ShadowDecoration { get; } = new ShadowDecoration();

        /// <summary>
        /// A transparent back colour only shows around the original's rounded box, so the box
        /// itself keeps its fill.
        /// </summary>
        public override Color BackColor
        {
            get => base.BackColor;
            set
            {
                if (value.A == 255)
                    base.BackColor = value;
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0)
                TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), e.Font, e.Bounds, e.ForeColor,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
    }

    public class Guna2GradientPanel : Panel
    {
        public Color FillColor { get; set; }
        public Color FillColor2 { get; set; }
        public LinearGradientMode GradientMode { get; set; }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (ClientSize.Width <= 0 || ClientSize.Height <= 0) return;
            using var brush = new LinearGradientBrush(ClientRectangle, FillColor, FillColor2, GradientMode);
            e.Graphics.FillRectangle(brush, ClientRectangle);
        }
    }

    public class Guna2ShadowPanel : Panel
    {
        public enum ShadowMode
        {
            Default
        }

        public int Radius { get; set; }
        public Color ShadowColor { get; set; }
        public int ShadowDepth { get; set; }
        public int ShadowShift { get; set; }
        public ShadowMode ShadowStyle { get; set; }

        public Color FillColor
        {
            get => BackColor;
            set => BackColor = value;
        }
    }
}
