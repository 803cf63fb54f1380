// Stand-in of the host (IDE core) type IExprVisitor2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A visitor of the parse tree that also visits the constant value expressions.</summary>
    public interface IExprVisitor2 : IExprVisitor
    {
        void visit(IHasConstantValueExpression hasvalue);
    }
}
