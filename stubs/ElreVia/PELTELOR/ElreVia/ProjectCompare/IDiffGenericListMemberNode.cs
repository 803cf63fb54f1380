// Stand-in of the host (IDE core) type IDiffGenericListMemberNode: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>A member of a list node, with its row index in the aligned diff of both lists.</summary>
    public interface IDiffGenericListMemberNode : IDiffGenericNode
    {
        int VirtualIndex { get; set; }
    }
}
