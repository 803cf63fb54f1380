// Stand-in of the host (IDE core) type IConstantEvaluator: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    /// <summary>Evaluates constant expressions.</summary>
    public interface IConstantEvaluator
    {
        /// <summary>The value of the expression; null when it is no constant.</summary>
        ILiteralValue Evaluate(string stExpression);
    }
}
