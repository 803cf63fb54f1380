// Stand-in of the host (IDE core) type IExprementVisitor351400: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    /// <summary>The visitor of the parse tree: the runtime version expression.</summary>
    public interface IExprementVisitor351400 : IExprementVisitor351300
    {
        void visit(_IRuntimeVersionExpression runtimeVersionExpression);
    }
}
