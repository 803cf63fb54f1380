// Stand-in of the host (IDE core) type IReadObject2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object of a project as read.</summary>
    public interface IReadObject2
    {
        IObject Object { get; }
    }
}
