// Stand-in of the host (IDE core) type ISourcePosition: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The position of a node in its source text.</summary>
    public interface ISourcePosition
    {
    }
}
