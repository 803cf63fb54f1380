// Stand-in of the host (IDE core) type Fun1: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>A function of one argument.</summary>
    public delegate R Fun1<A, R>(A a);
}
