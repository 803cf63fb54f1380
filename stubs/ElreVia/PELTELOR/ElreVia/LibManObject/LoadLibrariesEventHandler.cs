// Stand-in of the host (IDE core) type LoadLibrariesEventHandler: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Handles the library loader's events before and after it loads all libraries of a project.</summary>
    public delegate void LoadLibrariesEventHandler(object sender, LoadLibrariesEventArgs e);
}
