// Stand-in of the host (IDE core) type NavigatorRenderingCallback: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>Called before an object of a navigator is drawn.</summary>
    public delegate void NavigatorRenderingCallback(INavigatorControl control, IMetaObjectStub metaObject, object data);
}
