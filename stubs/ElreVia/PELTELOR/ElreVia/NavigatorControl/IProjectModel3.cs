// Stand-in of the host (IDE core) type IProjectModel3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>A project model with its own order of sibling nodes.</summary>
    public interface IProjectModel3 : IProjectModel
    {
        /// <summary>Null: the navigator's default order.</summary>
        IProjectModelNodeComparer NodeComparer { get; }
    }
}
