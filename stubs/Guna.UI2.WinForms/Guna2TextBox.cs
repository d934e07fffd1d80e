// Stand-in for Guna.UI2.WinForms (not served by NuGet here): a text box that shows its placeholder
// while empty and an optional icon on its right that raises IconRightClick.
using Guna.UI2.WinForms.Suite;

namespace Guna.UI2.WinForms
{
    /// <summary>
    /// Shows a placeholder label while empty and a right-docked icon raising IconRightClick;
    /// border, radius, state and shadow settings are only stored, never drawn as Guna draws them.
    /// </summary>
    public class Guna2TextBox : TextBox
    {
        private readonly Label _placeholder;
        private readonly PictureBox _iconRight;

        public event EventHandler? IconRightClick;

        public int BorderRadius { get; set; }
        public Color BorderColor { get; set; }
        public ControlState FocusedState { get; } = new ControlState();
        public ControlState HoverState { get; } = new ControlState();
        public ControlState DisabledState { get; } = new ControlState();
        public CustomizableEdges CustomizableEdges { get; set; } = new CustomizableEdges();
        public ShadowDecoration ShadowDecoration { get; } = new ShadowDecoration();

        public Guna2TextBox()
        {
            // The designers give these boxes their own height.
            AutoSize = false;
            _placeholder = new Label { Dock = DockStyle.Fill, ForeColor = Color.Gray, Cursor = Cursors.IBeam };
            _placeholder.MouseDown += (s, e) => Focus();
            _iconRight = new PictureBox { Dock = DockStyle.Right, SizeMode = PictureBoxSizeMode.Zoom, Visible = false };
            _iconRight.Click += (s, e) => IconRightClick?.Invoke(this, e);
            Controls.Add(_placeholder);
            Controls.Add(_iconRight);
        }

        public string PlaceholderText
        {
            get => _placeholder.Text;
            set => _placeholder.Text = value;
        }

        public Color PlaceholderForeColor
        {
            get => _placeholder.ForeColor;
            set => _placeholder.ForeColor = value;
        }

        public string DefaultText
        {
            get => Text;
            set => Text = value;
        }

        public Color FillColor
        {
            get => BackColor;
            set => BackColor = _placeholder.BackColor = value;
        }

        public Image? IconRight
        {
            get => _iconRight.Image;
            set
            {
                _iconRight.Image = value;
                _iconRight.Visible = value != null;
            }
        }

        public Size IconRightSize
        {
            get => _iconRight.Size;
            // Only the width is applied here, whereas Guna sizes the icon to both.
            set => _iconRight.Width = value.Width;
        }

        public Cursor IconRightCursor
        {
            get => _iconRight.Cursor;
            set => _iconRight.Cursor = value;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            _placeholder.Visible = TextLength == 0;
            base.OnTextChanged(e);
        }
    }
}
