// Stand-in of the host (IDE core) type IObjectHandle: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A handle of an object of a project (a meta object is one): the object.</summary>
    public interface IObjectHandle
    {
        IObject Object { get; }
    }
}
