// Stand-in of the host (IDE core) type ICodeAdapter6: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICodeAdapter6 : ICodeAdapter5
    {
        /// <summary>The property of the expression (e.g. a bool for IsIntermediateResult), or null when unknown.</summary>
        object GetExpressionProperty(ExpressionProperties property, IExpression expr);

        /// <summary>True when a call of the signature notes exception information.</summary>
        bool GenerateExceptionInfo(ISignature signature);
    }
}
