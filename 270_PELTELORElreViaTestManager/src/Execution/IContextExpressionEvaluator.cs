/*
 * Evaluates expressions in the current execution context, giving either the result as a string or
 * a string map for the expression's operands.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TestManager.Execution
{
    [ReleasedInterface]
    public interface IContextExpressionEvaluator
    {
        string evaluateExpression(string expression);

        Dictionary<string, string> evaluateExpressionOperands(string expression);
    }
}
