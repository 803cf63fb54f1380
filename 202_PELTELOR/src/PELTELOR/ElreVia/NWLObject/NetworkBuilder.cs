/*
 * Turns a statement or expression tree into a box tree by visiting each node and leaving the
 * result in the top frame of a stack. Before visiting a child, a visitor pushes a frame, reads the
 * child's tree from the top frame, then pops it, so nested expressions are built bottom-up.
 * Operands become BoxTreeOperand leaves; operators, conversions and calls become BoxTreeBox nodes;
 * assignments, returns and jumps become BoxTreeAssign nodes. Unsupported nodes leave the top frame
 * unchanged. A static field links an assignment to an unconditional return or jump that follows
 * it.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Messages;


namespace PELTELOR.ElreVia.NWLObject
{

    public class NetworkBuilder : IExprVisitor
    {
        /// <summary>
        /// One frame of the builder stack. It holds the tree produced by the latest visit at this
        /// level and is null until something is built.
        /// </summary>
        private class NetworkBuilderStackContent
        {
            private IBoxTree _boxtree;

            public IBoxTree CurrentBoxTree
            {
                get { return _boxtree; }
                set { _boxtree = value; }
            }

            public NetworkBuilderStackContent()
            {
                _boxtree = null;
            }
        }

        private System.Guid _guidSignature = System.Guid.Empty;

        /// <summary>
        /// Static, so it is shared by every NetworkBuilder instance. It holds the last assignment
        /// target whose expression starts with _B00, until a return or jump without a condition
        /// uses it and clears it.
        /// </summary>
        static IOperand s_iopLastIntermediate ;

        private LStack<NetworkBuilderStackContent> _stackAttributes = new LStack<NetworkBuilderStackContent>();
        
        /// <summary>
        /// Peeks the stack. The constructor pushes one frame, so this is valid as long as calls to
        /// Pop stay balanced with calls to Push.
        /// </summary>
        private NetworkBuilder.NetworkBuilderStackContent TopOfStack
        {
            get { return _stackAttributes.Peek(); }
        }

        /// <summary>
        /// Reads the top frame. After a complete visit this is the base frame, because every nested
        /// visit pops the frame it pushed.
        /// </summary>
        public IBoxTree GetTree()
        {
            return TopOfStack.CurrentBoxTree;
        }

        public void Push()
        {
            _stackAttributes.Push(new NetworkBuilderStackContent());
        }

        public void Pop()
        {
            _stackAttributes.Pop();
        }

        /// <summary>
        /// Pushes the base frame that GetTree reads. The signature GUID is used later to look up
        /// identifier and signature information for calls.
        /// </summary>
        public NetworkBuilder(System.Guid guidSignature)
        {
            Push();
            _guidSignature = guidSignature;
        }

        public void visit(IWhileStatement whilst)
        {
            // Not supported
        }

        public void visit(IRepeatStatement repeat)
        {
            // Not supported
        }

        public void visit(IForStatement forloop)
        {
            // Not supported
        }

        public void visit(IExitStatement exit)
        {
            // Not supported
        }

        public void visit(IContinueStatement cont)
        {
            // Not supported
        }

        /// <summary>
        /// Every statement writes into the same top frame, so after the loop it holds the tree of
        /// the last statement that set one.
        /// </summary>
        public void visit(ISequenceStatement seq)
        {
            foreach (var stmt in seq.Statements)
            {
                stmt.AcceptVisitor(this);

            }
        }

        public void visit(IAssignmentExpression assign)
        {
            BoxTreeAssign outArgument = new BoxTreeAssign();

            // The right side is built in its own frame, so that building it cannot overwrite the
            // current result.
            Push();
            assign.RValue.AcceptVisitor(this);
            outArgument.RValue = TopOfStack.CurrentBoxTree;
            Pop();

            // If the right side yields no tree, the assignment is dropped and the top frame keeps
            // its previous tree.
            if (outArgument.RValue == null)
                return;

            // A right side that is itself an assign node is flattened. Its right value is taken
            // over and its outputs are copied first, so this assignment's target is appended after
            // them.
            if (outArgument.RValue is BoxTreeAssign)
            {
                BoxTreeAssign assoutarg = outArgument.RValue as BoxTreeAssign;
                outArgument.RValue = assoutarg.RValue;

                foreach (IOperand item in assoutarg.Outputs.List)
                {
                    outArgument.Outputs.AppendOutputItem(item);
                }
            }

            IBoxTree rval;

            Push();
            assign.LValue.AcceptVisitor(this);
            rval = TopOfStack.CurrentBoxTree;
            Pop();

            // When the literal BOOL value 1 is assigned to a call target, the result is just the
            // target's tree, with no assign node around it.
            if (assign.RValue is ILiteralExpression && assign.LValue is ICallExpression)
            {
                IExpression expr = assign.RValue;
                ILiteralExpression lit = (expr is ILiteralExpression ? expr as ILiteralExpression : null);
                if (lit.ConstantType == TypeClass.BOOL && lit.LongValue == 1)
                {
                    TopOfStack.CurrentBoxTree = rval;
                    return;
                }
            }


            // Only a plain operand target produces an assign node. For any other target tree, the
            // top frame is left unchanged.
            IBoxTreeOperand iop = rval as BoxTreeOperand;

            if (iop != null && iop.Operand != null)
            {


                outArgument.Outputs.AppendOutputItem(iop.Operand);


                // Targets starting with _B00 are remembered, so that a following unconditional
                // return or jump can turn this output into that return or jump.
                if (iop.Operand.OperandExpr.StartsWith("_B00"))
                {
                    s_iopLastIntermediate = iop.Operand;
                }

                TopOfStack.CurrentBoxTree = outArgument;
            }
            
        }

        public void visit(IIfStatement ifst)
        {
            // Not supported
        }

        public void visit(IReturnStatement returnst)
        {
            // With a condition, the result is an assign node whose right value is the condition
            // tree and whose single output is an operand flagged Return. If the condition yields
            // nothing, RValue stays unset.
            BoxTreeAssign outArgument = new BoxTreeAssign();

            if (returnst.Condition != null)
            {
                Push();
                returnst.Condition.AcceptVisitor(this);

                if (TopOfStack.CurrentBoxTree != null)
                    outArgument.RValue = TopOfStack.CurrentBoxTree;

                Pop();
            }
            else
            {
                // With no condition, a remembered intermediate target is reused instead: it is
                // flagged Return, renamed RETURN and cleared. The top frame is set to null, so no
                // separate node is produced.
                if (s_iopLastIntermediate != null)
                {
                    s_iopLastIntermediate.Flags.Return = true;
                    s_iopLastIntermediate.OperandExpr = "RETURN";
                    s_iopLastIntermediate = null;
                    TopOfStack.CurrentBoxTree = null;
                    return;
                }

                // With no remembered target, the right value is the constant operand TRUE, giving
                // an unconditional return output.
                BoxTreeOperand iop = new BoxTreeOperand();
                iop.Operand.OperandExpr = "TRUE";
                outArgument.RValue = iop;
            }

            Operand op = new Operand();

            op.Flags.Return = true;

            outArgument.Outputs.AppendOutputItem(op);

            TopOfStack.CurrentBoxTree = outArgument;
        }

        public void visit(IJumpStatement gotost)
        {
            // Same shape as a return, except that the output operand carries the jump label as its
            // expression and is flagged Jump.
            BoxTreeAssign outArgument = new BoxTreeAssign();

            if (gotost.Condition != null)
            {
                Push();
                gotost.Condition.AcceptVisitor(this);

                if (TopOfStack.CurrentBoxTree != null)
                    outArgument.RValue = TopOfStack.CurrentBoxTree;

                Pop();
            }
            else
            {


                // A remembered intermediate target becomes the jump itself: it takes the label as
                // its expression and is flagged Jump.
                if (s_iopLastIntermediate != null)
                {
                    s_iopLastIntermediate.Flags.Jump = true;
                    s_iopLastIntermediate.OperandExpr = gotost.Label;
                    s_iopLastIntermediate = null;
                    TopOfStack.CurrentBoxTree = null;
                    return;
                }

                BoxTreeOperand biop = new BoxTreeOperand();
                biop.Operand.OperandExpr = "TRUE";
                outArgument.RValue = biop;

            }

            Operand op = new Operand();

            op.OperandExpr = gotost.Label;
            op.Flags.Jump = true;


            outArgument.Outputs.AppendOutputItem(op);

            TopOfStack.CurrentBoxTree = outArgument;
        }

        public void visit(ILabelStatement label)
        {
            //Not suvoerted
        }

        public void visit(ICommentStatement comment)
        {
            //Not suvoerted
        }

        public void visit(IPragmaStatement pragma)
        {
            //Not suvoerted
        }

        public void visit(IExpressionStatement expstat)
        {
            expstat.Expr.AcceptVisitor(this);
        }

        public void visit(ICallExpression call)
        {
            // The box is first named after the callee. The identifier lookup below can replace
            // that name with a type and supply the output slots and input parameter names.
            BoxTreeBox box = new BoxTreeBox();

            box.BoxType = call.Callee.ToString();

            box.Instance.OperandExpr = null;

            IPreCompileContext currentContext;

            // If currentContext comes back null, no identifier lookup happens. The box then gets
            // positional inputs only, with no parameter names and no outputs.
            APEnvironment.LanguageModelMgr.FindSignature(_guidSignature,
                                                          out currentContext);

            IPrecompileScope globalScope = currentContext != null ? currentContext.CreatePrecompileScope(System.Guid.Empty) : null;

            ISignature signature = null;

            if (currentContext != null)
            {

                IIdentifierInfo[] iil = currentContext.GetIdentifierInfo(_guidSignature, call.Callee.ToString());

                if (iil != null && iil.Length > 0)
                {


                    // For a function block, the callee name becomes the instance expression and
                    // the box type becomes the instance's type, whose signature is searched
                    // globally in upper case. For a PROGRAM, the identifier's own signature is
                    // used.
                    if (iil[0].Type != null && iil[0].Type.Class == TypeClass.FUNCTIONBLOCK)
                    {
                        box.Instance.OperandExpr = box.BoxType;

                        box.BoxType = iil[0].Type.ToString();

                        signature = globalScope.FindSignatureGlobal(box.BoxType.ToUpperInvariant());
                    }
                    else if (iil[0].Signature != null && iil[0].Signature.POUType == Operator.PROGRAM)
                    {
                        signature = iil[0].Signature;
                    }
                }


                if (signature != null)
                {
                    box.CallType = signature.POUType;


 
                    // Each non-RETAIN output adds one output slot: the first slot gets null, and
                    // later ones get an operand with an empty expression. For example, three such
                    // outputs give the slots null, "", "". Parameter names are added except for
                    // PROGRAM and PROPERTYGET calls.
                    bool first = true;

                    foreach (IVariable output in signature.AllOutputs)
                    {
                        if (!output.HasFlag(VarFlag.RETAIN))
                        {

                            if (box.CallType != Operator.PROGRAM && box.CallType != Operator.PROPERTYGET)
                                box.OutputParams.AppendParam(output.OrgName, output.Type.ToString());

                            if (!first)
                            {
                                IOperand op = new Operand();

                                op.OperandExpr = "";
                                box.Outputs.AppendOutputItem(op);
                            }
                            else
                            {
                                box.Outputs.AppendOutputItem(null);
                                first = false;
                            }

                        }

                    }
                }
            }

            IAssignmentExpression[] args = call.InputAssigns;
            IVariable[] inputs = new IVariable[0];
            IVariable[] inOuts = new IVariable[0];

            if (signature != null)
            {
                inputs = signature.Inputs;
                inOuts = signature.InOuts;
            }

            // Loops over the larger of the input count and the argument count. For example, with 2
            // inputs, 1 in-out and 4 arguments, indexes 0 and 1 are named after inputs, index 2
            // after the in-out, and index 3 gets no name.
            int nArraySize = inputs.Length;

            if (args.Length > nArraySize)
                nArraySize = args.Length;

            for (int nArg = 0; nArg < nArraySize; ++nArg)
            {

                if (nArg < inputs.Length)
                {
                    IVariable iVar = inputs[nArg];
                    box.InputParams.AppendParam(iVar.OrgName, iVar.Type.ToString());
                }
                else if (nArg >= inputs.Length && nArg < (inputs.Length + inOuts.Length)) //InOuts handling
                {
                    IVariable iVar = inOuts[nArg - inputs.Length];
                    box.InputParams.AppendParam(iVar.OrgName, iVar.Type.ToString());
                }

                // Each argument is built in its own frame. An index with no argument, a null right
                // value, or right-value text equal to !!!ERROR!!! gets an operand with an empty
                // expression instead. A built argument that yields no tree adds no input item.
                if (nArg < args.Length && args[nArg].RValue != null && args[nArg].RValue.ToString() != "!!!ERROR!!!")
                {
                    Push();

                    args[nArg].RValue.AcceptVisitor(this);

                    if (TopOfStack.CurrentBoxTree != null)
                        box.AppendInputItem(TopOfStack.CurrentBoxTree);

                    Pop();

                }
                else
                {
                    BoxTreeOperand op = new BoxTreeOperand();
                    op.Operand.OperandExpr = "";
                    box.AppendInputItem(op);
                }
            }

            TopOfStack.CurrentBoxTree = box;
        }

        public void visit(IDefineReference defref)
        {
            // Not supported
        }

        public void visit(IVariableReference varref)
        {
            // Not supported
        }

        public void visit(ITypeReference typeref)
        {
            // Not supported
        }

        public void visit(IPouReference pouref)
        {
            // Not supported
        }

        public void visit(IDefinedExpression defexp)
        {
            // Not supported
        }

        public void visit(IPragmaOperatorExpression popexp)
        {
            // Not supported
        }

        public void visit(IPragmaIfStatement pifst)
        {
            // Not supported
        }

        public void visit(IDefineStatement defstate)
        {
            // Not supported
        }

        public void visit(IHasTypeExpression hastype)
        {
            // Not supported
        }

        public void visit(IHasAttributeExpression hasattribute)
        {
            // Not supported
        }

        public void visit(IHasValueExpression hasvalue)
        {
            // Not supported
        }

        public void visit(IPragmaAssertion assertion)
        {
            // Not supported
        }

        /// <summary>
        /// Marks the operators for which visit(IOperatorExpression) merges a nested box of the same
        /// type into one box with more inputs.
        /// </summary>
        public bool IsExtensible(Operator op)
        {
            switch (op)
            {
                case Operator.AND:
                case Operator.OR:
                case Operator.ADD:
                case Operator.MUL:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns fixed names for the listed operators and the upper-cased enum name for every
        /// other operator.
        /// </summary>
        public string GetTextOfOperator(Operator op)
        {
            switch (op)
            {
                case Operator.ADD:
                    return "ADD";
                case Operator.SUB:
                    return "SUB";
                case Operator.MUL:
                    return "MUL";
                case Operator.MOD:
                    return "MOD";
                case Operator.EXPT:
                    return "EXPT";
                case Operator.LT:
                    return "LT";
                case Operator.LE:
                    return "LE";
                case Operator.EQ:
                    return "EQ";
                case Operator.NE:
                    return "NE";
                case Operator.GT:
                    return "GT";
                case Operator.GE:
                    return "GE";
                default:
                    return op.ToString().ToUpperInvariant();
            }
        }

        public void visit(IOperatorExpression op)
        {

            // NEG creates no box. Its single operand is visited in the current frame, and the
            // resulting tree's Negation2 flag is set. With any operand count other than one,
            // nothing happens.
            if (op.Code == Operator.NEG)
            {
                IExpression[] operands_ = op.Operands;
                if (operands_.Length == 1)
                {
                    operands_[0].AcceptVisitor(this);
                    IBoxTree et = TopOfStack.CurrentBoxTree;
                    if (et != null)
                    {
                        IFlags flags = et.Flags;
                        (flags as IFlags2).Negation2 = true;
                    }
                }
                return;
            }

            BoxTreeBox box = new BoxTreeBox();

            box.BoxType = GetTextOfOperator(op.Code);

            box.Instance.OperandExpr = null;

            IExpression[] operands = op.Operands;

            IBoxTree lastBoxTree = null;

            // Each operand is built in its own frame. For AND, OR, ADD and MUL, an operand that is
            // a box of the same type hands over its inputs directly, so (a AND b) AND c becomes
            // one AND box with the inputs a, b and c.
            foreach (var operand in operands)
            {

                Push();

                operand.AcceptVisitor(this);

                lastBoxTree = TopOfStack.CurrentBoxTree;

                Pop();

                if (IsExtensible(op.Code) && lastBoxTree is BoxTreeBox)
                {
                    BoxTreeBox boxTH = lastBoxTree as BoxTreeBox;

                    if (boxTH.BoxType == box.BoxType)
                    {

                        foreach (IBoxTree item in boxTH.InputItemList)
                            box.AppendInputItem(item);


                        continue;
                    }
                }

                // If any operand that is not merged yields no tree, the whole operator is
                // abandoned and the top frame keeps whatever it held before.
                if (lastBoxTree == null)
                    return;

                box.AppendInputItem(lastBoxTree);
            }


            TopOfStack.CurrentBoxTree = box;
        }

        public void visit(IConversionExpression conv)
        {
            // The box type is built as FROM_TO_TO from the upper-cased type class names, with DT
            // and TOD forced to those spellings. For example, a conversion from DT to TOD gives
            // DT_TO_TOD.
            String stFrom = conv.From.ToString().ToUpperInvariant();

            if (conv.From == TypeClass.DT)
                stFrom = "DT";
            if (conv.From == TypeClass.TOD)
                stFrom = "TOD";

            String stTo = conv.To.ToString().ToUpperInvariant();

            if (conv.To == TypeClass.DT)
                stTo = "DT";
            if (conv.To == TypeClass.TOD)
                stTo = "TOD";


            BoxTreeBox box = new BoxTreeBox();

            box.BoxType = stFrom + "_TO_" + stTo;

            box.Instance.OperandExpr = null;

            Push();

            conv.Exp.AcceptVisitor(this);

            IBoxTree lastBoxTree = TopOfStack.CurrentBoxTree;

            Pop();

            // If the converted expression yields nothing, no box is set and the top frame is
            // unchanged.
            if (lastBoxTree != null)
            {
                box.AppendInputItem(lastBoxTree);
                TopOfStack.CurrentBoxTree = box;
            }
        }

        public void visit(IThisExpression thisexp)
        {
            // Leaf expressions become operands whose expression is the node's text. The visitors
            // for base, literal, address, variable, index, component, dereference and global scope
            // follow the same pattern.
            var operand = new BoxTreeOperand();
            operand.Operand.OperandExpr = thisexp.ToString();
            TopOfStack.CurrentBoxTree = operand;
        }

        public void visit(IBaseExpression baseexp)
        {
            var operand = new BoxTreeOperand();
            operand.Operand.OperandExpr = baseexp.ToString();
            TopOfStack.CurrentBoxTree = operand;
        }

        public void visit(ILiteralExpression literal)
        {

            var operand = new BoxTreeOperand();

            operand.Operand.OperandExpr = literal.ToString();

            TopOfStack.CurrentBoxTree = operand;
        }

        public void visit(IAddressExpression address)
        {

            var operand = new BoxTreeOperand();

            operand.Operand.OperandExpr = address.ToString();

            TopOfStack.CurrentBoxTree = operand;     
        }

        public void visit(IVariableExpression variable)
        {
            var operand = new BoxTreeOperand();

            operand.Operand.OperandExpr = variable.ToString();

            TopOfStack.CurrentBoxTree = operand;    
                       
        }

        public void visit(IIndexAccessExpression indexaccess)
        {
            var operand = new BoxTreeOperand();

            operand.Operand.OperandExpr = indexaccess.ToString();

            TopOfStack.CurrentBoxTree = operand;            
        }

        public void visit(ICompoAccessExpression compo)
        {
            var operand = new BoxTreeOperand();

            operand.Operand.OperandExpr = compo.ToString();

            TopOfStack.CurrentBoxTree = operand; 

        }

        public void visit(IDeRefAccessExpression deref)
        {
            var operand = new BoxTreeOperand();

            operand.Operand.OperandExpr = deref.ToString();

            TopOfStack.CurrentBoxTree = operand; 


        }

        public void visit(IGlobalScopeExpression globexp)
        {
            var operand = new BoxTreeOperand();

            operand.Operand.OperandExpr = globexp.ToString();

            TopOfStack.CurrentBoxTree = operand;
        }

        public void visit(IEmptyStatement empty)
        {
            //Not suvoerted
        }

        public void visit(ICaseRangeExpression caserange)
        {
            //Not suvoerted
        }

        public void visit(ICaseLabelStatement caselabel)
        {
            //Not suvoerted
        }

        public void visit(ICaseStatement casest)
        {
            //Not suvoerted
        }


        public void visit(IBreakPointStatement bpstate)
        {
            //Not supported
        }

    }
}
