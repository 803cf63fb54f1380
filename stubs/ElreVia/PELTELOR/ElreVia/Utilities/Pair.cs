// Stand-in of the host (IDE core) type Pair: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>Two values (see <see cref="Fun.Pair"/>).</summary>
    public struct Pair<A, B>
    {
        public A first;

        public B second;

        public Pair(A a, B b)
        {
            first = a;
            second = b;
        }

        public override string ToString()
        {
            return "(" + first + ", " + second + ")";
        }
    }
}
