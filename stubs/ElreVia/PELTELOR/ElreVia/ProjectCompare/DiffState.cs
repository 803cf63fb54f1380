// Stand-in of the host (IDE core) type DiffState: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>How an item of a comparison differs.</summary>
    public enum DiffState
    {
        None,
        Added,
        Deleted,
        Changed
    }
}
