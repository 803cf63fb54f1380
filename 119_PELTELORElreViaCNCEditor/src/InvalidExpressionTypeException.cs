/*
 * Exception raised when an expression has a type that is not accepted; the message formats both
 * the expression and the type object.
 */
using System; // Exception
using PELTELOR.ElreVia.Core.LanguageModel; // IType

namespace PELTELOR.ElreVia.CNCEditor
{
	internal class InvalidExpressionTypeException : Exception
	{
		public InvalidExpressionTypeException(string stExp, IType t)
			: base(CreateMsg(stExp, t))
		{
			m_stExp = stExp;
		}

		public string Expression {
			get { return m_stExp; }
		}

		private static string CreateMsg(string stExp, IType t)
		{
			return string.Format(Strings.InvalidExpressionTypeException_Format, stExp, t);
		}

		string m_stExp;
	}
}
