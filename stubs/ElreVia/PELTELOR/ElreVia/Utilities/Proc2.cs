// Stand-in of the host (IDE core) type Proc2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>A procedure of two arguments.</summary>
    public delegate void Proc2<A, B>(A a, B b);
}
