/*
 * Registers a form with the shared MaterialSkin manager and sets the manager's light theme and
 * blue-grey colour scheme.
 */
using MaterialSkin;
using System.Windows.Forms;

namespace DRAMEVAN
{
    internal class MaterialSkinClass
    {
        public static void ApplySkin(Form form)
        {
            var materialSkinManager = MaterialSkinManager.Instance;
            // The cast throws InvalidCastException unless the form passed in is a MaterialForm.
            materialSkinManager.AddFormToManage((MaterialSkin.Controls.MaterialForm)form);
            materialSkinManager.Theme = MaterialSkinManager.Themes.LIGHT;
            materialSkinManager.ColorScheme = new ColorScheme(
                Primary.BlueGrey800, Primary.Blue700,
                Primary.BlueGrey500, Accent.LightBlue200,
                TextShade.WHITE
            );
        }
    }
}
