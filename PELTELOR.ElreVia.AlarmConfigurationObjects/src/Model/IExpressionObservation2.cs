// Written for this build: part of 101's own code that was not shipped.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>An expression observation that takes its settings from its details text.</summary>
    public interface IExpressionObservation2 : IExpressionObservation
    {
        /// <summary>Takes the settings from a details text (as <see cref="IConfigurable.Details"/> writes it); false, nothing changed, when the text doesn't fit.</summary>
        bool DeriveExpression(string stDetails);

        /// <summary>ArgumentException when the observation doesn't compare with this operator.</summary>
        void CheckSupportedOperator(Operator op);
    }
}
