// Stand-in of the host (IDE core) type IProjectStructure: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>The tree of a project's objects.</summary>
    public interface IProjectStructure
    {
        /// <summary>The top-level nodes.</summary>
        IPSNode[] GetNodes();
    }
}
