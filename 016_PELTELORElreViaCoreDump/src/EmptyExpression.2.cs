/*
 * Supplies an inert expression whose only state is a short type built once in the constructor.
 * Every lookup it offers (signature, variable, literal, data location, position, breakpoint)
 * returns null, and its error, warning and visitor calls do nothing.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.CoreDump;

namespace PELTELOR.ElreVia.CoreDump
{
	partial class EmptyExpression : IExpression5
	{
		public EmptyExpression()
		{
			// The cast uses as, so if the created builder does not implement
			// ILanguageModelBuilder5 the next line throws a NullReferenceException.
			ILanguageModelBuilder5 builder = APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder() as ILanguageModelBuilder5;

			_type = builder.CreateSimpleType(TypeClass.T_SHORT);
		}

		#region IExpression5 Member

		public ICompiledType Type
		{
			get { return _type; }
		}

		public ISignature GetSignatureEx(IScope scope)
		{
			return null;
		}

		/// <summary>
		/// Reports constant regardless of scope or bAllocatedOK, even though both Literal overloads
		/// yield no value.
		/// </summary>
		public bool IsConstant(IScope scope, bool bAllocatedOK)
		{
			return true;
		}

		public IVariable GetVariable(IScope scope)
		{
			return null;
		}

		public ISignature GetSignature(IScope scope)
		{
			return null;
		}

		public ILiteralValue Literal(IPrecompileScope scope)
		{
			return null;
		}

		#endregion

		#region IExpression4 Member

		public int ScratchOffset
		{
			get { return 0; }
		}

		#endregion

		#region IExpression3 Member

		public bool IsStatement
		{
			get { return false; }
		}

		public bool IsLiteral
		{
			get { return false; }
		}

		#endregion

		#region IExpression2 Member


		public ILiteralValue Literal(IScope scope)
		{
			return null;
		}

		public IDataLocation DataLocation(IScope scope)
		{
			return null;
		}


		#endregion

		#region IExpression Member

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
			// The setter discards the value, so the getter still returns null after an assignment.
			set
			{

			}
		}

		#endregion

		#region IExprement Member

		public void AddError(string stError)
		{
		}

		public void AddWarning(string stWarning)
		{
		}

		#endregion

		#region IExprement Member


		public void AcceptVisitor(IExprVisitor visitor)
		{
		}

		#endregion
	}
}
