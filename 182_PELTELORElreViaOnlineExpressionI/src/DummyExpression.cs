namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
	using PELTELOR.ElreVia.Core.LanguageModel;
	using System;

	/// <summary>
	/// Implementation of the IExpression interface that holds a string representation of the expression
	/// </summary>
	public class DummyExpression : IExpression, IExprement
	{
		/// <summary>
		/// Constructor to create an IExpression that holds the string representation of the expression.
		/// This method is intended to be used from the external language interpreter.
		/// </summary>
		/// <param name="type">The return type of the expression</param>
		/// <param name="stExpression">The string representation of the expression</param>
		public DummyExpression(ICompiledType type, string stExpression)
		{
			// A null type is allowed and returned as is; only the text is required, because
			// ToString returns it.
			if (stExpression == null)
			{
				throw new ArgumentNullException("stExpression");
			}

			_type = type;
			_stExpression = stExpression;
		}

		public override string ToString()
		{
			return _stExpression;
		}

		#region IExpression Members

		public ICompiledType Type
		{
			get { return _type; }
		}

		#endregion

		#region IExprement Members

		public int ScratchOffset
		{
			// Every IExprement member returns a neutral value, so the object has no position,
			// literal, location or breakpoint.
			get { return 0; }
		}

		public bool IsStatement
		{
			get { return false; }
		}

		public bool IsLiteral
		{
			get { return false; }
		}

		public ILiteralValue Literal(IScope scope)
		{
			return null;
		}

		public IDataLocation DataLocation(IScope scope)
		{
			return null;
		}

		public ISourcePosition Position
		{
			get { return null; }
		}

		public IBreakpoint SetBreakpoint(int nOffset, byte bySize)
		{
			return null;
		}

		public IBreakpoint Breakpoint
		{
			get { return null; }
		}

		public ICodeGeneratorAttributes CGAttributes
		{
			get
			{
				return null;
			}
			set { }
		}

		public void AddError(string stError)
		{
		}

		public void AddWarning(string stWarning)
		{
		}

		/// <summary>
		/// Does nothing, so visitors such as ErrorExpressionChecker see this node as error-free and
		/// never go into it.
		/// </summary>
		public void AcceptVisitor(IExprVisitor visitor)
		{
		}

		#endregion

		private ICompiledType _type;
		private string _stExpression;
	}
}
