/*
 * Turns the elements of a graphical network into structured-text statements through the language
 * model builder: labels, IL text, operands, assignments, demultiplexers, terminators, parallel
 * branches and edge triggers. Each method is an override of a hook in the base provider. They pass
 * values to each other through _exprLast, which holds the expression produced by the most recently
 * processed element and serves as the input of the next one. AddStatement sends statements into
 * SwitchStatements while a parallel block is being assembled, and into Result otherwise. Warnings
 * gathered in PostProcessNetwork are moved into Result when the network is finished. Before
 * statements are built for an item, SetPosition hands the builder the item's id combined with a
 * sub-element value.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ActionObjectUtility;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.TransitionObject;
using PELTELOR.ElreVia.Core.Parameter;
using PELTELOR.ElreVia.GlobalApplicationObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.Compile;
using PELTELOR.ElreVia.Core.Physics;



namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// Builds structured text statements from the networks of an implementation.
    /// </summary>
    internal class NWLStructuredImplementationSnippetProvider : AbstractNWLStructuredSnippetProvider
    {
        private ILanguageModelBuilder5 builder5;

        /// <summary>
        /// Exposes the base sequence Res. Top-level statements land here when no parallel block is
        /// open, and so do the finished per-network warning sequences.
        /// </summary>
        internal ISequenceStatement Result 
        {
            get
            {
                return Res;
            }
        }

        /// <summary>
        /// Expression output of the element processed most recently. It is null after an empty
        /// operand or a top-level terminator. Triggers, parallel processing and operand
        /// post-processing read it as their input.
        /// </summary>
        private IExpression _exprLast;

        public override IExpression CurrentExpression
        {
            get
            {
                return _exprLast;
            }
        }

        /// <summary>
        /// When non-null, assignment statements built in Process(IBoxTreeAssign) go here instead of
        /// through AddStatement. It is reset to null after each assign element.
        /// </summary>
        private ISequenceStatement _seqEn;
        private bool _bStopOnInstance;
        private bool _bIgnoreEnEno;

        /// <summary>
        /// A statement placed here is appended right after the next statement that AddStatement
        /// adds, and then cleared. It therefore trails exactly one following statement.
        /// </summary>
        protected ISequenceStatement _pendingStatement = null;

        #region Code Generation
        #region CheckEnEno()
            /// <summary>
            /// Emits error statements for a box whose EN/ENO setup conflicts with its signature. If
            /// both En and Eno are known, only the main-output check runs and the method returns.
            /// If either is unknown, the method resolves the signature of the box type in the POU's
            /// precompile context. It reports an inconsistency when that signature starts with an
            /// EN input or an ENO output, within the listed compiler versions. Nothing is reported
            /// when any lookup along the way yields null or empty.
            /// </summary>
            private void CheckEnEno(IBoxTreeBox ibtb)
            {
            // If block isn't a NWL-block 
            if (!(ibtb is IBoxTreeBox5))
                    return;

                // The type test above guarantees this cast succeeds, so boxBase5 is never null
                // here.
                IBoxTreeBox5 boxBase5 = (IBoxTreeBox5)(ibtb is IBoxTreeBox5 ? ibtb : null);

            // Has block an unkwnow En or Eno 
            if (boxBase5.En == null || boxBase5.Eno == null)
            {
                // . . . but if compiler version >= 3.5.6.50 and there is neither a configured EN/ENO in the general box configuration nor a
                // configured EN/ENO in the function signature --> exit
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 50) &&
                    Common.GetEnByPropertyOrParam(ibtb) == false)
                    return;
            }
            else
            {
                // En and Eno are known: check the main output
                if (Common.GetEnoByPropertyOrParam(ibtb) && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 40))
                {
                    IBoxTreeBox7 boxBase7 = ibtb as IBoxTreeBox7;
                    if (boxBase7 != null)
                    {
                        if (boxBase7.MainOutputIndex != null)
                        {
                            // MainOutputIndex is nullable. A value of 1 means the main output is
                            // not the first pin, so ENO cannot be the connected output, and the
                            // error is emitted. A value of null or 0 passes silently.
                            if (boxBase7.MainOutputIndex > 0)
                            {
                                SetPosition(ibtb, 0x200000000000);
                                AddStatement(Builder.CreateErrorStatement(Resources.NWLErrEnoNotConnected, new object[0]));
                            }
                        }
                    }
                }
                // Because of this return, the signature-based check below runs only when En or Eno
                // is unknown.
                return;
            }


            IObjectManager objMgr = APEnvironment.ObjectMgr;
            // Get IMetaObject
            IMetaObject metaObj = objMgr.GetObjectToRead(ProjectHandle, GuidObject);
            if (metaObj == null)
                return;
            Guid guidPou = metaObj.ObjectGuid;

            ILanguageModelManager languageModelMgr = APEnvironment.LanguageModelMgr;

            // Get SignatureContext from Container
            IPreCompileContext signatureContext = null;
            // FindSignature fills signatureContext through the out parameter. If it stays null,
            // the precompile context registered under Guid.Empty is tried, and the method gives up
            // if that is also missing.
            languageModelMgr.FindSignature(guidPou, out signatureContext);

            if (signatureContext == null)
                signatureContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(Guid.Empty);
                
                if (signatureContext == null)
                    return;

            // A scope is created before identifiers are queried so that GetIdentifierInfo resolves
            // the box type against this context.
            signatureContext.CreatePrecompileScope(Guid.Empty);
            IIdentifierInfo[] idsToSearchFor = signatureContext.GetIdentifierInfo(guidPou, ibtb.BoxType);
            if (idsToSearchFor == null || idsToSearchFor.Length == 0)
                return;

            // Only the first matching identifier's signature is examined; any further matches are
            // ignored.
            ISignature signature = idsToSearchFor[0].Signature;
            if (signature != null)
            {
                IVariable[] allInputs = signature.AllInputs;
                IVariable[] allOutputs = signature.Outputs;
                // The inner if is the whole body of this unbraced if. When either pin list is
                // empty and project loading has not finished, the object is queued for a later
                // recheck. The check below still runs either way.
                if (allInputs.Length == 0||allOutputs.Length == 0)
                    if(NWLImplementationObject.ProjectLoadAlreadyFinished==false)
                      {
                        ObjectToCheckAfterProjectLoad fub = new ObjectToCheckAfterProjectLoad(metaObj.ObjectGuid, signature.ObjectGuid, signature.OrgName);
                        NWLImplementationObject.ObjectsToCheckAfterLoad.Add(fub);
                      }
                if (((allInputs.Length > 0 && allInputs[0].OrgName.ToUpperInvariant().Trim() == "EN")
                    || (allOutputs.Length > 0 && allOutputs[0].OrgName.ToUpperInvariant().Trim() == "ENO"))
                    && (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0)
                    || (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 120) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0))))
                {
                    SetPosition(ibtb, 0x600000000000);
                    IStatement statement = Builder.CreateErrorStatement(Resources.NWLErrEnEnoInconsistency, new object[0]);
                    AddStatement(statement);
                }
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Maps the trimmed target name of each Set/Reset coil to the first output item that wrote
        /// it. A second Set/Reset to the same name produces a double-coil warning. Entries are not
        /// removed here, so detection spans all networks handled by this provider instance.
        /// </summary>
        private Dictionary<string, INWLItem> outputExprs = new Dictionary<string, INWLItem>();
        private Dictionary<string, INWLItem> functionBlockInstances = new Dictionary<string, INWLItem>();

        /// <summary>
        /// Constructor
        /// </summary>
        internal NWLStructuredImplementationSnippetProvider(ILanguageModelBuilder5 builder5, IObject ownerObject, SnippetParams snippetParams) : base(builder5, ownerObject, snippetParams)
        {
            this.builder5 = builder5;
        }

        /// <summary>
        /// Create a position for a NWL-item, consisting of ID and element number.
        /// </summary>
        /// <param name="item">NWL-object.</param>
        /// <param name="lElementPosition">Position of the subelement.</param>
        /// <returns>Expression position.</returns>
        protected IExprementPosition SetPosition(INWLItem item, long lElementPosition)
        {
            // A null item yields position -1. Otherwise the item id and the sub-element value are
            // merged by NWLElementPosition.Combine.
            return (item != null)
                ? Builder.CreateExprementPosition(NWLElementPosition.Combine(item.Id, lElementPosition))
                : Builder.CreateExprementPosition(-1);
        }



        #region implementation of AbstractStructuredSnippetProvider
        /// <summary>
        /// Process a network.
        /// </summary>
        /// <param name="inw"></param>
		protected override void Process(INetwork inw)
        {
            // Binds the network itself as the position for anything emitted before its elements.
            SetPosition(inw, 0);
            // A null or empty label emits nothing, and processing goes straight to the IL check.
            if (inw.Label != null && inw.Label != "")
            {
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 110))
                {
                    string strNetworkLabel = (inw.Label.Trim());
                    // The scanner tests whether the trimmed label is exactly one identifier. If
                    // so, a colon is appended so the snippet parses as a label: "Start" becomes
                    // "Start:". "Start:" yields a token after the identifier, so it is left as
                    // written.
                    IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(strNetworkLabel, false, false, false, false);
                    IToken token;
                    if ((scanner.GetNext(out token) == TokenType.Identifier) && (scanner.GetNext(out token) == TokenType.EndOfText))
                    {
                        strNetworkLabel += ":";
                    }
                    strNetworkLabel = "{p " + ((NWLElementPosition.Combine(inw.Id, 0x200000000000)).ToString()) + "}" + strNetworkLabel;
                    ISequenceStatement2 sqL = Builder.ParseSTSnippet(strNetworkLabel);
                    AddStatement(sqL);
                }
                else
                {
                    // Older compilers get a label statement built directly. One trailing colon is
                    // stripped first, so "Loop:" becomes "Loop".
                    string l = inw.Label.EndsWith( ":" ) ? inw.Label.Substring( 0, inw.Label.Length - 1 ) : inw.Label;
                    SetPosition(inw, 0x200000000000);
                    ILabelStatement labelStatement = Builder.CreateLabelStatement(l);
                    AddStatement(labelStatement);
                }
            }

            INetworkWithIL networkWithIL = inw as INetworkWithIL;
            // When the network holds active IL, the IL is converted into structured-text source
            // and parsed. The parsed sequence is then added after any label.
            if(networkWithIL!=null && networkWithIL.ILActive)
            {
                string strParsedIL = new AdapterILCode().GetImplementationSnippetFromIL(networkWithIL, true, true);
                ISequenceStatement sequence = Builder.ParseSTSnippet(strParsedIL) as ISequenceStatement;
                AddStatement(sequence);
            }
        }

        /// <summary>
        /// Post process a network (push postprocessing statements to "Result")
        /// </summary>
        /// <param name="inw"></param>
        protected override void PostProcess(INetwork inw)
        {
            if (PostProcessNetwork.Statements.Length > 0)
            {
                Result.AddStatement(PostProcessNetwork);
            }
        }

        /// <summary>
        /// Process operand element
        /// </summary>
        /// <param name="iop">Operand element to process</param>
        /// <param name="bIsTopLevel">If 'true' the result expression will be pushed to Result</param>
		protected override void Process( IOperand iop, bool bIsTopLevel)
        {
            // Whitespace-only operands count as empty and set _exprLast to null.
            string strOperand = iop.OperandExpr.Trim();

            SetPosition(iop, 0L);
            if (!string.IsNullOrEmpty(strOperand))
            {
                IExpression expr = null;
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0))
                {
                    expr = Builder.CreateExpression(strOperand);
                }
                else
                {
                    expr = Builder.CreateExpression(strOperand, strOperand);
                }
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0) && ((IFlags2)iop.Flags).Negation2)
                {
                    expr = Builder.CreateNegatedExpression(expr);
                }
                _exprLast = expr;
                // A top-level operand has no consumer, so it is emitted as an expression
                // statement. Otherwise it is only handed on via _exprLast.
                if (bIsTopLevel)
                {
                    IStatement statement = Builder.CreateExpressionStatement(expr);
                    AddStatement(statement);
                }
            }
            else
            {
                _exprLast = null;
            }
        }

        /// <summary>
        /// Post process operand element
        /// </summary>
        /// <param name="ibto">Operand element to process</param>
        protected override void PostProcess(IBoxTreeOperand ibto)
        {
            // Inside a parallel branch that is not purely wired, the operand value is gated by the
            // branch input variable. For operand x the result becomes branchIn AND x.
            if (CurrentBoxTreeParallel != null && MayBeConnectedToParallelBranch)
            {
                if (IsPureWiredBranch == false)
                {
                    if (_exprLast != null)
                    {
                        string strBranchIdentifier = ImplVarList.GetImplicitParallelBranchVariableName(ObjectName, CurrentBoxTreeParallel.Id, true);
                        IExpression exprIdBranch = Builder.CreateVariableExpression(strBranchIdentifier);

                        List<IExpression> args = new List<IExpression>();
                        args.Add(exprIdBranch);
                        args.Add(_exprLast);

                        _exprLast = Builder.CreateOperatorExpression(Operator.And, args);
                    }
                }
            }
        }

        /// <summary>
        /// Process operand element for legacy branches
        /// </summary>
        /// <param name="iop">Operand element to process</param>
        /// <param name="bSplitPoint">'true' if the element is a split point.</param>
		protected override void ProcessLegacyBranch(IOperand iop, bool bSplitPoint)
        {
            // Split points produce no value. Any other legacy-branch operand is read back through
            // the implicit variable derived from its operand text.
            if (bSplitPoint == false)
            {
                string strVarName = ImplVarList.GetImplicitLegacyBranchVariableName(ObjectName, iop.OperandExpr.Trim());
                _exprLast = Builder.CreateVariableExpression(strVarName);
            }
        }

        /// <summary>
        /// Process one assign element.
        /// </summary>
        /// <param name="ibta">One assign element.</param>
        /// <param name="expression">Expression "on the left".</param>
        /// <param name="bIsTopLevel">'true' if the result is pushed to Result.</param>
		protected override void Process(IBoxTreeAssign ibta, IExpression expression, bool bIsTopLevel)
        {
            // Builds the value from the expression on the left and applies the element's negation.
            // It may store the value once in an implicit variable, then writes one statement per
            // output operand. Those statements are assignments, returns or jumps, depending on
            // each output's flags.
            IOperand[] ops = ibta.Outputs.List;
            // A temporary variable is used when the value feeds several outputs or is nested. With
            // two outputs, for example, the expression is evaluated once into the variable and
            // both outputs read the variable.
            bool bUseVarAndCopy = (ops.Length > 1) || (!bIsTopLevel);
            string varName = string.Empty;

            // Without a source expression only an error is emitted. No outputs are written and
            // _exprLast is left unchanged.
            if (expression == null)
            {
                SetPosition(ibta, 0L);
                IStatement errorStatement = Builder.CreateErrorStatement(Resources.NWLErrNoAssignmentSource, new object[0]);
                AddStatement(errorStatement);
                return;
            }

            IExpression exprVal;
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0))
            {
                if (((IFlags2)ibta.Flags).Negation2)
                {
                    exprVal = Builder.CreateNegatedExpression(expression);
                    // The negation is kept, but a warning is produced when warnings are enabled
                    // and the flags are not fixed. At top level the suggested action is to clear
                    // the modifier. When nested, the element is left as is and a manual-correction
                    // text is attached.
                    if (FlagWarnings && (ibta.Flags as Flags).Fixed == false)
                    {
                        SetPosition(ibta, 0L);
                        string manualCorrection = string.Empty;
                        string msg;
                        GuessAction guessAction;
                        if (bIsTopLevel)
                        {
                            msg = Resources.NWLWarnProbableUnintentionalNegation;
                            guessAction = GuessAction.ClearModifier;
                        }
                        else
                        {
                            msg = Resources.NWLWarnProbableWrongNegation;
                            manualCorrection = Resources.NWLManualCorrection;
                            guessAction = GuessAction.LeaveAsIs;
                        }
                        IStatement warning = Builder.CreateWarningStatement(msg, new object[] { });
                        Adapter.ReportFormatCheckWarning(NWLElementPosition.Combine(ibta.Id, 0L), msg, ibta.Id, -1, -1, guessAction, manualCorrection);
                        // The warning goes into PostProcessNetwork, so it appears after the
                        // network's own statements once PostProcess runs.
                        PostProcessNetwork.AddStatement(warning);
                        Adapter.SetCriticalWarning(true);
                    }
                }
                else if(ibta.Flags.Ftrig || ibta.Flags.Rtrig)
                {
                    exprVal = expression;
                    if (FlagWarnings)
                    {
                        SetPosition(ibta, 0L);
                        string manualCorrection = string.Empty;
                        string msg;
                        GuessAction guessAction;
                        if (bIsTopLevel)
                        {
                            msg = Resources.NWLWarnProbableUnintentionalEdgeDetection;
                            guessAction = GuessAction.ClearModifier;
                        }
                        else
                        {
                            msg = Resources.NWLWarnProbableWrongEdgeDetection;
                            manualCorrection = Resources.NWLManualCorrection;
                            guessAction = GuessAction.LeaveAsIs;
                        }
                        // This equals !bIsTopLevel || version < 3.5.16.10. From that version on,
                        // top-level edge flags produce no warning statement, though the
                        // format-check warning below may still be reported.
                        if (!bIsTopLevel || (bIsTopLevel && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 10)))
                        {
                            IStatement warning = Builder.CreateWarningStatement(msg, new object[] { });
                            PostProcessNetwork.AddStatement(warning);
                        }
                        if (!Adapter.IsFlagsFixed(ibta.Flags))
                        {
                            Adapter.ReportFormatCheckWarning(NWLElementPosition.Combine(ibta.Id, 0L), msg, ibta.Id, -1, -1, guessAction, manualCorrection);
                            Adapter.SetCriticalWarning(true);
                        }
                    }
                }
                else
                {
                    exprVal = expression;
                }
            }
            else
            {
                if ((ibta.RValue.Flags as IFlags2).Negation2)
                {
                    exprVal = Builder.CreateNegatedExpression(expression);
                }
                else
                {
                    exprVal = expression;
                }
            }

            //------copy start
            if (bUseVarAndCopy)
            {
                // The implicit variable is named from the assign element id with index 0.
                varName = ImplVarList.GetImplicitVariableName(ObjectName, ibta.Id, 0);
                SetPosition(ibta, 0L);
                IExpression exprBox = Builder.CreateVariableExpression(varName);
                var stmt = Builder.CreateAssignmentStatement(exprBox, exprVal, ibta.Flags as IFlags2, false);
                // Inside a parallel block the statement is also recorded as
                // ImplicitInitialization, in addition to being added below.
                if (CurrentBoxTreeParallel != null)
                {
                    ImplicitInitialization = stmt;
                }
                if (_seqEn != null)
                {
                    _seqEn.AddStatement(stmt);
                }
                else
                {
                    AddStatement(stmt);
                }

                // From here on, all outputs and the nested result read the stored variable instead
                // of the original expression.
                exprVal = exprBox;
            }
            //------copy end

            //------save start
            for (int i = 0; i < ops.Length; i++)
            {
                IOperand ioOut = ops[i];
                // Each output can invert the shared value on its own; the value itself is not
                // changed for the other outputs.
                bool bNegExpr = (ioOut.Flags as IFlags2).Negation2;
                SetPosition(ioOut, 0L);
                IExpression exprNot = bNegExpr ? Builder.CreateNegatedExpression(exprVal) : exprVal;
                string strIOExpr = ioOut.OperandExpr.Trim();
                SetPosition(ioOut, 0L);
                IStatement statement;
                // A Return output becomes a conditional return on the value. A Jump output jumps
                // to the label named by the operand text. Only the remaining outputs become
                // assignments.
                if (ioOut.Flags.Return)
                {
                    statement = Builder.CreateReturnStatement(exprNot);
                }
                else if (ioOut.Flags.Jump)
                {
                    statement = Builder.CreateJumpStatement(exprNot, strIOExpr);
                }
                else
                {
                    // An output whose text is not a valid identifier is redirected to an implicit
                    // variable indexed by its output position i. An error statement follows, so
                    // the network still produces an assignment target.
                    bool bIsWrongIdentifier = IsWrongIdentifier(strIOExpr);
                    if (bIsWrongIdentifier)
                    {
                        strIOExpr = ImplVarList.GetImplicitVariableName(ObjectName, ioOut.Id, i);
                    }
                    else if (IsLegacyBranch(ioOut))
                    {
                        strIOExpr = ImplVarList.GetImplicitLegacyBranchVariableName(ObjectName, strIOExpr);
                    }

                    IExpression exprId = Builder.CreateExpression(strIOExpr);
                    FlagsModifier modifier = (ioOut.Flags as IFlags2).Modifier;
                    if (modifier == FlagsModifier.Set || modifier == FlagsModifier.Reset)
                    {
                        if (!bIsWrongIdentifier)
                        {
                            INWLItem firstOutput;
                            if (outputExprs.TryGetValue(strIOExpr, out firstOutput))
                            {
                                IStatement statement2 = Builder.CreateWarningStatement(Resources.NWLWarnDoubleCoil, strIOExpr);
                                PostProcessNetwork.AddStatement(statement2);
                                IExprementPosition position = SetPosition(firstOutput, 0L);
                                string infoMsg = string.Format("info '{0}'", Resources.Reference_Position);
                                statement2 = builder5.CreatePragmaStatement2(position, infoMsg);
                                PostProcessNetwork.AddStatement(statement2);
                            }
                            else
                            {
                                outputExprs.Add(strIOExpr, ioOut);
                            }
                        }
                    }

                    statement = Builder.CreateAssignmentStatement(exprId, exprNot, ioOut.Flags as IFlags2, false);
                    if (bIsWrongIdentifier)
                    {
                        SetPosition(ioOut, 0L);
                        IStatement error = Builder.CreateErrorStatement(Resources.NWLErrNoAssignmentExpression, new object[] { });
                        AddStatement(error);
                    }
                }
                // Statements are routed in this order: first the _seqEn sequence, else
                // IntermediateAssignment inside a parallel block, else the normal AddStatement
                // path.
                if (_seqEn != null)
                {
                    _seqEn.AddStatement(statement);
                }
                else
                {
                    if (CurrentBoxTreeParallel != null)
                    {
                        IntermediateAssignment = statement;
                    }
                    else
                    {
                        AddStatement(statement);
                    }
                }
            }
            //------save end

            _seqEn = null;

            // When nested, bUseVarAndCopy is true, so the next element receives the implicit
            // variable, not a re-evaluated expression.
            if (!bIsTopLevel)
            {
                _exprLast = exprVal;
            }
        }

        /// <summary>
        /// Process one demux element.
        /// </summary>
        /// <param name="ibtdm">The demux element.</param>
        /// <param name="expression">Expression "on the left".</param>
		protected override void Process(IBoxTreeDemux ibtdm, IExpression expression)
        {
            // The branch variable is named from VarId, so the writing and reading sides of a demux
            // use the same variable.
            SetPosition(ibtdm, 0L);
            string strBranchIdentifier = ImplVarList.GetImplicitBranchVariableName(ObjectName, ibtdm.VarId);
            IExpression exprIdBranch = Builder.CreateVariableExpression(strBranchIdentifier);
            // Without an input this element is the reading side and yields the branch variable.
            // With an input, it assigns the incoming expression to that variable.
            if (ibtdm.Input == null)
            {
                _exprLast = exprIdBranch;
            }
            else
            {
                // An input with no incoming expression emits nothing and leaves _exprLast as it
                // was.
                if (expression == null)
                {
                    return;
                }

                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0))
                {
                    IFlags iFlags = (IFlags)ibtdm.Flags;
                    if (((IFlags2)iFlags).Negation2)
                    {
                        expression = Builder.CreateNegatedExpression(expression);
                    }
                }
                else
                {
                    IFlags iFlags = (IFlags)ibtdm.Input.Flags;
                    if (((IFlags2)iFlags).Negation2)
                    {
                        expression = Builder.CreateNegatedExpression(expression);
                    }
                }
                IExpression exprVal = expression;

                IFlags flags = ibtdm.Flags;
                IStatement statement = Builder.CreateAssignmentStatement(exprIdBranch, exprVal, (IFlags2)flags, false);

                AddStatement(statement);
            }

        }

        /// <summary>
        /// Process one terminator element.
        /// </summary>
        /// <param name="ibtt">The terminator element.</param>
        /// <param name="expression">Expression "on the left".</param>
        /// <param name="bIsTopLevel">'true' if the result is pushed to Result.</param>
		protected override void Process(IBoxTreeTerminator ibtt, IExpression expression, bool bIsTopLevel)
        {
            SetPosition(ibtt, 0L);
            // A top-level terminator has no consumer, so it yields no value.
            if (bIsTopLevel)
            {
                _exprLast = null;
                return;
            }
            // Inside a parallel branch that is not purely wired, the branch input variable stands
            // in for the open end. Otherwise the constant TRUE is used.
            if (CurrentBoxTreeParallel != null && !IsPureWiredBranch)
            {
                string strBranchIdentifier = ImplVarList.GetImplicitParallelBranchVariableName(ObjectName, CurrentBoxTreeParallel.Id, true);
                _exprLast = Builder.CreateVariableExpression(strBranchIdentifier);
                return;
            }

            _exprLast = Builder.CreateExpression("TRUE");
        }

        /// <summary>
        /// Process one parallel element.
        /// </summary>
        /// <param name="ibtp">The parallel element.</param>
        /// <param name="seqInput">Result of the input box.</param>
        /// <param name="exprInput">Expression of the input box.</param>
        /// <param name="seqTrees">Results of the parallel branches.</param>
        /// <param name="exprTrees">Expressions of the parallel branches.</param>
        /// <param name="boxed">Indices of all branches that are terminated by boxes.</param>
        /// <param name="wired">Indices of all branches that are connected with the next branch box.</param>
        /// <param name="bIsTopLevel">'true' if the result is pushed to Result.</param>
		protected override void Process(IBoxTreeParallel ibtp, ISequenceStatement seqInput, IExpression exprInput, IList<ISequenceStatement> seqTrees, IList<IExpression> exprTrees, IList<int> boxed, IList<int> wired, bool bIsTopLevel, IList<IStatement> seqInitializations, IList<IStatement> seqAssignments)
        {
            // Joins the input and branch results of a parallel element into one outer sequence and
            // sets SwitchStatements to it. It then sets _exprLast to the combined result. With no
            // boxed branches the result is an expression; SplitAND and JoinAND store their result
            // in implicit branch variables.
            SetPosition(ibtp, 0L);

            ISequenceStatement sequenceOuter = Builder.CreateSequenceStatement();


            // A missing input is treated as TRUE, so the combination below always has an input
            // operand.
            if (exprInput == null)
            {
                exprInput = Builder.CreateExpression("TRUE");
            }

            // The input's statements come first, so their effects precede the branch code.
            sequenceOuter.AddStatement(seqInput);

            // With only wired branches the result is input AND (OR of the wired expressions).
            // Input a with wired b and c gives a AND (b OR c). Non-empty branch sequences are
            // appended unchanged.
            if (boxed.Count == 0)
            {
                List<IExpression> argsOr = new List<IExpression>();
                for (int i = 0; i < wired.Count; i++)
                {
                    int index = wired[i];
                    IExpression exprTree = exprTrees[index];
                    argsOr.Add(exprTree);
                }
                IExpression exprOrWired = Builder.CreateOperatorExpression(Operator.Or, argsOr);

                List<IExpression> argsAnd = new List<IExpression>();
                argsAnd.Add(exprInput);
                argsAnd.Add(exprOrWired);

                foreach (ISequenceStatement seqTree in seqTrees)
                {
                    if ((seqTree != null) && seqTree.Statements.Length != 0)
                    {
                        sequenceOuter.AddStatement(seqTree);           // Branch in parallel
                    }
                }

                _exprLast = Builder.CreateOperatorExpression(Operator.And, argsAnd);

                // From now on AddStatement writes into this outer sequence instead of Result.
                SwitchStatements = sequenceOuter;
            }
            else
            {
                IExpression exprLast = null;

                // SplitAND stores the input in the "in" variable and then adds the branch
                // initializations. If any wired condition holds, the out variable is set from the
                // input together with the collected assignments. Otherwise the boxed branches run
                // and the out variable takes their expression.
                if (ibtp.Mode == OperationMode.SplitAND)
                {
                    string strBranchIdentifierIn = ImplVarList.GetImplicitParallelBranchVariableName(ObjectName, ibtp.Id, true);
                    IExpression exprIdBranchIn = Builder.CreateVariableExpression(strBranchIdentifierIn);

                    string strBranchIdentifier = ImplVarList.GetImplicitParallelBranchVariableName(ObjectName, ibtp.Id, false);
                    exprLast = Builder.CreateVariableExpression(strBranchIdentifier);

                    IStatement inputAssignment = Builder.CreateAssignmentStatement(exprIdBranchIn, exprInput, new Flags(), false);
                    sequenceOuter.AddStatement(inputAssignment);

                    foreach (IStatement seqInit in seqInitializations)
                    {
                        sequenceOuter.AddStatement(seqInit);
                    }

                    ISequenceStatement seqSequence = Builder.CreateSequenceStatement();
                    ISequenceStatement2 seqThenWired = seqSequence as ISequenceStatement2;

                    IStatement conditionSequence = Builder.CreateAssignmentStatement(exprLast, exprIdBranchIn, new Flags(), false);
                    ISequenceStatement seqStatement = Builder.CreateSequenceStatement();
                    seqStatement.AddStatement(conditionSequence);
                    foreach (IStatement inputAssignment2 in seqAssignments)
                    {
                        seqStatement.AddStatement(inputAssignment2);
                    }

                    Builder.CreateSequenceStatement();
                    List<IExpression> condition = new List<IExpression>();
                    List<ISequenceStatement2> objects = new List<ISequenceStatement2>();

                    // Always connect the wired branches to the next parallel
                    for (int j = 0; j < wired.Count; j++)
                    {
                        condition.Add(exprTrees[wired[j]]);
                        objects.Add(seqStatement as ISequenceStatement2);
                        int indexWired = wired[j];
                        ISequenceStatement seqTree = seqTrees[indexWired];
                        if (seqTree != null)
                        {
                            sequenceOuter.AddStatement(seqTree);          // Branch in parallel with inputs in then
                        }
                    }

                    if (boxed.Count > 1) // In IL-PLCOpen programs there can be more than one outgoing branch, use Or!
                    {
                        // Also connect the branch connected to ILs etc.
                        List<IExpression> exprOrBoxed = new List<IExpression>();
                        // With several boxed branches all of their sequences run, and the out
                        // variable receives the OR of their expressions.
                        for (int j = 0; j < boxed.Count; j++)
                        {
                            int element = boxed[j];
                            seqThenWired.AddStatement(seqTrees[element]);          // Branch in parallel (only branch in the /wrong/ sense from FBD editor !)
                            IExpression exprTree = exprTrees[element];
                            exprOrBoxed.Add(exprTree);
                        }

                        // Also connect the output from boxed branches
                        IExpression exprOrBoxedIL = Builder.CreateOperatorExpression(Operator.Or, exprOrBoxed);
                        IStatement rightSideOfAssignmentIL = Builder.CreateAssignmentStatement(exprLast, exprOrBoxedIL, new Flags(), false);
                        seqThenWired.AddStatement(rightSideOfAssignmentIL);
                    }
                    else
                    {
                        // With exactly one boxed branch, its expression is assigned directly
                        // without an OR.
                        int element = boxed[0];
                        seqThenWired.AddStatement(seqTrees[element]);          // Branch in parallel (only branch in the /wrong/ sense from FBD editor !)
                        IExpression exprTree = exprTrees[element];
                        IStatement rightSideOfAssignmentIL = Builder.CreateAssignmentStatement(exprLast, exprTree, new Flags(), false);
                        seqThenWired.AddStatement(rightSideOfAssignmentIL);
                    }

                    // Without wired branches there is no condition, so the boxed part is added
                    // unconditionally.
                    if (wired.Count == 0)
                    {
                        sequenceOuter.AddStatement(seqThenWired);         // No conditional brach: only add "else" - sequence
                    }
                    else
                    {
                        // The wired conditions guard seqStatement, and seqThenWired is passed as
                        // the alternative.
                        IIfStatement statement = Builder.CreateIfStatement(condition, objects, seqThenWired);
                        sequenceOuter.AddStatement(statement);
                    }

                }
                else if (ibtp.Mode == OperationMode.JoinAND)
                {
                    string strBranchIdentifierIn = ImplVarList.GetImplicitParallelBranchVariableName(ObjectName, ibtp.Id, true);
                    IExpression exprIdBranchIn = Builder.CreateVariableExpression(strBranchIdentifierIn);

                    string strBranchIdentifier = ImplVarList.GetImplicitParallelBranchVariableName(ObjectName, ibtp.Id, false);
                    exprLast = Builder.CreateVariableExpression(strBranchIdentifier);
                    IStatement inputAssignment = Builder.CreateAssignmentStatement(exprIdBranchIn, exprInput, new Flags(), false);
                    sequenceOuter.AddStatement(inputAssignment);

                    foreach (IStatement seqInit in seqInitializations)
                    {
                        sequenceOuter.AddStatement(seqInit);
                    }

                    foreach (ISequenceStatement seqTree in seqTrees)
                    {
                        if ((seqTree != null) && seqTree.Statements.Length != 0)
                        {
                            sequenceOuter.AddStatement(seqTree);           // Branch in parallel
                        }
                    }

                    List<IExpression> exprs = new List<IExpression>();    // JoinAND branches always become wired
                    for (int i = 0; i < ibtp.Trees.Length; i++)
                    {
                        exprs.Add(exprTrees[i]);
                    }

                    // The trees are combined with AND.
                    IExpression exprAnd = Builder.CreateOperatorExpression(Operator.And, exprs);
                    IStatement assignments = Builder.CreateAssignmentStatement(exprLast, exprAnd, new Flags(), false);
                    sequenceOuter.AddStatement(assignments);
                }

                // In both modes the outer sequence becomes the target for later statements.
                // _exprLast is the out variable, or null for any other mode.
                SwitchStatements = sequenceOuter;
                _exprLast = exprLast;
            }
        }

        /// <summary>
        /// Evaluate if local method should be pushed
        /// </summary>
        private bool ShouldPushLocalMethodStatementcall(bool bPushCallStatement, bool bLocalMethodCall, bool mainReturnIndexEqualsMainOutputIndex)
        {
            return ((bLocalMethodCall && !mainReturnIndexEqualsMainOutputIndex) ||
              bPushCallStatement);
        }

        /// <summary>
        /// Process trigger element.
        /// </summary>
        /// <param name="ibt">Trigger element.</param>
		protected override void Trigger(IBoxTree ibt)
        {
            // Wraps _exprLast in an implicit edge-trigger instance call and replaces _exprLast
            // with the instance's Q output.
            string strIdentifier = null;

            // Elements without a rising or falling edge flag are left untouched.
            if (!ibt.Flags.Rtrig && !ibt.Flags.Ftrig)
            {
                return;
            }
            
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 30) &&
                IsFunction)
            {
                IStatement errorStatement1 = Builder.CreateErrorStatement(Resources.NWLErrorTriggerInFunction, new object[0]);
                AddStatement(errorStatement1);        
                return;
            }

            // The instance name depends on the element id and on whether the edge is rising.
            strIdentifier = ImplVarList.GetImplicitTriggerVariableName(ObjectName, ibt.Id, (ibt.Flags.Rtrig));
            SetPosition(ibt, 0L);
            List<IAssignmentExpression> vec = new List<IAssignmentExpression>();

            IExpression exprOut = _exprLast;
            IExpression exprCLK = Builder.CreateVariableExpression("CLK");

            // A missing input is replaced by an empty expression so the CLK assignment can still
            // be built.
            if (exprOut == null)
            {
                exprOut = Builder.CreateExpression(string.Empty, string.Empty);
            }

            IAssignmentExpression aexpr_clk = Builder.CreateAssignmentExpression(exprCLK, exprOut, false);
            vec.Add(aexpr_clk);

            // Produces a call of the form name(CLK := value). For example, _exprLast then becomes
            // name.Q.
            ICallExpression2 call = Builder.CreateCallExpression(null, false, strIdentifier, vec, null);

            IStatement stmt = Builder.CreateCallStatement(call);
            AddStatement(stmt);
            _exprLast = Builder.CreateCompoAccessExpression(strIdentifier, "Q");
        }

        /// <summary>
        /// Process trigger element.
        /// </summary>
        /// <param name="ibtb">Trigger element.</param>
		protected override void Trigger(IBoxTreeBox6 ibtb, int nInputPinIndex, IExpression expression)
        {
            // Variant for an edge on one input pin of a box. The given expression is wrapped, and
            // the result in _exprLast becomes the value fed into that pin.
            if (ibtb == null)
            {
                throw new ArgumentNullException("ibtb");
            }

            string strIdentifier = null;

            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 30) &&
              IsFunction)
            {
                IStatement errorStatement1 = Builder.CreateErrorStatement(Resources.NWLErrorTriggerInFunction, new object[0]);
                AddStatement(errorStatement1);
                return;
            }

            if (expression == null)
            {
                expression = Builder.CreateExpression(string.Empty, string.Empty);
            }

            // A pin index outside InputFlags emits nothing and leaves _exprLast unchanged.
            if (nInputPinIndex < ibtb.InputFlags.Length)
            {
                IFlags2 flags = ibtb.InputFlags[nInputPinIndex];

                // The pin index is part of the instance name, so each edge-triggered pin of a box
                // gets its own trigger instance.
                strIdentifier = ImplVarList.GetImplicitTriggerVariableName(ObjectName, ibtb.Id, nInputPinIndex, flags.Rtrig);
                SetPosition(ibtb, 0L);
                List<IAssignmentExpression> vec = new List<IAssignmentExpression>();
                IExpression exprOut = expression;
                IExpression exprCLK = Builder.CreateVariableExpression("CLK");
                IAssignmentExpression aexpr_clk = Builder.CreateAssignmentExpression(exprCLK, exprOut, false);
                vec.Add(aexpr_clk);

                ICallExpression2 call = Builder.CreateCallExpression(null, false, strIdentifier, vec, null);

                IStatement stmt = Builder.CreateCallStatement(call);
                AddStatement(stmt);

                _exprLast = Builder.CreateCompoAccessExpression(strIdentifier, "Q");
            }
        }
        #endregion
        #region helper methods
        /// <summary>
        /// Add a statement to the current sequence or to Result.
        /// </summary>
        /// <param name="statement">Statement to add.</param>
		private void AddStatement(IStatement statement)
        {
            // Statements go to the open parallel sequence when there is one, and to Result
            // otherwise. In both cases a pending statement is flushed immediately after the added
            // statement.
            if (SwitchStatements != null)
            {
                SwitchStatements.AddStatement(statement);
                if (_pendingStatement != null)
                {
                    SwitchStatements.AddStatement(_pendingStatement);
                    _pendingStatement = null;
                }
            }
            else
            {
                Result.AddStatement(statement);
                if (_pendingStatement != null)
                {
                    Result.AddStatement(_pendingStatement);
                    _pendingStatement = null;
                }
            }
        }
        #endregion
        #region implementation of AbstractStructuredSnippetProvider
        /// <summary>
        /// Push input expressions for a parallel box.
        /// </summary>
        /// <param name="ibtp">The parallel box element.</param>
        /// <param name="boxed">Indices of all branches that are terminated by boxes.</param>
        /// <param name="wired">Indices of all branches that are connected with the next branch box.</param>
		protected override void PushBranchInput(IBoxTreeParallel ibtp, IList<int> boxed, IList<int> wired)
        {
            // When any branch ends in a box, branches read the input through the parallel "in"
            // variable, which is the same variable SplitAND and JoinAND assign. Otherwise they
            // read the current expression directly.
            if (boxed.Count > 0)
            {
                string strBranchIdentifier = ImplVarList.GetImplicitParallelBranchVariableName(ObjectName, ibtp.Id, true);
                IExpression exprIdBranch = Builder.CreateVariableExpression(strBranchIdentifier);
                BranchInput.Push(exprIdBranch);
            }
            else
            {
                BranchInput.Push(CurrentExpression);
            }
        }

        /// <summary>
        /// Peek input expression for a branch.
        /// </summary>
        protected override void PeekBranchInput()
        {
            // Gives each branch the same input without removing it, so every branch of the
            // parallel element starts from that value.
            _exprLast = BranchInput.Peek();
        }

        /// <summary>
        /// Pops input expressions for a parallel box.
        /// </summary>
        protected override void PopBranchInput()
        {
            // Pairs with PushBranchInput: each pushed input needs one pop, or outer branches would
            // read a stale input.
            BranchInput.Pop();
        }
        #endregion
    }
}
