// Stand-in of the host (IDE core) type DiffStateExtensions: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>Tests of a diff state.</summary>
    public static class DiffStateExtensions
    {
        /// <summary>Nothing differs.</summary>
        public static bool IsEqual(this DiffState diffState)
        {
            return diffState == DiffState.None;
        }

        /// <summary>The item is added, deleted or differs in anything.</summary>
        public static bool IsAnythingChanged(this DiffState diffState)
        {
            return (diffState & ~DiffState.Skipped) != DiffState.None;
        }
    }
}
