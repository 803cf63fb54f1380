// Stand-in of the host (IDE core) type IHasTypeExpression: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>hastype(...) in a conditional pragma.</summary>
    public interface IHasTypeExpression : IExpression
    {
    }
}
