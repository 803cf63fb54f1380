// Stand-in of the host (IDE core) type IDiffGenericChildReplacement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>A child (by its index) replaced by the node of the other side.</summary>
    public interface IDiffGenericChildReplacement
    {
        int ChildIndex { get; }

        IDiffGenericNode Replacement { get; }
    }
}
