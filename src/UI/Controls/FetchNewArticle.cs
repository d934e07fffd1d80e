/*
 * Empty user control that adds no child controls and sets no properties.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DRAMEVAN.UI.Controls
{
    public class FetchNewArticle : UserControl
    {
        public FetchNewArticle()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
