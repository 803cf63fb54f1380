// Stand-in of the host (IDE core) type Fun0: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>A function of no argument.</summary>
    public delegate R Fun0<R>();
}
