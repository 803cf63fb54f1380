// Stand-in of the host (IDE core) type IDefinedExpression: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>defined(...) in a conditional pragma.</summary>
    public interface IDefinedExpression : IExpression
    {
    }
}
