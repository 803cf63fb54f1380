// Written for this build: the network object plug-in's own INWLLanguageModelBuilder2 (not shipped), with only the members its callers use.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface INWLLanguageModelBuilder2 : INWLLanguageModelBuilder
    {
        IAssignmentExpression CreateAssignmentExpression(IExpression lhs, IExpression rhs, bool outputAssignment);
        IStatement CreateAssignmentStatement(IExpression lhs, IExpression rhs, IFlags2 flags, bool noBp);
        ICallExpression2 CreateCallExpression(IExpression target, bool negate, string callee, List<IAssignmentExpression> inputAssignments, List<IAssignmentExpression> outputAssignments);
        IStatement CreateCallStatement(ICallExpression callExpression);
        IExpression CreateCompoAccessExpression(string name, string member);
        IStatement CreateErrorStatement(string pattern, params object[] args);
        IExprementPosition CreateExprementPosition(long position);
        IExpression CreateExpression(string text);
        IExpression CreateExpression(string stText, string stAlternativeText);
        IExpressionStatement CreateExpressionStatement(IExpression expInner);
        IIfStatement CreateIfStatement(IExpression condition, IStatement thenBlock);
        IIfStatement CreateIfStatement(IExpression expCondition, IStatement thenBlock, IStatement elseBlock);
        IIfStatement CreateIfStatement(IExpression expCondition, ISequenceStatement2 seqThen);
        IIfStatement CreateIfStatement(IExpression expCondition, ISequenceStatement2 seqThen, ISequenceStatement2 seqElse);
        IIfStatement CreateIfStatement(IList<IExpression> exprConditions, IList<ISequenceStatement2> seqThens, ISequenceStatement2 seqElse);
        IJumpStatement CreateJumpStatement(IExpression condition, string label);
        ILabelStatement CreateLabelStatement(string label);
        IOperatorExpression CreateNegatedExpression(IExpression expression);
        IOperatorExpression CreateOperatorExpression(Operator op, List<IExpression> expOperands);
        IReturnStatement CreateReturnStatement(IExpression condition);
        ISequenceStatement CreateSequenceStatement();
        IExpression CreateVariableExpression(string text);
        IStatement CreateWarningStatement(string pattern, params object[] args);
        ISequenceStatement2 ParseSTSnippet(string snippet);
    }
}
