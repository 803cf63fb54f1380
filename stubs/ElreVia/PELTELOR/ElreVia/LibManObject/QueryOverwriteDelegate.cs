// Stand-in of the host (IDE core) type QueryOverwriteDelegate: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Asked when a library to install is installed already: true to overwrite it.</summary>
    public delegate bool QueryOverwriteDelegate();
}
