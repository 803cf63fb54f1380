// Stand-in of the host (IDE core) type IExprementVisitorNoTraversion351400: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    /// <summary>A visitor of single nodes (no children walked): the runtime version expression.</summary>
    public interface IExprementVisitorNoTraversion351400
    {
        void visit(_IRuntimeVersionExpression runtimeVersionExpression);
    }
}
