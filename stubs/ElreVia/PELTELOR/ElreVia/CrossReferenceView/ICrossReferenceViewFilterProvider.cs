// Stand-in of the host (IDE core) type ICrossReferenceViewFilterProvider: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.CrossReferenceView
{
    /// <summary>A plug-in asked by the cross-reference view which nodes to leave out.</summary>
    public interface ICrossReferenceViewFilterProvider
    {
        bool IsNodeToRemove(ICrossReferenceNode node);
    }
}
