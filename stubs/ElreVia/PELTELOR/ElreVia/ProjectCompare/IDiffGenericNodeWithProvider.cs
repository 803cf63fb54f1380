// Stand-in of the host (IDE core) type IDiffGenericNodeWithProvider: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>A node whose differences another content provider takes over.</summary>
    public interface IDiffGenericNodeWithProvider : IDiffGenericNode
    {
        IDiffGenericContentProviderBase Provider { get; }
    }
}
