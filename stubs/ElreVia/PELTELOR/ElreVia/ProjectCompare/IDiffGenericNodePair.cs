// Stand-in of the host (IDE core) type IDiffGenericNodePair: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>A row of the generic diff: the left and the right node (null where missing).</summary>
    public interface IDiffGenericNodePair
    {
        IDiffGenericNode Left { get; }

        IDiffGenericNode Right { get; }
    }
}
