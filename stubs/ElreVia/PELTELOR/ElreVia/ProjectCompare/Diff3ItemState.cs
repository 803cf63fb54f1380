// Stand-in of the host (IDE core) type Diff3ItemState: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>How an item of a three-way comparison differs from the base.</summary>
    public enum Diff3ItemState
    {
        Unchanged,
        InsertedLeft,
        InsertedRight,
        InsertedLeftAndRight,
        DeletedLeft,
        DeletedRight,
        Deleted,
        Changed
    }
}
