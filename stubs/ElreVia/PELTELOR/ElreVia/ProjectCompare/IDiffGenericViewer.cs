// Stand-in of the host (IDE core) type IDiffGenericViewer: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>The generic diff viewer, as its content provider sees it.</summary>
    public interface IDiffGenericViewer : IEmbeddedDiffViewer3
    {
        bool IgnoreWhitespace { get; }

        bool IgnoreComments { get; }

        /// <summary>Shows the two trees of the content provider (it gets this viewer as its parent).</summary>
        void Initialize(IDiffGenericContentProvider contentProvider, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel);

        /// <summary>The pair of nodes above the node (of either side); null for a node of the top level.</summary>
        IDiffGenericNodePair GetParentNode(IDiffGenericNode node);

        /// <summary>The pairs of nodes that have the attribute (IDiffGenericNodeWithAttribute).</summary>
        System.Collections.Generic.IEnumerable<IDiffGenericNodePair> FindNodes(string stAttribute);
    }
}
