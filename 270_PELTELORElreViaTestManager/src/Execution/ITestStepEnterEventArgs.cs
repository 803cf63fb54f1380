/*
 * Carries the step being entered to step enter handlers. The obsolete second version also
 * evaluates expressions with the same two methods that IContextExpressionEvaluator declares.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Storage;
using System;

namespace PELTELOR.ElreVia.TestManager.Execution
{
    [ReleasedInterface]
    public interface ITestStepEnterEventArgs
    {
        ITestScriptAcceptor Step { get; }
    }
    [ReleasedInterface]
    [Obsolete("Substituted by IContextExpressionEvaluator")]
    public interface ITestStepEnterEventArgs2 : ITestStepEnterEventArgs
    {
        string evaluateExpression(string expression);

        System.Collections.Generic.Dictionary<string, string> evaluateExpressionOperands(string expression);
    }
}
