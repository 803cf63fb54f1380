// Stand-in of the host (IDE core) type ProjectLoadedEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    public delegate void ProjectLoadedEventHandler(object sender, ProjectLoadedEventArgs e);
}
