// Stand-in of the host (IDE core) type IEditorPage: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditor
{
    /// <summary>A page (tab) of a device editor.</summary>
    public interface IEditorPage
    {
        Control Control { get; }

        Icon Icon { get; }

        string PageName { get; }
    }
}
