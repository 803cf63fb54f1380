// Stand-in of the host (IDE core) type IPragmaOperatorExpression: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>An operator of a conditional pragma.</summary>
    public interface IPragmaOperatorExpression : IExpression
    {
    }
}
