// Stand-in of the host (IDE core) type IPredefinedCalleeTypeProvider: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Gives the result type of calls of predefined functions. Implemented by parts (182).</summary>
    public interface IPredefinedCalleeTypeProvider
    {
        /// <summary>The result type of the call, or null when the provider does not know the callee.</summary>
        ICompiledType GetType(ICallExpression callExpression);
    }
}
