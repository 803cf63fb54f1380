// Stand-in of the host (IDE core) type IDiffGenericSnippetProvider: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>Makes a part of a content provider's tree (e.g. of a value shared by several kinds of object) and writes what was taken over in it.</summary>
    public interface IDiffGenericSnippetProvider
    {
        /// <summary>The content provider of the whole tree.</summary>
        IDiffGenericContentProviderBase Parent { get; set; }

        IDiffGenericNode GetTree(IObject obj, IDiffGenericSnippetContext ctx);

        void Finish(IObject obj, bool bCommit);
    }
}
