// Stand-in of the host (IDE core) type IExprementPosition: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The source position a language model node is created for (null: none).</summary>
    public interface IExprementPosition
    {
    }
}
