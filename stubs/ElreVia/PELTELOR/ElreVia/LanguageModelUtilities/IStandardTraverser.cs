// Stand-in of the host (IDE core) type IStandardTraverser: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    /// <summary>The standard traversal of a language model tree that is walking a visitor (it sets itself as the visitor's traverser).</summary>
    public interface IStandardTraverser
    {
    }
}
