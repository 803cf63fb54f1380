// Stand-in of the host (IDE core) type IDiffGenericContentProvider: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// The content of two compared objects for the generic diff: the tree of each side (the children of the returned
    /// root nodes are compared), and the writing of the taken-over differences.
    /// </summary>
    public interface IDiffGenericContentProvider : IDiffGenericContentProviderBase
    {
        IDiffGenericViewer ParentViewer { get; set; }

        IDiffGenericNode GetLeftTree();

        IDiffGenericNode GetRightTree();

        void Finish(bool bCommit);
    }
}
