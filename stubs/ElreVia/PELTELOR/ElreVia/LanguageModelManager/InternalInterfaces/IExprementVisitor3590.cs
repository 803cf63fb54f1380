// Stand-in of the host (IDE core) type IExprementVisitor3590: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    /// <summary>The visitor of the parse tree: the pool scope (__POOL.) access.</summary>
    public interface IExprementVisitor3590 : IExprementVisitor
    {
        void visit(_IPoolScopeExpression poolScopeExpression);
    }
}
