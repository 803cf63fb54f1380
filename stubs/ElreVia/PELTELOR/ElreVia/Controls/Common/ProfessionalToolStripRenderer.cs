// Stand-in of the host (IDE core) type ProfessionalToolStripRenderer: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Common
{
    /// <summary>The host's tool strip look: the plain professional renderer of Windows Forms.</summary>
    public class ProfessionalToolStripRenderer : ToolStripProfessionalRenderer
    {
    }
}
