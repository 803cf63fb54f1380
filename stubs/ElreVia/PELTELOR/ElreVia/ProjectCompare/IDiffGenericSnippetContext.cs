// Stand-in of the host (IDE core) type IDiffGenericSnippetContext: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>What a snippet provider is given to make its part of a tree: the viewer (and, by its kind, the values to show).</summary>
    public interface IDiffGenericSnippetContext
    {
        IDiffGenericViewer ParentViewer { get; set; }
    }
}
