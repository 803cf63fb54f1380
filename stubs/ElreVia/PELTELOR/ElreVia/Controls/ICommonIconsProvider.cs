// Stand-in of the host (IDE core) type ICommonIconsProvider: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.Controls
{
    /// <summary>Serves the common icons (plug-ins find the providers by type).</summary>
    public interface ICommonIconsProvider
    {
        Icon GetIcon(CommonIcons.CommonIconNames name);
    }
}
