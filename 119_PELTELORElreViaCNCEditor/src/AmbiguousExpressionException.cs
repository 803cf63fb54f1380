/*
 * Exception raised when an expression resolves to more than one identifier declaration. Its
 * message fills a resource format string with the expression text, which the Expression property
 * also returns.
 */
using System; // Exception
using PELTELOR.ElreVia.Core.LanguageModel; // IIdentifierInfo

namespace PELTELOR.ElreVia.CNCEditor
{
	internal class AmbiguousExpressionException : Exception
	{
		public AmbiguousExpressionException(string stExp, IIdentifierInfo[] decls)
			: base(CreateMsg(stExp, decls))
		{
			m_stExp = stExp;
		}

		public AmbiguousExpressionException(string stExp, IIdentifierInfo[] decls, Exception innerException)
			: base(CreateMsg(stExp, decls), innerException)
		{
			m_stExp = stExp;
		}

		public string Expression {
			get { return m_stExp; }
		}

		/// <summary>
		/// Only stExp goes into the formatted message.
		/// </summary>
		private static string CreateMsg(string stExp, IIdentifierInfo[] decls)
		{
			return string.Format(Strings.AmbiguousExpressionException_Format, stExp);
		}

		string m_stExp;
	}
}
