// Stand-in of the host (IDE core) type Fun2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>A function of two arguments (the host's delegate for its functional helpers).</summary>
    public delegate R Fun2<A, B, R>(A a, B b);
}
