// Stand-in of the host (IDE core) type Proc1: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>A procedure of one argument.</summary>
    public delegate void Proc1<A>(A a);
}
