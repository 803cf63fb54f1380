// Stand-in of the host (IDE core) type NavigatorRenderingCallback: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>Called before an object of a navigator is drawn: may change its text, colours, font and decorating icons.</summary>
    public delegate void NavigatorRenderingCallback(INavigatorControl control, IMetaObjectStub metaObject, object data, ref string text, ref Color foreColor, ref Color backColor, ref FontStyle fontStyle, ref Icon[] decoratingIcons);
}
