// Stand-in for Guna.UI2.WinForms (not served by NuGet here): the style objects that the forms'
// designers set. They are plain properties; the controls draw with the Windows Forms look.
namespace Guna.UI2.WinForms.Suite
{
    public class CustomizableEdges
    {
        public bool TopLeft { get; set; } = true;
        public bool TopRight { get; set; } = true;
        public bool BottomLeft { get; set; } = true;
        public bool BottomRight { get; set; } = true;
    }

    public class ShadowDecoration
    {
        public CustomizableEdges CustomizableEdges { get; set; } = new CustomizableEdges();
    }
}

namespace Guna.UI2.WinForms.Enums
{
    public enum ControlBoxType
    {
        CloseBox,
        MinimizeBox
    }
}

namespace Guna.UI2.WinForms
{
    public class ControlState
    {
        public Color BorderColor { get; set; }
        public Color FillColor { get; set; }
        public Color ForeColor { get; set; }
        public Color PlaceholderForeColor { get; set; }
        public int BorderThickness { get; set; }
        public int BorderRadius { get; set; }
    }

    public class MenuRenderStyle
    {
        public Color SelectionBackColor { get; set; }
        public Color SelectionForeColor { get; set; }
        public Color ArrowColor { get; set; }
        public Color BorderColor { get; set; }
    }
}
