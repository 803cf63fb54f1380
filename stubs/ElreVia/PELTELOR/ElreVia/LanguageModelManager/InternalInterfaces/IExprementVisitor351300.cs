// Stand-in of the host (IDE core) type IExprementVisitor351300: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    /// <summary>The visitor of the parse tree: the current task expression.</summary>
    public interface IExprementVisitor351300 : IExprementVisitor3590
    {
        void visit(_ICurrentTaskExpression currentTaskExpression);
    }
}
