/*
 * Walks two statement trees in lockstep and reports where they differ, as paired source positions
 * in two lists. Compare puts the second tree's root on a stack and sends the visitor down the
 * first tree. Each visit method treats the stack top as its counterpart, pushes the counterpart's
 * matching child before visiting its own child, and pops afterwards, so the stack top always
 * mirrors the node being visited. A differing node type, mismatched child counts or an optional
 * part missing on one side ends that branch without recording anything. Positions are recorded
 * only where literals or variable names differ.
 */
#region Using Directives
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
#endregion

namespace PELTELOR.ElreVia.CloneDetection.ResultView
{
    /// <summary>
    /// Visitor class that compares two statements and collects the positions of their differences.
    /// </summary>
    class StatementComparer : IExprementVisitor3590
    {
        /// <summary>
        /// Positions on the first statement's side. Entries are added together with those of
        /// _lstPositionsDifferences2, so index i in both lists names the same pair of differing
        /// nodes.
        /// </summary>
        LList<ISourcePosition> _lstPositionsDifferences1 = new LList<ISourcePosition>();
        /// <summary>
        /// Positions on the second statement's side, kept the same length as the first list and in
        /// the same order.
        /// </summary>
        LList<ISourcePosition> _lstPositionsDifferences2 = new LList<ISourcePosition>();

        /// <summary>
        /// Holds EXCStackContent entries whose CurrentExprement is the node of the second tree
        /// matching the node being visited in the first tree. The stack is non-generic, so
        /// TopOfStack casts the peeked object back with as.
        /// </summary>
        private Stack m_stackAttributes = new Stack();

        /// <summary>
        /// Wraps the counterpart in a new EXCStackContent. A null counterpart is pushed as is; the
        /// next visit then sees a null CurrentExprement, fails its type cast and returns without
        /// recording anything.
        /// </summary>
        private void Push(_IExprement exprement)
        {
            EXCStackContent content = new EXCStackContent();
            content.CurrentExprement = exprement;

            m_stackAttributes.Push(content);
        }

        /// <summary>
        /// Every Push in this class is followed by a Pop right after the matching Accept, which
        /// keeps the stack depth equal to the nesting depth of the walk.
        /// </summary>
        private void Pop()
        {
            m_stackAttributes.Pop();
        }

        /// <summary>
        /// Peek throws InvalidOperationException on an empty stack, so the visit methods only work
        /// while Compare has seeded the stack with the root counterpart.
        /// </summary>
        private EXCStackContent TopOfStack
        {
            get { return (m_stackAttributes.Peek() as EXCStackContent); }
        }


        /// <summary>
        /// The lists and the stack come from field initializers, so one instance can be reused for
        /// any number of comparisons.
        /// </summary>
        internal StatementComparer()
        {
        }

        /// <summary>
        /// Clears both result lists first, so the results describe only the latest pair. stmt2 is
        /// pushed as the root counterpart and stmt1 drives the walk, so stmt1's positions land in
        /// PositionsDifferences1. Example: if the statements differ only in one string literal,
        /// each list ends with one entry, pointing at that literal in its own statement.
        /// </summary>
        internal void Compare(_IStatement stmt1, _IStatement stmt2)
        {
            _lstPositionsDifferences1.Clear();
            _lstPositionsDifferences2.Clear();
            this.Push(stmt2);
            stmt1.Accept(this);
            this.Pop();
        }
        
        /// <summary>
        /// Returns the live list, not a copy, so a later Compare clears and refills what a caller
        /// still holds.
        /// </summary>
        internal IEnumerable<ISourcePosition> PositionsDifferences1
        {
            get { return _lstPositionsDifferences1; }
        }

        /// <summary>
        /// Entry i here is the counterpart of entry i in PositionsDifferences1.
        /// </summary>
        internal IEnumerable<ISourcePosition> PositionsDifferences2
        {
            get { return _lstPositionsDifferences2; }
        }

        #region IExprementVisitor Members

        #region Statements

        public void visit(_IWhileStatement whilst)
        {
            // This cast is the type check used by every visit method. When the counterpart is
            // another kind of node, or null, the whole subtree is skipped and no position is
            // recorded for it.
            _IWhileStatement s = TopOfStack.CurrentExprement as _IWhileStatement;
            if (s == null) return; // different types
            // The condition is compared before the body, so the condition's differences come first
            // in both lists.
            Push(s._Condition);         // condition
            whilst._Condition.Accept(this);
            Pop();
            Push(s._Controlled);       // controlled
            whilst._Controlled.Accept(this);
            Pop();
        }

        public void visit(_IRepeatStatement repeat)
        {
            _IRepeatStatement s = TopOfStack.CurrentExprement as _IRepeatStatement;
            if (s == null) return; // different types
            // Same order as the while visit: condition first, then the controlled body.
            Push(s._Condition);         // Repeat expression
            repeat._Condition.Accept(this);
            Pop();
            Push(s._Controlled);       // controlled
            repeat._Controlled.Accept(this);
            Pop();
        }

        public void visit(_IForStatement forloop)
        {
            _IForStatement s = TopOfStack.CurrentExprement as _IForStatement;
            if (s == null) return; // different types
            // The start value, upper bound and body are always compared; only the step is
            // optional.
            Push(s._CounterStart);      // start value
            forloop._CounterStart.Accept(this);
            Pop();
            Push(s._UpperBound);      // upper bound
            forloop._UpperBound.Accept(this);
            Pop();
            // The three nested tests come down to "both steps present". With both null, the first
            // two tests pass but the third fails. With one null, the first or second test fails. A
            // step on only one side is therefore not reported.
            if (forloop._By != null || s._By == null)
            {
                if (forloop._By == null || s._By != null)
                {
                    if (forloop._By != null && s._By != null)
                    {
                        Push(s._By);    // step size
                        forloop._By.Accept(this);
                        Pop();
                    }
                }
            }
            // The body is compared whatever happened with the step.
            Push(s._Controlled);    // controlled
            forloop._Controlled.Accept(this);
            Pop();
        }

        public void visit(_ISequenceStatement seq)
        {
            _ISequenceStatement s = TopOfStack.CurrentExprement as _ISequenceStatement;
            if (s == null)
                return; // different types

            IList<_IStatement> sList1 = seq._StatementList;
            IList<_IStatement> sList2 = s._StatementList;
            int i = 0;
            int j = 0;
            
            // The loop stops once either list runs out, so trailing statements of the longer list
            // are never visited or reported. Example: for [comment, a, b] against [c], the comment
            // is skipped, a is paired with c, then j reaches 1 and b is never compared.
            while (i < sList1.Count && j < sList2.Count)
            {
                // An entry is skipped only when it is an _ICommentStatement and the
                // entry on the other side is not. When both sides match that test, they are
                // paired, and the empty comment visit records nothing.
                if (sList1[i] is _ICommentStatement && !(sList2[j] is _ICommentStatement))
                {
                    i++;
                    continue;
                }
                else if (sList2[j] is _ICommentStatement && !(sList1[i] is _ICommentStatement))
                {
                    j++;
                    continue;
                }
                // Only here do both indices advance together, so each entry that is not skipped is
                // matched with exactly one entry on the other side.
                Push(sList2[j]);
                sList1[i].Accept(this);
                Pop();
                i++;
                j++;
            }
        }

        public void visit(_IAssignmentExpression assign)
        {
            _IAssignmentExpression s = TopOfStack.CurrentExprement as _IAssignmentExpression;
            if (s == null) return; // different types
            // The target is compared before the value, so the target's differences are listed
            // first.
            Push(s._LValue);        // lvalue
            assign._LValue.Accept(this);
            Pop();
            Push(s._RValue);    // rvalue;
            assign._RValue.Accept(this);
            Pop();
        }

        public void visit(_IIfStatement ifst)
        {
            _IIfStatement s = TopOfStack.CurrentExprement as _IIfStatement;
            if (s == null) return; // different types
            // The condition and the then part are always compared.
            Push(s._Condition); // if condition
            ifst._Condition.Accept(this);
            Pop();
            Push(s._IfThen);    // then part
            ifst._IfThen.Accept(this);
            Pop();
            if (ifst._ElseIf != null && s._ElseIf != null)
            {
                IList<_IElseIf> elseIf1 = ifst._ElseIf;
                IList<_IElseIf> elseIf2 = s._ElseIf;
                // Else-if branches are matched by index only when both lists have the same length.
                // A different count skips every branch, even those that would match.
                if (elseIf1.Count == elseIf2.Count)
                {
                    for (int i = 0; i < elseIf1.Count; i++)
                    {
                        Push(elseIf2[i]._Condition); // else if condition
                        elseIf1[i]._Condition.Accept(this);
                        Pop();
                        Push(elseIf2[i]._Controlled); // then part
                        elseIf1[i]._Controlled.Accept(this);
                        Pop();
                    }
                }
            }
            // The else part is compared only when both statements have one; an else on only one
            // side records nothing.
            if (ifst._IfElse != null && s._IfElse != null)
            {
                Push(s._IfElse);    // else part
                ifst._IfElse.Accept(this);
                Pop();
            }
        }

        public void visit(_IReturnStatement returnst)
        {
            _IReturnStatement s = TopOfStack.CurrentExprement as _IReturnStatement;
            if (s == null) return; // different types
            // The return expression is compared only when both sides have one, so a bare return
            // against a return with a value records nothing.
            if (returnst._Condition != null && s._Condition != null)
            {
                Push(s._Condition); // return expression
                returnst._Condition.Accept(this);
                Pop();
            }
        }

        public void visit(_IJumpStatement gotost)
        {
            _IJumpStatement s = TopOfStack.CurrentExprement as _IJumpStatement;
            if (s == null) return; // different types
            // As with return, a jump expression present on only one side is not reported.
            if (gotost._Condition != null && s._Condition != null)
            {
                Push(s._Condition); // jump label expression
                gotost._Condition.Accept(this);
                Pop();
            }
        }

        public void visit(_IExpressionStatement expstat)
        {
            _IExpressionStatement s = TopOfStack.CurrentExprement as _IExpressionStatement;
            if (s == null) return; // different types
            // An expression statement is compared entirely through its wrapped expression.
            Push(s._Expr);  // expression
            expstat._Expr.Accept(this);
            Pop();
        }

        #endregion Statements
        
        #region Expressions

        public void visit(_ICallExpression call)
        {
            _ICallExpression s = TopOfStack.CurrentExprement as _ICallExpression;
            if (s == null) return; // different types
            // The optional condition is compared only when both calls have one.
            if (call._Condition != null && s._Condition != null)
            {
                Push(s._Condition); // condition
                call._Condition.Accept(this);
                Pop();
            }
            // The callee is always compared. If both callees are variable expressions with
            // different names, their positions are recorded.
            Push(s._Callee);    // callee
            call._Callee.Accept(this);
            Pop();
            // The first entry of Inputs selects the argument form: a null first entry selects
            // ParamExpressions, and otherwise _InputAssigns is used. The second call must use the
            // same form and, for ParamExpressions, have the same Inputs count. If the forms
            // differ, neither branch compares anything. Example: Inputs [null, null] against
            // [null] fails the count check, so no arguments are compared.
            if (call.Inputs.Count > 0 && call.Inputs[0] == null)
            {
                if (s.Inputs.Count == call.Inputs.Count && s.Inputs[0] == null)
                {
                    IList<_IExpression> input1 = call.ParamExpressions;
                    IList<_IExpression> input2 = s.ParamExpressions;
                    if (input1.Count == input2.Count)
                    {
                        for (int i = 0; i < input1.Count; i++)
                        {
                            Push(input2[i]);
                            input1[i].Accept(this);
                            Pop();
                        }
                    }
                }
            }
            else if (s.Inputs.Count <= 0 || s.Inputs[0] != null)
            {
                IList<_IAssignmentExpression> input1 = call._InputAssigns;
                IList<_IAssignmentExpression> input2 = s._InputAssigns;
                if (input1.Count == input2.Count)
                {
                    for (int i = 0; i < input1.Count; i++)
                    {
                        Push(input2[i]);
                        input1[i].Accept(this);
                        Pop();
                    }
                }
            }
            // Output assignments are compared apart from the input branch, pairwise by index, when
            // both lists have the same length.
            IList<_IAssignmentExpression> output1 = call._OutputAssigns;
            IList<_IAssignmentExpression> output2 = s._OutputAssigns;
            if (output1.Count == output2.Count)
            { 
                for (int i = 0; i < output1.Count; i++)
                    {
                        Push(output2[i]);
                        output1[i].Accept(this);
                        Pop();
                    }
            }
        }

        public void visit(_IOperatorExpression op)
        {
            _IOperatorExpression s = TopOfStack.CurrentExprement as _IOperatorExpression;
            if (s == null) return; // different types
            IList<_IExpression> sOperandsList = op._OperandsList;
            IList<_IExpression> sOperandsListCompare = s._OperandsList;
            // Operands are paired by position. Only the operand lists are compared in this method,
            // and a different operand count skips all of them.
            if (sOperandsList.Count == sOperandsListCompare.Count)
            {
                for (int i = 0; i < sOperandsList.Count; i++)
                {
                    Push(sOperandsListCompare[i]);
                    sOperandsList[i].Accept(this);
                    Pop();
                }
            }
        }

        public void visit(_INewExpression newexp)
        {
            _INewExpression s = TopOfStack.CurrentExprement as _INewExpression;
            if (s == null) return; // different types
            // The count expression is always compared, before the initializers.
            Push(s._Count); // count expression
            newexp._Count.Accept(this);
            Pop();
            // If the first side has no initializer list, the second side's list is never examined.
            // If the second has none, or a different length, the method returns before any
            // initializer is compared.
            if (newexp._FBInitParams != null)
            {
                if (s._FBInitParams == null || newexp._FBInitParams.Count != s._FBInitParams.Count)
                    return;
                
                for (int i = 0; i < newexp._FBInitParams.Count; i++)
                {
                    // A second-side entry that is not an assignment becomes a null counterpart,
                    // which the assignment visit's type check then skips.
                    Push((s._FBInitParams[i] as _IAssignmentExpression));
                    (newexp._FBInitParams[i] as _IAssignmentExpression).Accept(this);
                    Pop();
                }
            }
        }

        public void visit(_IConversionExpression conv)
        {
            _IConversionExpression s = TopOfStack.CurrentExprement as _IConversionExpression;
            if (s == null) return; // different types
            Push(s._Exp);   // expression
            conv._Exp.Accept(this);
            Pop();
        }

        public void visit(_ILiteralExpression literal)
        {
            _ILiteralExpression s = TopOfStack.CurrentExprement as _ILiteralExpression;
            if (s == null) return; // different types
            // This is one of the two places where differences are recorded. All five value fields,
            // the constant type and the sign flag must match. Any one mismatch records the whole
            // literal once, with one position per side.
            if (literal.ConstantType != s.ConstantType ||
               literal.LongValue != s.LongValue ||
               literal.ULongValue != s.ULongValue ||
               literal.RealValue != s.RealValue ||
               literal.StringValue != s.StringValue ||
               literal.Negative != s.Negative)
            {
                // Both Adds happen together, which keeps the two lists the same length.
                _lstPositionsDifferences1.Add(literal.Position);
                _lstPositionsDifferences2.Add(s.Position);
            }
        }

        public void visit(_IVariableExpression variable)
        {
            _IVariableExpression s = TopOfStack.CurrentExprement as _IVariableExpression;
            if (s == null) return; // different types
            // Variables are the other recording leaf. Only Name is compared, so same-named
            // variables at different places count as equal.
            if (variable.Name != s.Name)
            {
                _lstPositionsDifferences1.Add(variable.Position);
                _lstPositionsDifferences2.Add(s.Position);
            }
        }

        public void visit(_IIndexAccessExpression indexaccess)
        {
            _IIndexAccessExpression s = TopOfStack.CurrentExprement as _IIndexAccessExpression;
            if (s == null) return; // different types
            // The indexed variable is always compared, before the indices.
            Push(s._Var);    // variable
            indexaccess._Var.Accept(this);
            Pop();
            ICollection<_IExpression> sAccesses = indexaccess._Accesses;
            ICollection<_IExpression> sAccessesCompare = s._Accesses;
            // The access lists are ICollection, so entries are fetched by index through
            // GetAccess(i). Unequal counts skip every index.
            if (sAccesses.Count == sAccessesCompare.Count)
            {
                for (int i = 0; i < sAccesses.Count; i++)
                {
                    Push(s.GetAccess(i));
                    indexaccess.GetAccess(i).Accept(this);
                    Pop();
                }
            }
        }

        public void visit(_ICompoAccessExpression compo)
        {
            _ICompoAccessExpression s = TopOfStack.CurrentExprement as _ICompoAccessExpression;
            if (s == null) return; // different types
            // The left part is compared before the right part, so its differences are listed
            // first.
            Push(s._Left);      // left
            compo._Left.Accept(this);
            Pop();
            Push(s._Right);     // right
            compo._Right.Accept(this);
            Pop();
        }

        public void visit(_IDeRefAccessExpression deref)
        {
            _IDeRefAccessExpression s = TopOfStack.CurrentExprement as _IDeRefAccessExpression;
            if (s == null) return; // different types
            // Dereference and the scope expressions below each compare only their single base
            // expression.
            Push(s._Base);      // variable
            deref._Base.Accept(this);
            Pop();
        }
        
        public void visit(_ICopyScopeExpression copyexp)
        {
            _ICopyScopeExpression s = TopOfStack.CurrentExprement as _ICopyScopeExpression;
            if (s == null) return; // different types
            Push(s._Base);  // expression
            copyexp._Base.Accept(this);
            Pop();
        }
        
        public void visit(_IGlobalScopeExpression globexp)
        {
            _IGlobalScopeExpression s = TopOfStack.CurrentExprement as _IGlobalScopeExpression;
            if (s == null) return; // different types
            Push(s._Base);  // expression
            globexp._Base.Accept(this);
            Pop();
        }

        public void visit(_ISystemScopeExpression systemscope)
        {
            _ISystemScopeExpression s = TopOfStack.CurrentExprement as _ISystemScopeExpression;
            if (s == null) return; // different types
            Push(s._Base);  // expression
            systemscope._Base.Accept(this);
            Pop();
        }

        public void visit(_IPoolScopeExpression poolscope)
        {
            _IPoolScopeExpression s = TopOfStack.CurrentExprement as _IPoolScopeExpression;
            if (s == null) return; // different types
            Push(s._Base);  // expression
            poolscope._Base.Accept(this);
            Pop();
        }

        public void visit(_ICaseRangeExpression caserange)
        {
            _ICaseRangeExpression s = TopOfStack.CurrentExprement as _ICaseRangeExpression;
            if (s == null) return; // different types
            // High is compared before Low, so within a range the high value's difference is listed
            // first.
            Push(s._High);  // high value of case range
            caserange._High.Accept(this);
            Pop();
            Push(s._Low);   // low value of case range
            caserange._Low.Accept(this);
            Pop();
        }

        public void visit(_ICaseLabelStatement caselabel)
        {
            _ICaseLabelStatement s = TopOfStack.CurrentExprement as _ICaseLabelStatement;
            if (s == null) return; // different types
            IList<_IExpression> sCases = caselabel._cases;
            IList<_IExpression> sCasesCompare = s._cases;
            // Label values are paired by position; labels with different numbers of values compare
            // none of them.
            if (sCases.Count == sCasesCompare.Count)
            {
                for (int i = 0; i < sCases.Count; i++)
                {
                    Push(sCasesCompare[i]);
                    sCases[i].Accept(this);
                    Pop();
                }
            }
        }

        public void visit(_ICaseStatement casest)
        {
            _ICaseStatement s = TopOfStack.CurrentExprement as _ICaseStatement;
            if (s == null) return; // different types
            // The switch expression is always compared, whether or not the case lists line up.
            Push(s._Switch);    // switch expression
            casest._Switch.Accept(this);
            Pop();
            IList<_ICase> sCases = casest._Cases;
            IList<_ICase> sCasesCompare = s._Cases;
            // Cases are paired by index, label then body for each case. A different case count
            // skips every case, but the else part is still checked.
            if (sCases.Count == sCasesCompare.Count)
            {
                for (int i = 0; i < sCases.Count; i++)
                {
                    Push(sCasesCompare[i]._Label);
                    sCases[i]._Label.Accept(this);
                    Pop();
                    Push(sCasesCompare[i]._Controlled);
                    sCases[i]._Controlled.Accept(this);
                    Pop();
                }
            }

            // The else part is compared only when both statements have one.
            if (casest._Else != null && s._Else != null)
            {
                Push(s._Else); // else statement
                casest._Else.Accept(this);
                Pop();
            }
        }

        public void visit(_IMultipleIndexInitialization errorst) 
        { 
            _IMultipleIndexInitialization s = TopOfStack.CurrentExprement as _IMultipleIndexInitialization;
            if (s == null) return; // different types
            // The number is compared before the value.
            Push(s._Number); 
            errorst._Number.Accept(this); 
            Pop(); 
            Push(s._Value); 
            errorst._Value.Accept(this); 
            Pop(); 
        }

        public void visit(_IArrayInitialization errorexp)
        {
            _IArrayInitialization s = TopOfStack.CurrentExprement as _IArrayInitialization;
            if (s == null) return; // different types
            IList<_IExpression> sStructs = errorexp._InitValues;
            IList<_IExpression> sStructsCompare = s._InitValues;
            // Initial values are paired by position and skipped entirely when the counts differ.
            if (sStructs.Count == sStructsCompare.Count)
            {
                for (int i = 0; i < sStructs.Count; i++)
                {
                    Push(sStructsCompare[i]);
                    sStructs[i].Accept(this);
                    Pop();
                }
            }
        }

        public void visit(_IStructureInitialization errorst)
        {
            _IStructureInitialization s = TopOfStack.CurrentExprement as _IStructureInitialization;
            if (s == null) return; // different types
            IList<_IAssignmentExpression> errorsts = errorst._CompoInits;
            IList<_IAssignmentExpression> errorstsCompare = s._CompoInits;
            // Component initializers are paired by index, so the same components listed in another
            // order are compared crosswise.
            if (errorsts.Count == errorstsCompare.Count)
            {
                for (int i = 0; i < errorsts.Count; i++)
                {
                    Push(errorstsCompare[i]);
                    errorsts[i].Accept(this);
                    Pop();
                }
            }
        }

        public void visit(_IVariableReference varref)
        {
            _IVariableReference s = TopOfStack.CurrentExprement as _IVariableReference;
            if (s == null) return; // different types
            // Variable, type and POU references are compared only through their instance paths.
            Push(s.InstancePath);
            varref.InstancePath.Accept(this);
            Pop();
        }

        public void visit(_ITypeReference typeref)
        {
            _ITypeReference s = TopOfStack.CurrentExprement as _ITypeReference;
            if (s == null) return; // different types
            Push(s.InstancePath);
            typeref.InstancePath.Accept(this);
            Pop();
        }

        public void visit(_IPouReference pouref)
        {
            _IPouReference s = TopOfStack.CurrentExprement as _IPouReference;
            if (s == null) return; // different types
            Push(s.InstancePath);
            pouref.InstancePath.Accept(this);
            Pop();
        }

        public void visit(_IDefinedExpression defexp)
        {
            _IDefinedExpression s = TopOfStack.CurrentExprement as _IDefinedExpression;
            if (s == null) return; // different types
            // Only the referenced item is compared.
            Push(s.ItemReference);
            defexp.ItemReference.Accept(this);
            Pop();
        }

        public void visit(_IPragmaOperatorExpression popexp)
        {
            _IPragmaOperatorExpression s = TopOfStack.CurrentExprement as _IPragmaOperatorExpression;
            if (s == null) return; // different types
            // A different Code is treated like a different node type: the method returns and the
            // operands are never compared or recorded.
            if (popexp.Code != s.Code) return; // different types
            IList<_IExpression> sOperands = popexp.Operands;
            IList<_IExpression> sOperandsCompare = s.Operands;
            if (sOperands.Count == sOperandsCompare.Count)
            {
                for (int i = 0; i < sOperands.Count; i++)
                {
                    Push(sOperandsCompare[i]);
                    sOperands[i].Accept(this);
                    Pop();
                }
            }
        }
        
        public void visit(_IPragmaAssertion assertion)
        {
            _IPragmaAssertion s = TopOfStack.CurrentExprement as _IPragmaAssertion;
            if (s == null) return; // different types
            // Only the assertion condition is compared.
            Push(s.Condition); // Assertion expression
            assertion.Condition.Accept(this);
            Pop();
        }

        public void visit(_IPragmaIfStatement pifst)
        {
            _IPragmaIfStatement s = TopOfStack.CurrentExprement as _IPragmaIfStatement;
            if (s == null) return; // different types
            Push(s.Condition); // if condition
            pifst.Condition.Accept(this);
            Pop();
            Push(s.IfThen);    // then part
            pifst.IfThen.Accept(this);
            Pop();
            if (pifst.ElseIf != null && s.ElseIf != null)
            {
                IList<_IPragmaElseIf> pragmaElseIf1 = pifst.ElseIf;
                IList<_IPragmaElseIf> pragmaElseIf2 = s.ElseIf;
                if (pragmaElseIf1.Count == pragmaElseIf2.Count)
                {
                    for (int i = 0; i < pragmaElseIf1.Count; i++)
                    {
                        Push(pragmaElseIf2[i].Condition); // else if condition
                        pragmaElseIf1[i].Condition.Accept(this);
                        Pop();
                        Push(pragmaElseIf2[i].Controlled); // then part
                        pragmaElseIf1[i].Controlled.Accept(this);
                        Pop();
                    }
                }
            }
            if (pifst.IfElse != null && s.IfElse != null)
            {
                Push(s.IfElse);    // else part
                pifst.IfElse.Accept(this);
                Pop();
            }
        }

        public void visit(_IXRefExpression xref)
        {
            _IXRefExpression s = TopOfStack.CurrentExprement as _IXRefExpression;
            if (s == null) return; // different types
            // The XRef expression is always compared; XRefFrom only when both sides have it.
            Push(s.XRef); // xref expression
            xref.XRef.Accept(this);
            Pop();
            if (xref.XRefFrom != null  && s.XRefFrom != null)
            {
                Push(s.XRefFrom); // xref from expression
                xref.XRefFrom.Accept(this);
                Pop();
            }
        }

        public void visit(_IHasTypeExpression hastype)
        {
            _IHasTypeExpression s = TopOfStack.CurrentExprement as _IHasTypeExpression;
            if (s == null) return; // different types
            // A different Exact flag returns before the variable is compared, so nothing is
            // recorded for this node.
            if (hastype.Exact != s.Exact) return; // different types
            Push(s.Variable);
            hastype.Variable.Accept(this);
            Pop();
        }

        public void visit(_IHasAttributeExpression hasattribute)
        {
            _IHasAttributeExpression s = TopOfStack.CurrentExprement as _IHasAttributeExpression;
            if (s == null) return; // different types
            Push(s.ItemReference);
            hasattribute.ItemReference.Accept(this);
            Pop();
        }

        public void visit(_IHasConstantValueExpression hasvalue)
        {
            _IHasConstantValueExpression s = TopOfStack.CurrentExprement as _IHasConstantValueExpression;
            if (s == null) return; // different types
            // The constant and the constant value are each compared only when both sides have
            // them.
            if (hasvalue._Constant != null && s._Constant != null)
            {
                Push(s._Constant);
                hasvalue._Constant.Accept(this);
                Pop();
            }
            if (hasvalue._ConstantValue != null && s._ConstantValue != null)
            {
                Push(s._ConstantValue);
                hasvalue._ConstantValue.Accept(this);
                Pop();
            }
        }

        #endregion Expressions
        
        public void visit(_ITryCatchStatement trycatchstatement)
        {
            _ITryCatchStatement s = TopOfStack.CurrentExprement as _ITryCatchStatement;
            if (s == null) return; // different types
            // Each part is entered whenever the first statement has it. If the second statement
            // lacks that part, null is pushed and the part's visit returns at its type check, so
            // nothing is recorded for it.
            if (trycatchstatement._Try != null)
            {
                Push(s._Try);
                trycatchstatement._Try.Accept(this);
                Pop();
            }
            if (trycatchstatement._Exception != null)
            {
                Push(s._Exception);
                trycatchstatement._Exception.Accept(this);
                Pop();
            }
            if (trycatchstatement._Catch != null)
            {
                Push(s._Catch);
                trycatchstatement._Catch.Accept(this);
                Pop();
            }
            if (trycatchstatement._Finally != null)
            {
                Push(s._Finally);
                trycatchstatement._Finally.Accept(this);
                Pop();
            }
        }
        #endregion IExprementVisitor Members

        #region not implemented

        /// <summary>
        /// These visits do nothing, so the walk stops at such nodes and no difference at or below
        /// them is reported. Comment statements also end here, which is why paired comments in a
        /// sequence add nothing.
        /// </summary>
        public void visit(_ICompiledPOU cpou) { }

        public void visit(_IExitStatement exit) { }

        public void visit(_IContinueStatement cont) { }

        public void visit(_ILabelStatement label) { }

        public void visit(_ICommentStatement comment) { }

        public void visit(_IPragmaStatement pragma) { }

        public void visit(_IVariableDeclarationStatement vds) { }

        public void visit(_IVariableDeclarationListStatement vdls) { }

        public void visit(_IPOUDeclarationStatement pds) { }

        public void visit(_ITypeDeclarationStatement altdts) { }

        public void visit(_IEnumDeclarationStatement edecl) { }

        public void visit(_IEnumDeclarationListStatement eds) { }

        public void visit(_ICastExpression cast) { }

        public void visit(_ITypeExpression typeexp) { }

        public void visit(_IThisExpression thisexp) { }

        public void visit(_IBaseExpression baseexp) { }

        public void visit(_IAddressExpression address) { }

        public void visit(_IQualifiedNameExpression qne) { }

        public void visit(_IEmptyStatement empty) { }

        public void visit(_IErrorExpression errorexp) { }

        public void visit(_IErrorStatement errorst) { }

        public void visit(_INullExpression errorexp) { }

        public void visit(_INullStatement errorst) { }

        public void visit(_IDefineReference defref) { }

        public void visit(_ITaskReference taskref) { }
        
        public void visit(_IResourceReference resref) { }

        public void visit(_ICompilerVersionExpression compversion) { }

        public void visit(_IBreakPointStatement bpstate) { }

        public void visit(_IDefineStatement defstate) { }

        public void visit(_IIsEnumTypeExpression isenumtype) { }

        public void visit(_IHasValueExpression hasvalue) { }
        #endregion not implemented

    }
}
