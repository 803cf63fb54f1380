/*
 * Three abstract checker classes stack on one another and check instruction lists as a traversal
 * reports events such as calls, reads, assignments, jumps, labels, network boundaries and section
 * ends. The first class enforces usage rules: how often function-block instances may be called,
 * that an instance is called before its outputs are read, feedback within a network, and
 * assignments from two places. The second counts networks, empty instructions and calls against
 * the limits in CheckerParams. The third checks conversions, MUX sequences, duplicate or
 * unreferenced labels, and jump targets. Each override calls its base class first, except the
 * first class's OnCalling, which runs its own checks before the base. Per-network state is reset
 * at network boundaries, and per-section state in OnEndSection.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.SafetyChecker.CodeChecker;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Syntactical;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Instructions 
{
    [ConditionalActivateMessages("AP.Safety")] 
    internal abstract class AbstractUsageCheckerAndOpstackVaropFbcall 
        : AbstractFbcallCheckerAndOpstackVarop
    {
        /// <summary>
        /// Starts with empty tracking collections and no jump or return recorded, so the first
        /// section begins with every callee output readable.
        /// </summary>
        internal AbstractUsageCheckerAndOpstackVaropFbcall()
        {
            // Holds the first read operand of each variable entry in the current network.
            // OnAssigning uses it to detect feedback, and OnNetworkBoundary clears it.
            _dictVarsReadInNetwork = new Dictionary<DeclarationEntry, IOperand>();
            // Instances called before any jump or return in the section. Their outputs pass the
            // call-before-read test in OnReading, and a repeated call may add the same entry again
            // without changing the result of Contains.
            _listUnhideableCallees = new List<DeclarationAttributes>();
            // Instances called after a jump or return with no label since that call, each mapped
            // to its latest call operand. OnLabeling moves these entries into the hidden map.
            _dictUnhiddenHideableCalleesToLatestCall = new Dictionary<DeclarationAttributes, IOperand>();
            // Instances whose latest post-jump call was followed by a label. A read of their
            // output is reported with the position of that call.
            _dictHiddenCalleesToLatestCall = new Dictionary<DeclarationAttributes, IOperand>();

            _posFirstJumpRetInSection = null;     // null means there was no Jump or Return
        }

        #region *** Derived members

        /// <summary>
        /// Checks completed instructions at end of network or end of POU, if at all accessed
        /// (which normally is only the case if it is "outcommented").
        /// </summary>
        protected override void OnNetworkBoundary(AbstractInstructionProvider iproMayBeOutcommented)
        {
            // Clears after the base call, so feedback is detected only within one network: a read
            // in an earlier network followed by an assignment is not reported.
            base.OnNetworkBoundary(iproMayBeOutcommented);
            _dictVarsReadInNetwork.Clear();
        }
        protected override void OnJumping(int nLabelID, IStringTable strtab, Reporter rep, InstructionCursor icurAhead)
        {
            base.OnJumping(nLabelID, strtab, rep, icurAhead);
            // Only the first jump or return of a section is kept. The I05 error points at it, and
            // OnEndSection resets it to null.
            if (_posFirstJumpRetInSection == null)
            {
                _posFirstJumpRetInSection = icurAhead.PPosition;
            }
            else
            {
                // no action for subsequent Jumps and Returns
            }
        }
        /// <summary>
        /// Moves every pending post-jump callee into the hidden map, so reads after the label need
        /// a new call.
        /// </summary>
        protected override void OnLabeling(int nLabelID, IStringTable strtab, Reporter rep, DeclarationCursor dcur, InstructionCursor icurBack)
        {
            base.OnLabeling(nLabelID, strtab, rep, dcur, icurBack);
            // After a LMM label call access to its output
            // is afterwards forbidden, just as if somebody e.g. Jumped over the call.
            // However, only the most recent call before the label is relevant.
            foreach (KeyValuePair<DeclarationAttributes, IOperand> kvp in _dictUnhiddenHideableCalleesToLatestCall)
            {
                // Remove followed by Add overwrites an existing key, because Add alone throws on a
                // duplicate key. If inst was hidden at call A and then called again at B, the
                // hidden entry now points to B.
                _dictHiddenCalleesToLatestCall.Remove(kvp.Key);
                _dictHiddenCalleesToLatestCall.Add(kvp.Key, kvp.Value);
            }
            // Clearing means a callee stays hidden until it is called again. A new call puts it
            // back into the unhidden map, which OnReading checks before the hidden map.
            _dictUnhiddenHideableCalleesToLatestCall.Clear();
        }
        protected override void OnCalling(SafetyCodeLevel level, VarOperand opCallee, string stPou, IAppContextProvider appcontext)
        {
            // Runs before the base, so the duplicate-call tests see FirstCalleeUse as it was
            // before AddCall records this call.
            MyOnCalling(level, opCallee, stPou, appcontext);
            base.OnCalling(level, opCallee, stPou, appcontext);
        }
        // shorter name for local use only
        private void MyOnCalling(SafetyCodeLevel level, VarOperand opCallee, string stPou, IAppContextProvider appcontext)
        {
            // A missing declaration is tolerated only when the operand was already reported. An
            // unreported one counts as an internal logic error.
            if (opCallee.DeclarationIfFound == null)
            {
                if (!opCallee.OpReported)
                {
                    throw new InternalLogicErrorException();
                }
                else
                {
                    // error has already been reported
                    return;
                }
            }
            DeclarationAttributes attribDef = opCallee.DeclarationIfFound.PAttribs;
            // Instances fall into three groups: those that must be called exactly once, those that
            // user code may call at most once, and those without call restrictions.
            if (Plcopen.MustCallInstancesExactlyOnce(opCallee.PInsttype))
            {
                // A non-null FirstCalleeUse means an earlier call was recorded, so this second
                // call is the one reported, with a pointer to the first. On a third call the
                // report again points to the first call.
                if (attribDef.FirstCalleeUse != null)
                {
                    OperandError(opCallee, "I04_plcopen_VarXCallonceFbYCalledTwice", opCallee.Display, opCallee.PTypename);
                    ReportRelatedPos(new PositionProvider(attribDef.FirstCalleeUse), "_seeOtherCall");
                }
                else if (_posFirstJumpRetInSection != null)
                {
                    OperandError(opCallee, "I05_plcopen_CallVarXTypeYAfterJumpRet", opCallee.Display, opCallee.PTypename);
                    ReportRelatedPos(new PositionProvider(_posFirstJumpRetInSection), "_seeJumpRet");
                }
                else
                {
                    // no error to report
                }
            }
            else if (RestrictFbinst.UserMustCallInstancesOnceOrNone(opCallee.PInsttype))
            {
                // Only calls recorded as user-code uses count here, so other calls do not trigger
                // I09.
                if (attribDef.FirstCalleeUseInUserCode != null)
                {
                    OperandError(opCallee, "I09_VarXIoapiFbYCalledTwice", opCallee.Display, opCallee.PTypename);
                    ReportRelatedPos(new PositionProvider(attribDef.FirstCalleeUseInUserCode), "_seeOtherCall");
                }
                else
                {
                    // no error to report
                }
            }
            else
            {
                // no restrictions on calls in user code
            }

            // Every call with a declaration is recorded, including the ones that were just
            // reported.
            attribDef.AddCall(level, opCallee);

            // This classification decides how OnReading treats later reads of the instance's
            // outputs.
            if (_posFirstJumpRetInSection == null)
            {
                // no Jump or Return encountered so far, therefore output is (normally) readable
                _listUnhideableCallees.Add(attribDef);
            }
            else
            {
                // Remove followed by Add keeps only the latest call operand, so later errors point
                // to the most recent call.
                _dictUnhiddenHideableCalleesToLatestCall.Remove(attribDef);
                _dictUnhiddenHideableCalleesToLatestCall.Add(attribDef, opCallee);
            }
        }
        protected override void OnAddressing(SafetyCodeLevel level, VarOperand varop)
        {
            base.OnAddressing(level, varop);
            if (varop.DeclarationIfFound != null)
            {
                // Taking an address is recorded as an l-value use through the same AddLValueUse
                // that OnAssigning ends with.
                varop.DeclarationIfFound.PAttribs.AddLValueUse(varop);
            }
            else
            {
                // no declaration, therefore error already reported
            }
        }
        protected override void OnReading(SafetyCodeLevel level, VarOperand opSrc)
        {
            base.OnReading(level, opSrc);

            // As in MyOnCalling, an unresolved operand must already be reported; otherwise an
            // internal logic error is thrown.
            if (opSrc.DeclarationIfFound == null)
            {
                if (!opSrc.OpReported)
                {
                    throw new InternalLogicErrorException();
                }
                else
                {
                    // error has already been reported
                }
            }
            else
            {
                AbstractDeclarationProvider dproSrc = opSrc.DeclarationIfFound;
                // Non-null when the read variable belongs to an instance aggregate, such as an
                // output of an instance; it holds that instance's attributes.
                DeclarationAttributes attribOutputVarOfCurrInstance = dproSrc.PAttribs.VarSubAggregateRef;

                // An error is raised only if every condition holds: the variable is an output that
                // requires a call, the read is not part of the call's own output access, the
                // instance has neither an unhideable nor an unhidden call, and the level is not
                // Implicit.
                if (attribOutputVarOfCurrInstance != null
                    && RestrictFbinst.ReadRequiresCallItsAggregate(dproSrc.PAttribs)
                    && !FbcallIsOutputAccessPhase()
                    && !_listUnhideableCallees.Contains(attribOutputVarOfCurrInstance)
                    && !_dictUnhiddenHideableCalleesToLatestCall.ContainsKey(attribOutputVarOfCurrInstance)
                    && level != SafetyCodeLevel.Implicit)
                {
                    // Example: JMP X, then CAL inst, then label L, then LD inst.Q. The call is
                    // hidden by L, so I15 CallXThenLabelThenReadOutY points at the CAL. Without
                    // the JMP the CAL would be unhideable and the read would pass.
                    if (_dictHiddenCalleesToLatestCall.ContainsKey(attribOutputVarOfCurrInstance))
                    {
                        OperandError(opSrc, "I15_s3s_CallXThenLabelThenReadOutY", dproSrc.PCompoAggregateRef, dproSrc.PVarname);
                        ReportRelatedPos(_dictHiddenCalleesToLatestCall[attribOutputVarOfCurrInstance], "_seePriorCall");
                    }
                    else
                    {
                        // No call of the instance was recorded in a way that keeps the output
                        // readable, and the instance is not in the hidden map.
                        OperandError(opSrc, "I15_s3s_CallXMissingBeforeReadOutY", dproSrc.PCompoAggregateRef, dproSrc.PVarname);
                    }
                }
                else
                {
                    // no call-before rule in effect
                }

                // The read is recorded in the attributes whether or not an error was raised above.
                dproSrc.PAttribs.AddRead(opSrc);

                // Only the first read per network is kept, so a feedback error points to the
                // earliest read.
                if (!_dictVarsReadInNetwork.ContainsKey(dproSrc.PEntry))
                {
                    _dictVarsReadInNetwork.Add(dproSrc.PEntry, opSrc);
                }
                else
                {
                    // no recording; readback error will be raised in OnAssigning()
                }
            }
        }
        protected override void OnAssigning(SafetyCodeLevel level, AssignType assigntype, AbstractDeclarationProvider dproTgt, IOperand opSrc)
        {
            base.OnAssigning(level, assigntype, dproTgt, opSrc);

            IOperand ppos;
            string key;

            if (opSrc == null || dproTgt == null)
            {
                // do not record (absent component of) internally generated assignments like "(=1 ? = var)"
                return;
            }
            // Feedback is checked only at Basic level. Example: LD a, then ST a in one network
            // gives I16 for a, pointing to the LD.
            if (level == SafetyCodeLevel.Basic && _dictVarsReadInNetwork.TryGetValue(dproTgt.PEntry, out ppos))
            {
                InstructionError("I16_bas_FeedbackByAssignToX", dproTgt.PVarname);
                ReportRelatedPos(ppos, "_seeEarlierReadInSameNw");
            }
            else
            {
                // no _dictVarsReadInNetwork error
            }

            // A second assignment is an error when an earlier l-value use exists and the scope of
            // the declaration or of the definition forbids assigning from two places. Because of
            // short-circuiting, key comes from PDecl if that check fails, otherwise from PDefn.
            if (dproTgt.PAttribs.FirstLValueUse != null
                && (!RestrictAccess.ScopeAllowsAssignTwoPlaces(dproTgt.PDecl, out key)
                    || !RestrictAccess.ScopeAllowsAssignTwoPlaces(dproTgt.PDefn, out key)))
            {
                InstructionError(key, dproTgt.PVarname);
                ReportRelatedPos(new PositionProvider(dproTgt.PAttribs.FirstLValueUse), "_seeOtherAssignment");
            }
            else if (dproTgt.PAttribs.VarExtGlobalNumLValueUses > 0
                && (!RestrictAccess.ScopeAllowsAssignTwoPlaces(dproTgt.PDecl, out key)
                    || !RestrictAccess.ScopeAllowsAssignTwoPlaces(dproTgt.PDefn, out key)))
            {
                InstructionError(key, dproTgt.PVarname);
                ReportRelatedPos(dproTgt.PAttribs.VarExtGlobalFirstLValueUse, "_seeOtherAssignment");
            }
            else
            {
                // Assignment is OK
            }
            // Recorded after the checks, so the first assignment never finds itself as an earlier
            // use.
            dproTgt.PAttribs.AddLValueUse(InstructionPosition);
        }

        protected override void OnEndSection()
        {
            base.OnEndSection();
            // Resets the jump position, so calls in the next section are unhideable again until a
            // jump or return occurs there.
            _posFirstJumpRetInSection = null;
        }

        #endregion

        #region *** Private members

        SCCOutputPosition _posFirstJumpRetInSection;
        Dictionary<DeclarationEntry, IOperand> _dictVarsReadInNetwork;

        List<DeclarationAttributes> _listUnhideableCallees;
        Dictionary<DeclarationAttributes, IOperand> _dictHiddenCalleesToLatestCall;
        Dictionary<DeclarationAttributes, IOperand> _dictUnhiddenHideableCalleesToLatestCall;

        #endregion
    }

    // Stepwise class-hierarchy: send activation type further down to class having default constructor
    [ConditionalActivateMessages("AP.Safety")]
    internal abstract class AbstractComplexityCheckerAndOpstackVarFbcall : AbstractUsageCheckerAndOpstackVaropFbcall
    {
        /// <summary>
        /// Limits of zero or less in conf switch off the matching network or call limit check.
        /// </summary>
        protected AbstractComplexityCheckerAndOpstackVarFbcall(CheckerParams conf)
        {
            _conf = conf;
        }

        #region *** Derived members

        protected override void OnNop()
        {
            base.OnNop();
            // Empty instructions are subtracted from the network size at the next boundary.
            ++_nEmptyInstructionsInNetwork;
        }
        protected override void OnNetworkBoundary(AbstractInstructionProvider iproMayBeOutcommented)
        {
            base.OnNetworkBoundary(iproMayBeOutcommented);
            // A null value means no network has started in this section yet, so the first boundary
            // only begins tracking. Later boundaries evaluate the network that just ended.
            if (_posLatestNetwork != null)
            {
                // Example: with PInstructionNr 15 and PInstrNrNetworkBegin 10, the network holds 5
                // instructions. If 4 were Nops, netoptypes is 1 and the empty-network warning is
                // raised at the position where that network started.
                int nNumberOfSimdInstructionsInNetwork = iproMayBeOutcommented.PInstructionNr - iproMayBeOutcommented.PInstrNrNetworkBegin;
                int netoptypes = nNumberOfSimdInstructionsInNetwork - _nEmptyInstructionsInNetwork;
                if (netoptypes == 0)
                {
                    // {Label} together with {JmpRet element} => compiler-generated network; do not complain
                }
                else if (netoptypes == 1)
                {
                    UserWarning(Warn.NoEffect, new PositionProvider(_posLatestNetwork), "I3wE_NetworkEmpty");
                }
                else
                {
                    // apply user complexity criteria
                    if (_conf.MaxNumCalls > 0 && _nCallsInNetwork > _conf.MaxNumCalls)
                    {
                        UserWarning(Warn.UserLimit, new PositionProvider(_posLatestNetwork), "I3wL_NetworkWithNCallsExceedsLimitOfM", _nCallsInNetwork.ToString(), _conf.MaxNumCalls.ToString());
                    }
                    else
                    {
                        // no warning
                    }
                }
            }
            else
            {
                // no sequencing error, because either traversal errors occurred, or POU contained no function calls
            }

            // The outcommented warning is given at the boundary instruction itself, separately
            // from the evaluation of the previous network.
            if (iproMayBeOutcommented.PInstruction.OutCommented)
            {
                UserWarning(Warn.Outcommented, iproMayBeOutcommented, "I3wO_OutcommentedNetwork");
            }
            else
            {
            }
            // Starts tracking the network that begins here and resets its counters.
            _posLatestNetwork = iproMayBeOutcommented.PPosition;
            _nEmptyInstructionsInNetwork = 0;
            _nCallsInNetwork = 0;
            // Each boundary is counted as either outcommented or effective. OnEndSection uses both
            // counts.
            if (iproMayBeOutcommented.PInstruction.OutCommented)
            {
                ++_nOutcommentedNetworksInSection;
            }
            else
            {
                ++_nEffectiveNetworksInSection;
            }
        }
        protected override void OnCalling(SafetyCodeLevel level, VarOperand opCallee, string stPou, IAppContextProvider appcontext)
        {
            base.OnCalling(level, opCallee, stPou, appcontext);
            // Calls to function blocks add to the same count as operators pushed in OnPush.
            ++_nCallsInNetwork;
        }

        protected override void OnPush(IOperand opNew)
        {
            base.OnPush(opNew);
            // Only non-extended operator operands count as calls. Non-operator operands and
            // extended operators leave the count unchanged.
            OperatorOperand op = opNew as OperatorOperand;
            // operators retrieved from operator stack are passed null, while extension operators issue Push(...)
            if (op != null && !op.IsExtended)
            {
                ++_nCallsInNetwork;
            }
            else
            {
                // no updating of calls-in-network count
            }
        }
        protected override void OnEndSection()
        {
            base.OnEndSection();
            --_nEffectiveNetworksInSection;     // artificial increment of network count at begin of section can be removed
            // With zero effective and zero outcommented networks after the decrement, the POU is
            // warned as having no network.
            if (_nEffectiveNetworksInSection + _nOutcommentedNetworksInSection == 0)
            {
                // complain if neither an on nor an off network exists
                InstructionWarning(Warn.NoEffect, "A05wEc_PouNoNetwork");
            }
            else
            {
            }
            // The limit check uses the effective count after the decrement, so outcommented
            // networks do not count toward MaxNumNetworks.
            if (_conf.MaxNumNetworks > 0 && _nEffectiveNetworksInSection > _conf.MaxNumNetworks)
            {
                InstructionWarning(Warn.UserLimit, "I3wL_NEffectiveNetworksExceedsLimitOfM", _nEffectiveNetworksInSection.ToString(), _conf.MaxNumNetworks.ToString());
            }
            else
            {
                // no warning
            }
            _nEffectiveNetworksInSection = 0;
            _nOutcommentedNetworksInSection = 0;
            // Resetting to null makes the first boundary of the next section start tracking
            // without evaluating anything.
            _posLatestNetwork = null;
        }
        #endregion

        #region *** Private members

        CheckerParams _conf;

        int _nEffectiveNetworksInSection;
        int _nOutcommentedNetworksInSection;
        SCCOutputPosition _posLatestNetwork;
        int _nEmptyInstructionsInNetwork;
        int _nCallsInNetwork;

        #endregion
    }

    // Stepwise class-hierarchy: send activation type further down to class having default constructor
    [ConditionalActivateMessages("AP.Safety")]
    internal abstract class AbstractOpsLabelsCheckerAndOpstackVarFbcallComplexity : AbstractComplexityCheckerAndOpstackVarFbcall
    {
        protected AbstractOpsLabelsCheckerAndOpstackVarFbcallComplexity(CheckerParams conf)
            : base(conf)
        {
        }
        #region *** Derived members

        /// <summary>
        /// The conversion rules produce the error key, which is then reported with the conversion's
        /// name.
        /// </summary>
        protected void CheckNotBasicAndTypesOfConversionOp(SafetyObjectType otype, SafetyCodeLevel level, Instruction instr)
        {
            string keyError;
            if (!Lexical.Rules.PlcopenAllowsConversion(otype, level, instr.ConversionInType, instr.ConversionOutType, out keyError))
            {
                InstructionError(keyError, instr.ConversionName);
            }
            else
            {
                // OK
            }
        }

        protected void CheckNotInBasic(SafetyCodeLevel level, string stWhat, string errkeyXNotAllowed)
        {
            if (level == SafetyCodeLevel.Basic)
            {
                InstructionError(errkeyXNotAllowed, stWhat);
            }
            else
            {
                // OK
            }
        }
        /// <summary>
        /// Extending an operator that cannot be extended is not reported as an instruction error;
        /// it throws an encoding exception instead.
        /// </summary>
        protected void CheckNotOpExtension(bool bIsExtended, string stWhat)
        {
            if (bIsExtended)
            {
                throw new ObjectEncodingException(Encode.AutoCorrectExtendNonExtendableOpI42, stWhat);
            }
            else
            {
                // no error
            }
        }
        /// <summary>
        /// classOutput is returned even when no common type exists, and the error has then already
        /// been reported.
        /// </summary>
        protected TypeClass CheckCommonInputTypes(IOperand opSrc1, IOperand opSrc2, string errkeyMixingXY, string stWhat)
        {
            TypeClass classOutput;
            if (!FlowRules.GetCommonInputType(opSrc1, opSrc2, out classOutput))
            {
                InstructionError(errkeyMixingXY, opSrc1.PTypename, opSrc2.PTypename, stWhat);
            }
            else
            {
                // common output type exists and is about to be returned
            }
            return classOutput;
        }
        /// <summary>
        /// A time on the right-hand side is always an error. A time on the left with no common type
        /// uses SafetyGeneric(right, left). For example, TIME times INT passes, while INT times
        /// TIME gives I43e.
        /// </summary>
        protected TypeClass CheckCommonTypesOrTimeLHS(IOperand opMagnitude1, IOperand opMagnitude2, string stWhat)
        {
            TypeClass classOutput;
            bool bCommonInputTypeExists = FlowRules.GetCommonInputType(opMagnitude1, opMagnitude2, out classOutput);
            if (Typeclasses.IsAnyTime(opMagnitude2.PTypeclass))
            {
                InstructionError("I43e_CannotMulDivByTimeX", opMagnitude2.PTypename);
            }
            else if (!bCommonInputTypeExists && Typeclasses.IsAnyTime(opMagnitude1.PTypeclass))
            {
                classOutput = Typeclasses.SafetyGeneric(opMagnitude2.PTypeclass, opMagnitude1.PTypeclass);
            }
            else if (!bCommonInputTypeExists)
            {
                // Without a common type and without a time on either side, this is treated as an
                // internal logic error.
                throw new InternalLogicErrorException();
            }
            else
            {
                // bCommonInputTypeExists => output type has been computed above
            }
            return classOutput;
        }
        /// <summary>
        /// MUX cases are chained through PartialMux operands. The chain starts from a ValOperand
        /// with binary value 0 at case 0, and each later case number must be the previous CaseNr
        /// plus 1.
        /// </summary>
        protected TypeClass CheckMuxSequence(IOperand opMuxOutput, int nCaseNr, IOperand opCaseValue)
        {
            TypeClass classOutput;
            if (!(opMuxOutput is PartialMux))
            {
                if (!(opMuxOutput is ValOperand))
                {
                    throw new ObjectEncodingException(opMuxOutput, Encode.MuxInitval, opMuxOutput.Display);
                }
                else if ((opMuxOutput as ValOperand).BinaryValue != 0)
                {
                    throw new ObjectEncodingException(opMuxOutput, Encode.MuxInitval, (opMuxOutput as ValOperand).BinaryValue);
                }
                else if (nCaseNr != 0)        // first output indexed 0
                {
                    throw new ObjectEncodingException(opMuxOutput, Encode.MuxStartCase, nCaseNr);
                }
                // For the first case, the output type is the type of that case's value.
                classOutput = opCaseValue.PTypeclass;
            }
            else if (nCaseNr != (opMuxOutput as PartialMux).CaseNr + 1)
            {
                // Example: cases 0, 1, 2 are accepted, while 0 followed by 2 throws MuxCaseOrder
                // with 2.
                throw new ObjectEncodingException(opMuxOutput, Encode.MuxCaseOrder, nCaseNr);
            }
            else
            {
                // From the second case on, each case value must share a common input type with the
                // partial result so far.
                classOutput = CheckCommonInputTypes(opMuxOutput, opCaseValue, "I43c_MixingInputTypesXAndYInOperatorZ", "MUX");
            }
            return classOutput;
        }
        /// <summary>
        /// A complete MUX needs at least one PartialMux case, a positive nCaseMax and a last CaseNr
        /// equal to nCaseMax. For example, last CaseNr 2 with nCaseMax 2 returns the output's type
        /// class.
        /// </summary>
        protected TypeClass CheckMuxEnd(IOperand opMuxOutput, int nCaseMax)
        {
            if (!(opMuxOutput is PartialMux))
            {
                throw new ObjectEncodingException(opMuxOutput, Encode.MuxTooFewCasesI42, "0");
            }
            else if (nCaseMax <= 0)
            {
                throw new ObjectEncodingException(opMuxOutput, Encode.MuxTooFewCasesI42, nCaseMax);
            }
            else if (nCaseMax != (opMuxOutput as PartialMux).CaseNr)
            {
                throw new ObjectEncodingException(opMuxOutput, Encode.MuxSizeMismatchLastCase, (opMuxOutput as PartialMux).CaseNr);
            }
            return opMuxOutput.PTypeclass;
        }
        protected override void OnLabeling(int nLabelID, IStringTable strtab, Reporter rep, DeclarationCursor dcur, InstructionCursor icurBack)
        {
            base.OnLabeling(nLabelID, strtab, rep, dcur, icurBack);
            string stLabel = strtab.GetString(nLabelID);
            // An invalid identifier is reported by the identifier check, and the duplicate and
            // reference checks are skipped.
            if (!Checker.CheckVarOrLabelIdentifier(stLabel, rep, InstructionPosition, "L01aef_I35_I41_LMMIdentifierExpectedX"))
            {
                return;
            }
            XIdentifier identifierLabel = new XIdentifier(stLabel, dcur.ContextObjectMetaInfo.ObjectName, dcur.SignificantCharacters);
            int nLabelDefinitions = 0;
            bool bLabelReferenced = false;
            // Steps off the current label before the backward search, so the label does not match
            // itself.
            icurBack.MoveNext(false);
            while (icurBack.Valid)      // backward search for duplicate label
            {
                Instruction instrCand = icurBack.PInstruction;
                // Labels with OpArg 65535 are skipped; OnJumping treats that value as an empty
                // operand.
                if (instrCand.Opcode == SafetyOpCodes.Label && instrCand.OpArg != 65535)
                {
                    string stCand = strtab.GetString(instrCand.OpArg);
                    // A match within the significant characters counts as a definition. The same
                    // string ID is an exact duplicate (error); a different ID is only equal in its
                    // significant prefix (warning). Only the first match produces the error or
                    // warning, and later matches add related positions.
                    if (identifierLabel.IsMatchingSignificant(stCand, dcur.SignificantCharacters))
                    {
                        ++nLabelDefinitions;
                        if (nLabelID == instrCand.OpArg)
                        {
                            if (nLabelDefinitions == 1)
                            {
                                InstructionError("A38x_V32a_V33a_V34_I31c_I32a_SymbolXAlreadyDefined", stLabel);
                                ReportRelatedPos(icurBack, "_seeLabelExactlySameName");
                            }
                            else
                            {
                                ReportRelatedPos(icurBack, "_seeLabelExactlySameName");
                            }
                        }
                        else if (nLabelDefinitions == 1)
                        {
                            InstructionWarning(Warn.NoEffect, "A39wL_V32b_V33b_V34_I31d_I32b_SymbolXNotSignificant", stLabel);
                            ReportRelatedPos(icurBack, "_seeLabelXSameWithinY", stCand, dcur.SignificantCharacters);
                        }
                        else
                        {
                            ReportRelatedPos(icurBack, "_seeLabelXSameWithinY", stCand, dcur.SignificantCharacters);
                        }
                    }
                    else
                    {
                        // unrelated label
                    }
                }
                else if (instrCand.Opcode == SafetyOpCodes.CondJump && instrCand.OpArg == nLabelID)
                {
                    bLabelReferenced = true;
                }
                else
                {
                    // no match
                }
                icurBack.MoveNext(false);
            }
            // The clash with a variable name is checked only when no duplicate label was found.
            if (nLabelDefinitions > 0)
            {
                // stop if backward search finds error
            }
            else if (dcur.MoveToNextSignificant(identifierLabel))       // backward search for label also being a variable
            {
                // An exact IEC match with a variable is an error. A match only in the significant
                // characters is a warning.
                if (dcur.PIdentifier.IsMatchingIec(identifierLabel))
                {
                    InstructionError("A38x_V32a_V33a_V34_I31c_I32a_SymbolXAlreadyDefined", stLabel);
                    ReportRelatedPos(dcur, "_seeVariableExactlySameName");
                }
                else
                {
                    InstructionWarning(Warn.NoEffect, "A39wL_V32b_V33b_V34_I31d_I32b_SymbolXNotSignificant", stLabel);
                    ReportRelatedPos(dcur, "_seeLabelXSameWithinY", dcur.PVarname, dcur.SignificantCharacters);
                }
            }
            else
            {
                // not a variable, hence OK
            }

            // A fresh cursor is taken because icurBack has been walked past its end. Only CondJump
            // instructions with this label ID count as references.
            if (nLabelDefinitions == 0 && bLabelReferenced == false)      // no forward search if backward search found an error or a backward jump
            {
                // forward search for any use of Label
                InstructionCursor icurForward = icurBack.GetNewAll();
                bool bLabelJumpedTo = false;
                icurForward.MoveNext(false);
                while (icurForward.Valid)
                {
                    Instruction instrNext = icurForward.PInstruction;
                    bLabelJumpedTo = bLabelJumpedTo || (instrNext.Opcode == SafetyOpCodes.CondJump && instrNext.OpArg == nLabelID);
                    icurForward.MoveNext(false);
                }
                if (!bLabelJumpedTo)
                {
                    InstructionWarning(Warn.NoEffect, "I3wU_LMMLabelXNoReference", stLabel);
                }
                else
                {
                    // label is referenced
                }
            }
            else
            {
                // duplicate label reported, or label is referenced by a backward jump
            }
        }
        protected override void OnJumping(int nLabelID, IStringTable strtab, Reporter rep, InstructionCursor icurAhead)
        {
            base.OnJumping(nLabelID, strtab, rep, icurAhead);

            // Without a string table, label names cannot be resolved, so no scan is done.
            if (strtab == null)
            {
                // simple syntax checker or uninitialized LMM; return without scanning code
                return;
            }
            if (nLabelID == 65535)          // JMP has empty operand (InstructionOperator destruction of failed LMM JMP or serious previous error)
            {
                // An empty string is passed so the identifier-expected message has nothing to
                // name.
                string stEmptyString = "";
                InstructionError("L01aef_I35_I41_LMMIdentifierExpectedX", stEmptyString);
            }
            else
            {
                // scan forward for target label
                bool bLabelFoundAhead = false;
                // Only labels after the jump count, so a jump to a label that appears only earlier
                // is reported as a missing forward label.
                icurAhead.MoveNext(false);
                while (icurAhead.Valid)
                {
                    Instruction instrNext = icurAhead.PInstruction;
                    if (instrNext.Opcode == SafetyOpCodes.Label && instrNext.OpArg == nLabelID)
                    {
                        bLabelFoundAhead = true;
                    }
                    else
                    {
                        // no match
                    }
                    icurAhead.MoveNext(false);
                }
                if (!bLabelFoundAhead)
                {
                    string stLabel = strtab.GetString(nLabelID);
                    // icurAhead is exhausted after the loop, so the helper gets a fresh cursor
                    // obtained from it.
                    Helper.ErrorMissingForwardLabel(nLabelID, stLabel, icurAhead.GetNewAll(), rep, InstructionPosition);
                }
                else
                {
                    // label found ahead
                }
            }
        }
        #endregion
    }
}
