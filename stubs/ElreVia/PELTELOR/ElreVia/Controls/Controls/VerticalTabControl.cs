// Stand-in of the host (IDE core) type VerticalTabControl: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class VerticalTabControl : System.Windows.Forms.UserControl
    {

        /// <summary>The page shown.</summary>
        public System.Windows.Forms.TabPage SelectedTab { get; set; }
    }
}
