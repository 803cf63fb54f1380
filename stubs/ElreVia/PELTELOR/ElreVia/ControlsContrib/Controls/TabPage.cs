// Stand-in of the host (IDE core) type TabPage: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ControlsContrib.Controls
{
    /// <summary>A page of the host's tab and wizard controls: a panel that its control shows when selected.</summary>
    public class TabPage : Panel
    {
        /// <summary>Whether the page is the selected one of its control.</summary>
        public bool Selected { get; set; }
    }
}
