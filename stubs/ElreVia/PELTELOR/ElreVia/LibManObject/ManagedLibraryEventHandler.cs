// Stand-in of the host (IDE core) type ManagedLibraryEventHandler: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Handles the install and uninstall events of a library repository.</summary>
    public delegate void ManagedLibraryEventHandler(object sender, ManagedLibraryEventArgs e);
}
