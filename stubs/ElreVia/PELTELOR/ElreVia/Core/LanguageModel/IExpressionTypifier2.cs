// Stand-in of the host (IDE core) type IExpressionTypifier2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Typifies expressions in the scope of an application.</summary>
    public interface IExpressionTypifier2 : IExpressionTypifier
    {
        /// <summary>Sets the type of the expression and of its parts; a part that cannot be typed keeps a null type.</summary>
        void TypifyExpression(IExpression expression);
    }
}
