// Stand-in of the host (IDE core) type IExprementVisitor351500: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    /// <summary>The visitor of the parse tree: the namespace access.</summary>
    public interface IExprementVisitor351500 : IExprementVisitor351400
    {
        void visit(_INamespaceAccessExpression namespaceAccessExpression);
    }
}
