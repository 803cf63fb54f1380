// Stand-in of the host (IDE core) type NavigatorControlFilterCallback: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>Asked for each object of a navigator: false hides it.</summary>
    public delegate bool NavigatorControlFilterCallback(INavigatorControl control, IMetaObjectStub metaObject, object data);
}
