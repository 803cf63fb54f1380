// Written for this build: part of 116's own code that was not shipped: the input assistant's categories of the alarm group editor's expressions.
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup
{
    /// <summary>The categories offered for the expressions of an alarm group (deactivation, observations, latch variables).</summary>
    internal static class InputAssistantHelper
    {
        /// <summary>Variables, POUs, ST keywords and conversion operators.</summary>
        static IInputAssistantCategory[] ExpressionCategories
        {
            get
            {
                return new IInputAssistantCategory[]
                {
                    APEnvironment.CreateVariablesInputAssistantCategory(),
                    APEnvironment.CreatePOUsInputAssistantCategory(),
                    APEnvironment.CreateSTImplementationKeywordsInputAssistantCategory(),
                    APEnvironment.CreateConversionOperatorsInputAssistantCategory()
                };
            }
        }

        static IInputAssistantCategory[] VariableCategories
        {
            get { return new IInputAssistantCategory[] { APEnvironment.CreateVariablesInputAssistantCategory() }; }
        }

        internal static IInputAssistantCategory[] DeactivationExpressionInputAssistant { get { return ExpressionCategories; } }

        internal static IInputAssistantCategory[] DeactivationExpressionIntelliSense { get { return ExpressionCategories; } }

        internal static IInputAssistantCategory[] DigitalObservationExpressionInputAssistant { get { return ExpressionCategories; } }

        internal static IInputAssistantCategory[] DigitalObservationExpressionIntelliSense { get { return ExpressionCategories; } }

        internal static IInputAssistantCategory[] NumericLimitExpressionInputAssistant { get { return ExpressionCategories; } }

        internal static IInputAssistantCategory[] NumericLimitExpressionIntelliSense { get { return ExpressionCategories; } }

        internal static IInputAssistantCategory[] AnyTypeExpressionInputAssistant { get { return ExpressionCategories; } }

        internal static IInputAssistantCategory[] AnyTypeExpressionIntelliSense { get { return ExpressionCategories; } }

        internal static IInputAssistantCategory[] LatchVariableInputAssistant { get { return VariableCategories; } }

        internal static IInputAssistantCategory[] LatchVariableIntelliSense { get { return ExpressionCategories; } }
    }
}
