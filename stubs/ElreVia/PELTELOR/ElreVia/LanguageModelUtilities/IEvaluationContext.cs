// Stand-in of the host (IDE core) type IEvaluationContext: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    /// <summary>Where a constant expression is evaluated (<see cref="IPreCompileUtilities4.CreateContext3"/>).</summary>
    public interface IEvaluationContext
    {
    }
}
