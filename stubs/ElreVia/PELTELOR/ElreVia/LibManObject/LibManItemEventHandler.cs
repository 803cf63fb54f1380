// Stand-in of the host (IDE core) type LibManItemEventHandler: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Handles an event about a library reference of a library manager object.</summary>
    public delegate void LibManItemEventHandler(object sender, LibManItemEventArgs e);
}
