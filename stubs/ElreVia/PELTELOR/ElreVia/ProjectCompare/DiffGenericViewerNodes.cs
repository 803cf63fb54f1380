// Stand-in of the host (IDE core) type DiffGenericViewerNodes: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>The parent of a node pair in the compare view (the parent of its left node, or of its right one when it has no left).</summary>
    public static class DiffGenericViewerNodes
    {
        extension(IDiffGenericViewer viewer)
        {
            public IDiffGenericNodePair GetParentNode(IDiffGenericNodePair pair)
            {
                if (pair == null)
                    return null;
                return viewer.GetParentNode(pair.Left ?? pair.Right);
            }
        }
    }
}
