/*
 * Exception for an expression that could not be resolved. One constructor formats only the
 * expression, the other also the inner exception's message, and both keep the expression for the
 * Expression property.
 */
using System; // Exception

namespace PELTELOR.ElreVia.CNCEditor
{
	internal class InvalidExpressionException : Exception
	{
		public InvalidExpressionException(string stExpression)
			: base(CreateMsg(stExpression))
		{
			m_stExpression = stExpression;
		}

		/// <summary>
		/// innerException must not be null, because its Message is read while the base message is
		/// built, before this body runs.
		/// </summary>
		public InvalidExpressionException(string stExpression, Exception innerException)
			: base(CreateMsg(stExpression, innerException.Message), innerException)
		{
			m_stExpression = stExpression;
		}

		public string Expression {
			get { return m_stExpression; }
		}

		private static string CreateMsg(string stExpression)
		{
			return string.Format(Strings.InvalidExpressionException_1, stExpression);
		}

		private static string CreateMsg(string stExpression, string stErr)
		{
			return string.Format(Strings.InvalidExpressionException_2, stExpression, stErr);
		}

		string m_stExpression;
	}
}
