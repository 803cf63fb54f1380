using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
	public abstract class AlarmStandardVisitor : IExprVisitor
	{
		/// <summary>
		/// Public so that subclasses and their constructors can set them; once m_bOK is false,
		/// nothing in this class sets it back.
		/// </summary>
		public bool	m_bOK;
		public string m_stError;
		
		public bool IsPreparationOK
		{
			get
			{
				return m_bOK;
			}
		}
		
		public string ErrorText
		{
			get
			{
				return m_stError;
			}
		}
		
#region WrongOperatorsAndStatements
		public void visit(IWhileStatement whilst) {
			SetError();
		}
		public void visit(IRepeatStatement repeat) {
			SetError();
		}
		public void visit(IForStatement forloop) {
			SetError();
		}
		public void visit(IExitStatement exit) {
			SetError();
		}
		public void visit(IContinueStatement cont) {
			SetError();
		}
		public void visit(ISequenceStatement seq) {
			SetError();
		}
		public void visit(IAssignmentExpression assign) {
			SetError();
		}
		public void visit(IIfStatement ifst) {
			SetError();
		}
		public void visit(IReturnStatement returnst) {
			SetError();
		}
		public void visit(IJumpStatement gotost) {
			SetError();
		}
		public void visit(ILabelStatement label) {
			SetError();
		}
		public void visit(IThisExpression thisexp) {
			SetError();
		}
		public void visit(IBaseExpression baseexp) {
			SetError();
		}
		public void visit(ICaseRangeExpression caserange) {
			SetError();
		}
		public void visit(ICaseLabelStatement caselabel) {
			SetError();
		}
		public void visit(ICaseStatement casest) {
			SetError();
		}
		public void visit(IBreakPointStatement bpstate) {
			SetError();
		}
		public void visit(IDefineReference defref) {
			SetError();
		}
		public void visit(IVariableReference varref) {
			SetError();
		}
		public void visit(ITypeReference typeref) {
			SetError();
		}
		public void visit(IPouReference pouref) {
			SetError();
		}
		public void visit(IDefinedExpression defexp) {
			SetError();
		}
		public void visit(IPragmaOperatorExpression popexp) {
			SetError();
		}
		public void visit(IPragmaIfStatement pifst) {
			SetError();
		}
		public void visit(IDefineStatement defstate) {
			SetError();
		}
		public void visit(IHasTypeExpression hastype) {
			SetError();
		}
		public void visit(IHasAttributeExpression hasattribute) {
			SetError();
		}
		public void visit(IHasValueExpression hasvalue) {
			SetError();
		}
		public void visit(IPragmaAssertion assertion) {
			SetError();
		}
		/// <summary>
		/// Every rejected construct reports the same message, and a later error replaces an earlier
		/// one.
		/// </summary>
		private void SetError() 
		{
			m_stError	=	Strings.Err_NotAllowedExpression;
			m_bOK		=	false;
		}
#endregion
		
#region ExpressionHandlingMethods		
		public void visit(ILiteralExpression literal) {
		}
		
		/// <summary>
		/// The subclass decides whether the variable is valid and how its text is rewritten.
		/// </summary>
		public abstract void visit(IVariableExpression variable);
		
		public abstract void visit(IIndexAccessExpression indexaccess);
		public abstract void visit(ICompoAccessExpression compo);
		
		public void visit(IAddressExpression address) {
		}
		
		public void visit(IGlobalScopeExpression globexp) {
		}
		
		public void visit(IEmptyStatement empty) {
		}
		
		public void visit(ICommentStatement comment) {
		}
		
		public void visit(IPragmaStatement pragma) {
		}
		
		/// <summary>
		/// Checks the expression the statement holds.
		/// </summary>
		public void visit(IExpressionStatement expstat) {
			expstat.Expr.AcceptVisitor(this);
		}
		
		/// <summary>
		/// Each parameter assignment is dispatched back to this visitor and so reaches the
		/// assignment handler above, which rejects it; a call without assignments passes, and the
		/// callee itself is not visited.
		/// </summary>
		public void visit (ICallExpression call) {
			foreach (IAssignmentExpression ia in call.InputAssigns)
			{
				ia.AcceptVisitor(this);
			}
			foreach (IAssignmentExpression oa in call.OutputAssigns)
			{
				oa.AcceptVisitor(this);
			}
		}
		
		public void visit (IOperatorExpression	op) {
			foreach (IExpression opnd in op.Operands)
			{
				opnd.AcceptVisitor(this);
			}
		}
		
		
		public void visit (IConversionExpression conv) {
			conv.Exp.AcceptVisitor(this);
		}
		
		
		/// <summary>
		/// Only the base of a dereference is visited.
		/// </summary>
		public void visit (IDeRefAccessExpression deref) {
			deref.Base.AcceptVisitor(this);
		}
#endregion
	}
}
