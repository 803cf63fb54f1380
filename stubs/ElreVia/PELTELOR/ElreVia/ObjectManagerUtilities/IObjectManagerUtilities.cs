// Stand-in of the host (IDE core) type IObjectManagerUtilities: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
    /// <summary>Helpers over the object manager (a system instance).</summary>
    public interface IObjectManagerUtilities
    {
        /// <summary>The application's name qualified by its parent objects, e.g. Device.Plc Logic.Application.</summary>
        string GetFullApplicationName(IMetaObjectStub application);
    }
}
