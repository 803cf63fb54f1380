// Stand-in of the host (IDE core) type ProjectDirtyEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    /// <summary>The project became marked as changed.</summary>
    public delegate void ProjectDirtyEventHandler(IProject project);
}
