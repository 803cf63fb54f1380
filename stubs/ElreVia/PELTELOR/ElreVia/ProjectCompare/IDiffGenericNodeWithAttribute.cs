// Stand-in of the host (IDE core) type IDiffGenericNodeWithAttribute: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>A node found by an attribute name.</summary>
    public interface IDiffGenericNodeWithAttribute : IDiffGenericNode
    {
        bool HasAttribute(string stAttribute);
    }
}
