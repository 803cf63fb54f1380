// Stand-in of the host (IDE core) type NavigatorIconCallback: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>Asked for each object of a navigator: may replace its icon.</summary>
    public delegate void NavigatorIconCallback(INavigatorControl control, IMetaObjectStub metaObject, object data, ref Image icon);
}
