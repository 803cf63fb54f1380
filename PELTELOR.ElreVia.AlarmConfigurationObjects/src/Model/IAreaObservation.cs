// Written for this build: part of 101's own code that was not shipped.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>An observation of an expression against a lower and an upper bound.</summary>
    public interface IAreaObservation : IExpressionObservation
    {
        string LowerBound { get; set; }

        string UpperBound { get; set; }

        Operator ComparisonLowerBound { get; set; }

        Operator ComparisonUpperBound { get; set; }

        Operator[] SupportedLowerBoundOperators { get; }

        Operator[] SupportedUpperBoundOperators { get; }
    }
}
