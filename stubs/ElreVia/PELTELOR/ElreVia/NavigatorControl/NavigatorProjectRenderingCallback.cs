// Stand-in of the host (IDE core) type NavigatorProjectRenderingCallback: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>Called before the project row of a navigator is drawn: may change its text, colours, font and decorating icons.</summary>
    public delegate void NavigatorProjectRenderingCallback(INavigatorControl control, int projectHandle, ref string text, ref Color foreColor, ref Color backColor, ref FontStyle fontStyle, ref Icon[] decoratingIcons);
}
