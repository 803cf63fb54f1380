/*
 * Builds an ExpressionResume from the text of an expression.
 */
namespace CodeBase.Expressions
{
	public interface IExpressionResumeFactory
	{
		ExpressionResume GetExpression(string expressionText);
	}
}
