// Stand-in of the host (IDE core) type IExpressionStatement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>An expression used as a statement.</summary>
    public interface IExpressionStatement : IStatement
    {
        IExpression Expr { get; }
    }
}
