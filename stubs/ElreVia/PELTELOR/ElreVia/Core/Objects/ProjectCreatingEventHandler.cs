// Stand-in of the host (IDE core) type ProjectCreatingEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    public delegate void ProjectCreatingEventHandler(object sender, ProjectCreatingEventArgs e);
}
