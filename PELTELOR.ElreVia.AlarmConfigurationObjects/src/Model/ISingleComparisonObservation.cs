// Written for this build: part of 101's own code that was not shipped.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>An observation that compares its expression with one other expression.</summary>
    public interface ISingleComparisonObservation : IExpressionObservation
    {
        Operator Comparison { get; set; }

        string ExpressionToCompare { get; set; }

        /// <summary>The operators this observation compares with.</summary>
        Operator[] SupportedOperators { get; }
    }
}
