// Stand-in of the host (IDE core) type IEmbeddedObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object held inside another object (e.g. a POU's declaration or implementation).</summary>
    public interface IEmbeddedObject
    {
    }
}
