// Stand-in of the host (IDE core): the standard traversal of a language model tree; not the real host.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// Walks a statement or expression of the public language model and calls the visitor's visit of each node, a node
    /// before its parts. A variable named in the scope's POU is also visited with how it is accessed: written (the left
    /// side of an assignment, an output of a call, the counter of FOR), called (the instance a call is made on) or read
    /// (everything else); a component or index access hands its access on to the variable it starts with, a write as a
    /// hard write (the rest of the variable is kept: read and written); its indexes are read, a pointer dereferenced is
    /// read. The formal names of a call's parameters and the member
    /// names after '.' are no variables of the scope: they are visited as nodes only.
    /// </summary>
    internal class StandardTreeTraversal : IStandardTraverser
    {
        readonly IExprementVisitorNoTraversion _visitor;
        readonly IPrecompileScope5 _scope;
        readonly Action<IVariableExpression, AccessFlag> _onVariable;

        StandardTreeTraversal(IExprementVisitorNoTraversion visitor, IPrecompileScope5 scope, Action<IVariableExpression, AccessFlag> onVariable = null)
        {
            _visitor = visitor;
            _scope = scope;
            _onVariable = onVariable;
        }

        /// <summary>
        /// The variables of the statement or expression (and of the statements below it) with how each is accessed, in the order they stand.
        /// </summary>
        internal static void VisitVariables(IExprement exprement, Action<IVariableExpression, AccessFlag> onVariable)
        {
            var traversal = new StandardTreeTraversal(null, null, onVariable);
            traversal.Node(exprement);
        }

        internal static void Run(IExprementVisitorNoTraversion visitor, ISignature4 signature, IPreCompileContext9 context, IExprement exprement)
        {
            if (visitor == null || exprement == null)
                return;
            var scope = (context == null || signature == null ? null : context.CreatePrecompileScope(signature.ObjectGuid)) as IPrecompileScope5;
            var traversal = new StandardTreeTraversal(visitor, scope);
            IStandardTraverser previous = visitor.Traverser;
            visitor.Traverser = traversal;
            try
            {
                traversal.Node(exprement);
            }
            finally
            {
                visitor.Traverser = previous;
            }
        }

        void Node(IExprement node)
        {
            if (node is IStatement statement)
                Statement(statement);
            else if (node is IExpression expression)
                Expression(expression, AccessFlag.Read);
        }

        void Statement(IStatement node)
        {
            switch (node)
            {
                case null:
                    return;
                case ISequenceStatement seq:
                    _visitor?.visit(seq);
                    foreach (IStatement statement in seq.Statements)
                        Statement(statement);
                    return;
                case IExpressionStatement expstat:
                    _visitor?.visit(expstat);
                    Expression(expstat.Expr, AccessFlag.Read);
                    return;
                case IIfStatement ifst:
                    _visitor?.visit(ifst);
                    Expression(Condition(ifst), AccessFlag.Read);
                    Statement(ifst.IfThen);
                    foreach (IElseIf elseIf in ifst.ElseIf)
                    {
                        Expression(Condition(elseIf), AccessFlag.Read);
                        Statement(elseIf.Controlled);
                    }
                    Statement(ifst.IfElse);
                    return;
                case ICaseStatement casest:
                    _visitor?.visit(casest);
                    Expression(casest.Switch, AccessFlag.Read);
                    foreach (ICase oneCase in casest.Cases)
                    {
                        Statement(oneCase.Label);
                        Statement(oneCase.Controlled);
                    }
                    Statement(casest.Else);
                    return;
                case ICaseLabelStatement caselabel:
                    _visitor?.visit(caselabel);
                    foreach (IExpression label in caselabel.cases)
                        Expression(label, AccessFlag.Read);
                    return;
                case IForStatement forloop:
                    _visitor?.visit(forloop);
                    Expression(forloop.CounterStart, AccessFlag.Read);
                    Expression(forloop.UpperBound, AccessFlag.Read);
                    Expression(forloop.By, AccessFlag.Read);
                    Statement(forloop.Controlled);
                    return;
                case IWhileStatement whilst:
                    _visitor?.visit(whilst);
                    Expression(whilst.Condition, AccessFlag.Read);
                    Statement(whilst.Controlled);
                    return;
                case IRepeatStatement repeat:
                    _visitor?.visit(repeat);
                    Statement(repeat.Controlled);
                    Expression(repeat.Condition, AccessFlag.Read);
                    return;
                case IReturnStatement returnst:
                    _visitor?.visit(returnst);
                    Expression(returnst.Condition, AccessFlag.Read);
                    return;
                case IJumpStatement gotost:
                    _visitor?.visit(gotost);
                    Expression(gotost.Condition, AccessFlag.Read);
                    return;
                case IExitStatement exit: _visitor?.visit(exit); return;
                case IContinueStatement cont: _visitor?.visit(cont); return;
                case ILabelStatement label: _visitor?.visit(label); return;
                case IEmptyStatement empty: _visitor?.visit(empty); return;
                case ICommentStatement comment: _visitor?.visit(comment); return;
                case IPragmaStatement pragma: _visitor?.visit(pragma); return;
            }
        }

        /// <summary>The condition of an IF or ELSIF (the stand-in's parse tree keeps it; the public interfaces do not name it).</summary>
        static IExpression Condition(object branch)
        {
            switch (branch)
            {
                case PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces._IIfStatement ifst: return ifst._Condition;
                case PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces._IElseIf elseIf: return elseIf._Condition;
                default: return null;
            }
        }

        void Expression(IExpression node, AccessFlag access)
        {
            switch (node)
            {
                case null:
                    return;
                case IAssignmentExpression assign:
                    _visitor?.visit(assign);
                    Expression(assign.LValue, AccessFlag.Write);
                    Expression(assign.RValue, AccessFlag.Read);
                    return;
                case ICallExpression call:
                    _visitor?.visit(call);
                    Expression(call.Callee, AccessFlag.Call);
                    foreach (IAssignmentExpression input in call.InputAssigns)
                        Parameter(input, AccessFlag.Read);
                    foreach (IAssignmentExpression output in call.OutputAssigns)
                        Parameter(output, AccessFlag.Write);
                    return;
                case IVariableExpression variable:
                    _visitor?.visit(variable);
                    _visitor?.visit(variable, access, _scope);
                    _onVariable?.Invoke(variable, access);
                    return;
                case ICompoAccessExpression compo:
                    _visitor?.visit(compo);
                    _visitor?.visit(compo, access, _scope);
                    Expression(compo.Left, Partial(access));
                    Member(compo.Right);
                    return;
                case IIndexAccessExpression index:
                    _visitor?.visit(index);
                    Expression(index.Var, Partial(access));
                    foreach (IExpression indexExpression in index.Accesses)
                        Expression(indexExpression, AccessFlag.Read);
                    return;
                case IDeRefAccessExpression deref:
                    _visitor?.visit(deref);
                    Expression(deref.Base, AccessFlag.Read);
                    return;
                case IOperatorExpression op:
                    _visitor?.visit(op);
                    foreach (IExpression operand in op.Operands)
                        Expression(operand, AccessFlag.Read);
                    return;
                case ICaseRangeExpression caserange:
                    _visitor?.visit(caserange);
                    Expression(caserange.Low, AccessFlag.Read);
                    Expression(caserange.High, AccessFlag.Read);
                    return;
                case ILiteralExpression literal: _visitor?.visit(literal); return;
                case IErrorExpression error: _visitor?.visit(error); return;
                case IConversionExpression conv: _visitor?.visit(conv); return;
                case IThisExpression thisexp: _visitor?.visit(thisexp); return;
                case IBaseExpression baseexp: _visitor?.visit(baseexp); return;
            }
        }

        /// <summary>A write of a part (a component, an element) of a variable: a hard write (the rest of it is kept: read and written).</summary>
        static AccessFlag Partial(AccessFlag access)
        {
            return access == AccessFlag.Write ? AccessFlag.HardWrite : access;
        }

        /// <summary>A parameter of a call: the assignment, its formal name (a node only), the actual value read or written.</summary>
        void Parameter(IAssignmentExpression parameter, AccessFlag access)
        {
            _visitor?.visit(parameter);
            Member(parameter.LValue);
            Expression(parameter.RValue, access);
        }

        /// <summary>A name that is no variable of the scope (a member after '.', a formal parameter): visited as a node only.</summary>
        void Member(IExpression name)
        {
            if (name is IVariableExpression variable)
                _visitor?.visit(variable);
            else
                Expression(name, AccessFlag.Read);
        }
    }
}
