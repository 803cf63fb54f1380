// Stand-in of the host (IDE core) type IDiffGenericNodeOpposeDespiteChanges: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>A node shown as one changed row beside the other side even when its children differ.</summary>
    public interface IDiffGenericNodeOpposeDespiteChanges : IDiffGenericNode
    {
    }
}
