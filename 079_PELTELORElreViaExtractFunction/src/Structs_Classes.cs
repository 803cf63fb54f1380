/*
 * Decides whether a block of selected statements can move into its own function or method without
 * control flow leaving the block, by walking the statement tree with a visitor. Loop depth,
 * collected labels and GOTO statements are instance state that CheckForExternalJump resets at the
 * start of every run, so one visitor can be reused. ExtractFunctionResult carries the generated
 * declaration, body and call text together with the operator kind of the new POU and the
 * configuration that produced it.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using TD = PELTELOR.ElreVia.TextDocument;
using Vardecl = PELTELOR.ElreVia.VarDeclObject;
using STObj = PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.ExtractFunction
{
    /// <summary>
    /// Records a statement that would transfer control out of the examined statements, together
    /// with a flag that stays true once set during a run.
    /// </summary>
    public class ContainsExternalJumpVisitor : IExprVisitor2
    {
        /// <summary>
        /// Count of enclosing FOR, WHILE and REPEAT loops at the current point of the walk;
        /// CONTINUE and EXIT are internal only while it is above zero.
        /// </summary>
        private int _LoopLevel;
        private bool _HasExternalJump;
        private IExprement _ExternalJumpReason;
        /// <summary>
        /// Labels defined inside the examined statements and the GOTOs found. The GOTOs are checked
        /// against the labels only after the whole walk, so a jump to a label appearing later in
        /// the selection is still internal.
        /// </summary>
        private HashSet<string> _InnerLabels = new HashSet<string>();
        private List<IJumpStatement> _Jumps = new List<IJumpStatement>();
        bool IsInLoop { get { return _LoopLevel > 0; } }

        public static bool StaticCheckForExternalJump(IEnumerable<IExprement> exprements, out IExprement reason)
        {
            var visitor = new ContainsExternalJumpVisitor();
            return visitor.CheckForExternalJump(exprements, out reason);
        }
        
        public bool CheckForExternalJump(IEnumerable<IExprement> exprements, out IExprement reason)
        {
            _LoopLevel = 0;
            _HasExternalJump = false;
            _ExternalJumpReason = null;
            _InnerLabels.Clear();
            _Jumps.Clear();

            // Stops at the first top-level statement after which an external jump is known.
            foreach (var ex in exprements)
            {
                ex.AcceptVisitor(this);
                if (_HasExternalJump) break;
            }
            // Any GOTO whose label was not defined inside the selection leaves it; the first such
            // jump in visiting order becomes the reason. Example: GOTO L with L: in the selection
            // passes, GOTO M with no M: fails.
            if (!_HasExternalJump)
            {
                foreach (var j in _Jumps)
                {
                    if (!_InnerLabels.Contains(j.Label))
                    {
                        _HasExternalJump = true;
                        _ExternalJumpReason = j;
                        break;
                    }
                }
            }
            reason = _ExternalJumpReason;
            return _HasExternalJump;
        }

        #region IExprVisitor2 implementation
        /// <summary>
        /// The loop level is raised only while the body is visited, so an EXIT inside the body is
        /// internal but one after the loop is not.
        /// </summary>
        public void visit(IForStatement forloop)
        {
            _LoopLevel += 1;
            forloop.Controlled.AcceptVisitor(this);
            _LoopLevel -= 1;
        }

        public void visit(IRepeatStatement repeat)
        {
            _LoopLevel += 1;
            repeat.Controlled.AcceptVisitor(this);
            _LoopLevel -= 1;
        }

        public void visit(IWhileStatement whilst)
        {
            _LoopLevel += 1;
            whilst.Controlled.AcceptVisitor(this);
            _LoopLevel -= 1;
        }

        /// <summary>
        /// CONTINUE or EXIT outside every loop of the selection would act on a loop outside it, so
        /// it counts as external.
        /// </summary>
        void LoopControl(IExprement control)
        {
            if (!IsInLoop)
            {
                _HasExternalJump = true;
                _ExternalJumpReason = control;
            }
        }

        public void visit(IContinueStatement cont)
        {
            LoopControl(cont);
        }

        public void visit(IExitStatement exit)
        {
            LoopControl(exit);
        }

        /// <summary>
        /// RETURN counts as external even inside a loop, because it leaves the whole POU.
        /// </summary>
        public void visit(IReturnStatement returnst)
        {
            _HasExternalJump = true;
            _ExternalJumpReason = returnst;
        }

        public void visit(ILabelStatement label)
        {
            _InnerLabels.Add(label.Text);
        }

        public void visit(IJumpStatement gotost)
        {
            _Jumps.Add(gotost);
        }

        /// <summary>
        /// Visits every case branch and then the ELSE branch; a null Else means there is none.
        /// </summary>
        public void visit(ICaseStatement casest)
        {
            foreach (var ex in casest.Cases)
            {
                ex.Controlled.AcceptVisitor(this);
            }
            if (casest.Else != null)
            {
                casest.Else.AcceptVisitor(this);
            }
        }

        public void visit(IIfStatement ifst)
        {
            ifst.IfThen.AcceptVisitor(this);
            foreach (var ex in ifst.ElseIf)
            {
                ex.Controlled.AcceptVisitor(this);
            }
            if (ifst.IfElse != null)
            {
                ifst.IfElse.AcceptVisitor(this);
            }
        }

        /// <summary>
        /// Stops visiting further statements of a sequence once an external jump is known.
        /// </summary>
        public void visit(ISequenceStatement seq)
        {
            foreach (var st in seq.Statements)
            {
                st.AcceptVisitor(this);
                if (_HasExternalJump) break;
            }
        }

        /// <summary>
        /// Assignments, expressions and the remaining statement kinds below have no handling, so
        /// the walk does not descend into them.
        /// </summary>
        public void visit(IAssignmentExpression assign)
        {
        }

        public void visit(IPragmaStatement pragma)
        {
        }

        public void visit(IEmptyStatement empty)
        {
        }

        public void visit(ICaseLabelStatement caselabel)
        {
        }

        public void visit(IBreakPointStatement bpstate)
        {
        }

        public void visit(IDefineStatement defstate)
        {
        }

        public void visit(IPragmaIfStatement pifst)
        {
        }

        public void visit(IExpressionStatement expstat)
        {
        }

        public void visit(ICommentStatement comment)
        {
        }

        public void visit(ICallExpression call)
        {
        }

        public void visit(IConversionExpression conv)
        {
        }

        public void visit(IBaseExpression baseexp)
        {
        }

        public void visit(IAddressExpression address)
        {
        }

        public void visit(IIndexAccessExpression indexaccess)
        {
        }

        public void visit(IDeRefAccessExpression deref)
        {
        }

        public void visit(IVariableReference varref)
        {
        }

        public void visit(IPouReference pouref)
        {
        }

        public void visit(IPragmaOperatorExpression popexp)
        {
        }

        public void visit(IHasAttributeExpression hasattribute)
        {
        }

        public void visit(IPragmaAssertion assertion)
        {
        }

        public void visit(IHasConstantValueExpression hasvalue)
        {
        }

        public void visit(IHasValueExpression hasvalue)
        {
        }

        public void visit(IHasTypeExpression hastype)
        {
        }

        public void visit(IDefinedExpression defexp)
        {
        }

        public void visit(ITypeReference typeref)
        {
        }

        public void visit(IDefineReference defref)
        {
        }

        public void visit(ICaseRangeExpression caserange)
        {
        }

        public void visit(IGlobalScopeExpression globexp)
        {
        }

        public void visit(ICompoAccessExpression compo)
        {
        }

        public void visit(IVariableExpression variable)
        {
        }

        public void visit(ILiteralExpression literal)
        {
        }

        public void visit(IThisExpression thisexp)
        {
        }

        public void visit(IOperatorExpression op)
        {
        }
        #endregion

    }

    #region result
    /// <summary>
    /// Output of an extraction: NewInterface and NewImplementation hold the text of the new POU,
    /// NewCall the call text, and ResultPouType the operator kind of the new POU.
    /// </summary>
    public class ExtractFunctionResult
    {
        public ExtractFunctionConfiguration OriginalConfig;
        public readonly string NewImplementation;
        public readonly string NewInterface;
        public readonly string NewCall;
        public readonly Operator ResultPouType;
        public ExtractFunctionResult(ExtractFunctionConfiguration originalConfig, string newImpl, string newInter, string newCall, Operator resultPouType)
        {
            OriginalConfig = originalConfig;
            NewImplementation = newImpl;
            NewInterface = newInter;
            NewCall = newCall;
            ResultPouType = resultPouType;
        }
    }
    #endregion
}
