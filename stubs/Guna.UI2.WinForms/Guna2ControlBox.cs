// Stand-in for Guna.UI2.WinForms (not served by NuGet here): the window buttons of a borderless form.
using Guna.UI2.WinForms.Enums;

namespace Guna.UI2.WinForms
{
    /// <summary>
    /// Closes its form, or minimises it when ControlBoxType is MinimizeBox.
    /// </summary>
    public class Guna2ControlBox : Button
    {
        private ControlBoxType _controlBoxType;

        public Color IconColor
        {
            get => ForeColor;
            set => ForeColor = value;
        }

        public Color FillColor
        {
            get => BackColor;
            set => BackColor = value;
        }

        public ControlBoxType ControlBoxType
        {
            get => _controlBoxType;
            set
            {
                _controlBoxType = value;
                Text = value == ControlBoxType.MinimizeBox ? "_" : "X";
            }
        }

        public Guna2ControlBox()
        {
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            ControlBoxType = ControlBoxType.CloseBox;
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            Form? form = FindForm();
            if (form == null) return;
            if (ControlBoxType == ControlBoxType.MinimizeBox)
                form.WindowState = FormWindowState.Minimized;
            else
                form.Close();
        }
    }

    /// <summary>
    /// Makes its ContainerControl form borderless; the transparency and radius settings are kept as
    /// plain properties.
    /// </summary>
    public class Guna2BorderlessForm : System.ComponentModel.Component
    {
        private Form? _containerControl;

        public int BorderRadius { get; set; }
        public bool TransparentWhileDrag { get; set; }
        public double DockIndicatorTransparencyValue { get; set; }
        public double DragStartTransparencyValue { get; set; }

        public Guna2BorderlessForm(System.ComponentModel.IContainer container)
        {
            container.Add(this);
        }

        public Form? ContainerControl
        {
            get => _containerControl;
            set
            {
                _containerControl = value;
                if (value != null)
                    value.FormBorderStyle = FormBorderStyle.None;
            }
        }
    }
}
