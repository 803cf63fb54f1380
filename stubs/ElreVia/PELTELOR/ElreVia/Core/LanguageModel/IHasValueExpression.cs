// Stand-in of the host (IDE core) type IHasValueExpression: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>hasvalue(...) in a conditional pragma.</summary>
    public interface IHasValueExpression : IExpression
    {
    }
}
