// Stand-in of the host (IDE core) type IGlobalScopeExpression: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A name looked up in the global scope only (a leading dot).</summary>
    public interface IGlobalScopeExpression : IExpression
    {
    }
}
