/*
 * Registers a form with the shared MaterialSkinManager instance and sets a dark light-green theme.
 * The theme and colour scheme belong to that single instance, so they apply to every form it
 * manages.
 */
using MaterialSkin.Controls;
using MaterialSkin;
using System.Windows.Forms;

namespace DRAMEVAN
{
    class MaterialSkinClass
    {
        public static void ApplySkin(Form form)
        {
            var materialSkinManager = MaterialSkinManager.Instance;
            materialSkinManager.AddFormToManage(form);
            materialSkinManager.Theme = MaterialSkinManager.Themes.DARK;
            materialSkinManager.ColorScheme = new ColorScheme(Primary.LightGreen600, Primary.LightGreen900, Primary.LightGreen800, Accent.LightBlue200, TextShade.WHITE);
        }
    }
}
