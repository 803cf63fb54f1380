// Stand-in of the host (IDE core) type MergeResult: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>The outcome of a three-way merge.</summary>
    public enum MergeResult
    {
        /// <summary>The versions don't differ.</summary>
        NoDifferences,

        /// <summary>The versions differ in a way the merger can't resolve by itself.</summary>
        Unresolvable,

        /// <summary>The versions change the same thing differently.</summary>
        Conflict
    }
}
