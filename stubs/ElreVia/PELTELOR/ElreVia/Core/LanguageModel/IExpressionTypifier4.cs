// Stand-in of the host (IDE core) type IExpressionTypifier4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Newer face of the typifier.</summary>
    public interface IExpressionTypifier4 : IExpressionTypifier2
    {
        /// <summary>As TypifyExpression, with the result types of calls of predefined functions taken from the provider.</summary>
        void TypifyExpression(IExpression expression, IPredefinedCalleeTypeProvider provider);
    }
}
