/*
 * Walks the parse tree of a compiled POU and turns its label statements into input-assistant
 * items. CollectLabels resets the collector state in fields and hands the visitor to the tree
 * root. Control-flow visits then push it down into loop bodies, sequences, IF branches and CASE
 * branches. Each label that passes the optional filter becomes a LabelInputAssistantItem in the
 * returned list. Every other node kind has an empty visit, so the walk stops there.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// The visitor keeps its collection state in instance fields. One instance should therefore run
	/// only one CollectLabels pass at a time.
	/// </summary>
	internal class ExpressionVisitor : PELTELOR.ElreVia.Core.LanguageModel.IExprVisitor
	{
		#region fields
		/// <summary>
		/// Stays false until CollectLabels runs; the label visit ignores labels while it is false.
		/// </summary>
		bool _bCollectLabels = false;
		/// <summary>
		/// A null callback means no filter: every visited label is collected.
		/// </summary>
		Common.CollectLabelsCallback _labelCallback = null;
		LList<IInputAssistantItem> _itemList = null;

		#endregion
		/// <summary>
		/// Each call starts a fresh list, so results from an earlier call on the same instance are
		/// not carried over. For example, a POU with labels L1 and L2 in its body yields two items,
		/// in the order the walk reaches them.
		/// </summary>
		public PELTELOR.ElreVia.Utilities.LList<IInputAssistantItem> CollectLabels(ICompiledPOU cpou, Common.CollectLabelsCallback labelCallback)
		{
			_itemList = new LList<IInputAssistantItem>();
			_bCollectLabels = true;
			_labelCallback = labelCallback;
			// The tree root dispatches back into one of the visit overloads. Which labels are
			// found depends on how far those overloads descend.
			cpou.ParseTree.AcceptVisitor(this);
			return _itemList;

		}

		/// <summary>
		/// Only the controlled body can hold label statements here, so the loop condition is not
		/// visited.
		/// </summary>
		public void visit(PELTELOR.ElreVia.Core.LanguageModel.IWhileStatement whilst)
		{
			if (whilst.Controlled != null) whilst.Controlled.AcceptVisitor(this);
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.IRepeatStatement repeat)
		{
			if (repeat.Controlled != null) repeat.Controlled.AcceptVisitor(this);
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.IForStatement forloop)
		{
			if (forloop.Controlled != null) forloop.Controlled.AcceptVisitor(this);
		}

		/// <summary>
		/// Sequences are the main way the walk fans out. Each statement is visited in source order,
		/// which is the order of the resulting items.
		/// </summary>
		public void visit(PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement seq)
		{
			foreach (IStatement st in seq.Statements) st.AcceptVisitor(this);
		}
		/// <summary>
		/// Assignments cannot contain label statements, so nothing below them is walked.
		/// </summary>
		public void visit(PELTELOR.ElreVia.Core.LanguageModel.IAssignmentExpression assign)
		{
		}

		/// <summary>
		/// Visits the THEN body, the body of each ELSIF branch in order, and then the ELSE body.
		/// Labels come out in that branch order.
		/// </summary>
		public void visit(PELTELOR.ElreVia.Core.LanguageModel.IIfStatement ifst)
		{
			if (ifst.IfThen != null) ifst.IfThen.AcceptVisitor(this);
			if (ifst.ElseIf != null)
				foreach (IElseIf elseif in ifst.ElseIf)
					elseif.Controlled.AcceptVisitor(this);
			if (ifst.IfElse != null) ifst.IfElse.AcceptVisitor(this);

		}

		/// <summary>
		/// The selector and case labels are skipped. Only each case's controlled body and the ELSE
		/// body are walked.
		/// </summary>
		public void visit(PELTELOR.ElreVia.Core.LanguageModel.ICaseStatement casest)
		{
			if (casest.Cases != null)
				foreach (ICase c in casest.Cases)
					if (c.Controlled != null) c.Controlled.AcceptVisitor(this);
			if (casest.Else != null) casest.Else.AcceptVisitor(this);

		}

		/// <summary>
		/// Labels are leaves for this walk; the visitor does not descend past a label statement.
		/// </summary>
		public void visit(PELTELOR.ElreVia.Core.LanguageModel.ILabelStatement label)
		{
			if (_bCollectLabels)
			{
				// The callback decides per label. Returning false drops that label, and a null
				// callback keeps every label.
				if (_labelCallback == null || _labelCallback(label))
				{
					string stName = label.Text;
					// When the node implements ILabelStatement2, its OrgText replaces Text as the
					// displayed name; otherwise Text is used as is.
					if (label is ILabelStatement2)
						stName = (label as ILabelStatement2).OrgText;
					LabelInputAssistantItem item = new LabelInputAssistantItem(stName);
					_itemList.Add(item);
				}
			}
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.IExitStatement exit)
		{
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.IContinueStatement cont)
		{
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.IReturnStatement returnst)
		{
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.IJumpStatement gotost)
		{
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.ICommentStatement comment)
		{
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.IPragmaStatement pragma)
		{
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.IExpressionStatement expstat)
		{
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.ICallExpression call)
		{
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.IOperatorExpression op)
		{
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.IConversionExpression conv)
		{
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.IThisExpression thisexp)
		{
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.IBaseExpression baseexp)
		{
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.ILiteralExpression literal)
		{
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.IAddressExpression address)
		{
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.IVariableExpression variable)
		{
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.IIndexAccessExpression indexaccess)
		{
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.ICompoAccessExpression compo)
		{
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.IDeRefAccessExpression deref)
		{
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.IGlobalScopeExpression globexp)
		{
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.IEmptyStatement empty)
		{
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.ICaseRangeExpression caserange)
		{
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.ICaseLabelStatement caselabel)
		{
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.IBreakPointStatement bpstate)
		{
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.IDefineReference defref)
		{
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.IVariableReference varref)
		{
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.ITypeReference typeref)
		{
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.IPouReference pouref)
		{
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.IDefinedExpression defexp)
		{
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.IPragmaOperatorExpression popexp)
		{
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.IPragmaIfStatement pifst)
		{
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.IDefineStatement defstate)
		{
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.IHasTypeExpression hastype)
		{
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.IHasAttributeExpression hasattribute)
		{
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.IHasValueExpression hasvalue)
		{
		}

		public void visit(PELTELOR.ElreVia.Core.LanguageModel.IPragmaAssertion assertion)
		{
		}
	}
}
