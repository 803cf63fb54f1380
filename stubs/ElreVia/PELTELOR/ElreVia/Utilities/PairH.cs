// Stand-in of the host (IDE core) type PairH: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>Makes a <see cref="Pair{A,B}"/> with its type arguments inferred.</summary>
    public static class PairH
    {
        public static Pair<A, B> Create<A, B>(A a, B b)
        {
            return new Pair<A, B>(a, b);
        }
    }
}
