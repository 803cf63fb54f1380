/*
 * Decides whether an expression tree holds an IErrorExpression by walking it as a visitor.
 * DoAccept either sets a flag on an error node or lets the node call back into a visit overload.
 * The walk enters only operator operands, conversion sources, index bases and indices, both sides
 * of a component access, dereference bases, case range bounds and case label values. Every other
 * node ends the walk on its branch.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
	internal sealed class ErrorExpressionChecker : IExprVisitor
	{
		internal bool ContainsError(IExpression expression)
		{
			// Cleared first, so a true left by an earlier call on the same instance does not carry
			// over.
			_bErrorExpressionFound = false;
			DoAccept(expression);
			return _bErrorExpressionFound;
		}

		private void DoAccept(IExpression expression)
		{
			// An error node is not descended into, so nothing below it is examined.
			if (expression is IErrorExpression)
			{
				_bErrorExpressionFound = true;
			}
			else
			{
				// The node calls the visit overload for its own kind, which may call DoAccept
				// again on its children.
				expression.AcceptVisitor(this);
			}
		}

		public void visit(IWhileStatement whilst)
		{
		}

		public void visit(IRepeatStatement repeat)
		{
		}

		public void visit(IForStatement forloop)
		{
		}

		public void visit(IExitStatement exit)
		{
		}

		public void visit(IContinueStatement cont)
		{
		}

		public void visit(ISequenceStatement seq)
		{
		}

		public void visit(IAssignmentExpression assign)
		{
		}

		public void visit(IIfStatement ifst)
		{
		}

		public void visit(IReturnStatement returnst)
		{
		}

		public void visit(IJumpStatement gotost)
		{
		}

		public void visit(ILabelStatement label)
		{
		}

		public void visit(ICommentStatement comment)
		{
		}

		public void visit(IPragmaStatement pragma)
		{
		}

		public void visit(IExpressionStatement expstat)
		{
		}

		/// <summary>
		/// Arguments are not entered, so an error inside a call's arguments leaves the result
		/// false.
		/// </summary>
		public void visit(ICallExpression call)
		{
		}

		public void visit(IOperatorExpression op)
		{
			// The loop does not stop after a hit; the flag is only ever set to true during a walk.
			// For a + <error> + b, the second operand sets it.
			foreach (IExpression operand in op.Operands)
			{
				DoAccept(operand);
			}
		}

		public void visit(IConversionExpression conv)
		{
			DoAccept(conv.Exp);
		}

		public void visit(IThisExpression thisexp)
		{
		}

		public void visit(IBaseExpression baseexp)
		{
		}

		public void visit(ILiteralExpression literal)
		{
		}

		public void visit(IAddressExpression address)
		{
		}

		public void visit(IVariableExpression variable)
		{
		}

		public void visit(IIndexAccessExpression indexaccess)
		{
			DoAccept(indexaccess.Var);
			foreach (IExpression exp in indexaccess.Accesses)
			{
				DoAccept(exp);
			}
		}

		public void visit(ICompoAccessExpression compo)
		{
			DoAccept(compo.Left);
			DoAccept(compo.Right);
		}

		public void visit(IDeRefAccessExpression deref)
		{
			DoAccept(deref.Base);
		}

		public void visit(IGlobalScopeExpression globexp)
		{
		}

		public void visit(IEmptyStatement empty)
		{
		}

		public void visit(ICaseRangeExpression caserange)
		{
			DoAccept(caserange.Low);
			DoAccept(caserange.High);
		}

		public void visit(ICaseLabelStatement caselabel)
		{
			foreach (IExpression exp in caselabel.cases)
			{
				DoAccept(exp);
			}
		}

		public void visit(ICaseStatement casest)
		{
		}

		public void visit(IBreakPointStatement bpstate)
		{
		}

		public void visit(IDefineReference defref)
		{
		}

		public void visit(IVariableReference varref)
		{
		}

		public void visit(ITypeReference typeref)
		{
		}

		public void visit(IPouReference pouref)
		{
		}

		public void visit(IDefinedExpression defexp)
		{
		}

		public void visit(IPragmaOperatorExpression popexp)
		{
		}

		public void visit(IPragmaIfStatement pifst)
		{
		}

		public void visit(IDefineStatement defstate)
		{
		}

		public void visit(IHasTypeExpression hastype)
		{
		}

		public void visit(IHasAttributeExpression hasattribute)
		{
		}

		public void visit(IHasValueExpression hasvalue)
		{
		}

		public void visit(IPragmaAssertion assertion)
		{
		}

		private bool _bErrorExpressionFound;
	}
}
