// Stand-in of the host (IDE core) type IErrorExpression: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A place where the parser found no valid expression (a syntax error).</summary>
    public interface IErrorExpression : IExpression
    {
    }
}
