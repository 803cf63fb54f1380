// Stand-in of the host (IDE core) type IUnknownObject: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object whose type no loaded plug-in has (kept as read).</summary>
    public interface IUnknownObject : IObject
    {
    }
}
