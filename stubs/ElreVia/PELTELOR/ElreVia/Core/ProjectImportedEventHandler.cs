// Stand-in of the host (IDE core) type ProjectImportedEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    /// <summary>A project was imported (opened from another format or version).</summary>
    public delegate void ProjectImportedEventHandler(IProject project);
}
