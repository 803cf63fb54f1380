// Stand-in of the host (IDE core) type IExprementVisitorNoTraversion351500: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    /// <summary>A visitor of single nodes (no children walked): the namespace access.</summary>
    public interface IExprementVisitorNoTraversion351500
    {
        void visit(_INamespaceAccessExpression namespaceAccessExpression);
    }
}
