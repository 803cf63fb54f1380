// Stand-in of the host (IDE core) type Diff3SequenceState: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>Whether a run of items of a three-way comparison merges by itself or conflicts.</summary>
    public enum Diff3SequenceState
    {
        Unknown,
        Unchanged,
        Mergeable,
        Conflicting
    }
}
