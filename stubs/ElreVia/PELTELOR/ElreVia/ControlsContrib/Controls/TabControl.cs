// Stand-in of the host (IDE core) type TabControl: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ControlsContrib.Controls
{
    /// <summary>The host's tab control: a panel holding its TabPages (one shown at a time).</summary>
    public class TabControl : Panel
    {
    }
}
