using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions;
using PELTELOR.ElreVia.DeclarationEditor;


namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Instructions
{
    /// <summary>Stackmachine checker instruction with special operand type VarOperand and its extensions</summary>
    /// <summary>A center class for the stackmachine checker common instructions' polymorphism. Implements 
    /// FbLibCall-add-on (simulation of single variable ADR and function block call) for the stack machine checker.</summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal abstract class AbstractFbcallCheckerAndOpstackVarop : AbstractAccessChecker
    {
        /// <summary>Nestable content of a individual fbcall</summary>
        [ConditionalActivateMessages("AP.Safety")]
        private class CallNestingEntry
        {
            /// <summary><c>null</c> or collection of declaration references to input parameters which the invoker may not
            /// supply i.e. EN or successor input pins of an enabling function block. Additionally <c>null</c> or operand
            /// reference to the input parameter, normally a simulated output constant.</summary>
            internal Dictionary<AbstractDeclarationProvider, IOperand> CallInputAssigns = null;
            /// <summary>Operand of the invoked instance</summary>
            internal VarOperand CalleeOp = null;
            /// <summary>Definition of the invoked pou</summary>
            internal AbstractObjectProvider CalledPou = null;
            /// <summary>List of opstack operand references to simulate the output use of the instruments access site</summary>
            internal Stack<IOperand> StackOfOpsInNesting = new Stack<IOperand>();
        }

        /// <summary>
        /// The bottom entry stands for the enclosing pou and is never popped, so Count is 1 outside
        /// any call; each open call adds one entry.
        /// </summary>
        private Stack<CallNestingEntry> _fbcallNesting;
        internal AbstractFbcallCheckerAndOpstackVarop()
        {
            // This base entry keeps CallInputAssigns null, so input collection outside a call is
            // detected as an internal error.
            CallNestingEntry cne = new CallNestingEntry();
            // Contains fields which aren't initialized for a the call of the containing pou.
            this._fbcallNesting = new Stack<CallNestingEntry>();
            this._fbcallNesting.Push(cne);
        }
        /// <summary>
        /// Operands are kept per nesting level so a call's outputs cannot mix with the operands of
        /// the surrounding code.
        /// </summary>
        protected override Stack<IOperand> Opstack
        {
            get
            {
                Stack<IOperand> opstackCur = this.CurNest.StackOfOpsInNesting;
                return opstackCur;
            }
        }
        /// <summary>Current topmost nesting element</summary>
        private CallNestingEntry CurNest
        {
            get
            {
                CallNestingEntry cneCur = this._fbcallNesting.Peek();
                return cneCur;
            }
        }
        /// <summary>Heuristically derive an nonambiguous string for diagnostic messages from a nesting entry</summary>
        private string CurCalleeDisplay
        {
            get
            {
                CallNestingEntry top = this.CurNest;
                // Prefers the instance display, then the called pou name, and uses "?" before
                // either is known.
                string stCurCalleeDisplay = ((null != top.CalleeOp)
                    ? top.CalleeOp.Display : ((null != top.CalledPou) ? top.CalledPou.PObject.ObjectMetaInfo.ObjectName : "?"));
                return stCurCalleeDisplay;
            }
        }
        protected override void OnNetworkBoundary(AbstractInstructionProvider iproMayBeOutcommented)
        {
            base.OnNetworkBoundary(iproMayBeOutcommented);
            // Every call must be closed within its network; a leftover entry means a begun call
            // was never ended.
            if (1 != this._fbcallNesting.Count)
            {
                throw new ObjectEncodingException(iproMayBeOutcommented, Encode.FbcallUnterminated, this.CurCalleeDisplay);
            }
        }

        protected void OnFbcallBegin()
        {
            CallNestingEntry cne = new CallNestingEntry();
            // A non-null input dictionary marks the input collection phase; OnCalling sets it back
            // to null.
            cne.CallInputAssigns = new Dictionary<AbstractDeclarationProvider, IOperand>();
            this._fbcallNesting.Push(cne);
        }
        /// <summary>Checks if this instruction's subclass instance has been called after an OnFbcallBegin-call</summary>
        protected void CheckInsideFbcall()
        {
            // More than one entry means at least one call has been opened by OnFbcallBegin.
            if (!(1 < this._fbcallNesting.Count))
            {
                throw new ObjectEncodingException(this.CurNest.CalleeOp, Encode.FbcallInvokeWithoutCallBegin, 0);
            }
        }
        /// <summary>Checks if we've already encoded all the data needed to complete a library function block call and simulate an output access</summary>
        /// <returns>true - in output access phase</returns>
        protected bool FbcallIsOutputAccessPhase()
        {
            // CalleeOp is only set by OnCalling, so a set value means the inputs have been
            // consumed.
            bool ret = (null != this.CurNest.CalleeOp);
            return ret;
        }
        /// <summary>Operationally ends an instruments call started with OnFbcallBegin</summary>
        /// <returns>The callee operand of the ended call</returns>
        protected override IOperand OnFbcallEnd()
        {
            CheckInsideFbcall();
            // The popped call must already have passed OnCalling, since its input dictionary is
            // cleared there.
            CallNestingEntry cne = this._fbcallNesting.Pop();
            if (null != cne.CallInputAssigns)
            {
                throw new InternalLogicErrorException();
            }
            IOperand ret;
            // One operand must be a readable output and is passed up to the outer level; with
            // none, the callee itself is pushed, marked as a call without an output value; more
            // than one is ambiguous.
            switch (cne.StackOfOpsInNesting.Count)
            {
                case 1:
                    {
                        ret = cne.StackOfOpsInNesting.Pop();
                        if (OpUse.UseableOptFbOutput != ret.Usage)
                        {
                            throw new ObjectEncodingException(ret, Encode.FbcallNonOutAsVal, this.CurCalleeDisplay);
                        }
                        // CurNest is now the enclosing level because of the pop above.
                        this.CurNest.StackOfOpsInNesting.Push(ret);
                    }
                    break;
                case 0:
                    {
                        if (null != cne.CalleeOp)
                        {
                            cne.CalleeOp.Usage = OpUse.UnuseableCallNoOutput;
                            this.CurNest.StackOfOpsInNesting.Push(cne.CalleeOp);
                        }
                    }
                    break;
                default:
                    {
                        throw new ObjectEncodingException(cne.CalleeOp, Encode.FbcallAmbigVal, cne.CalleeOp.Display);
                    }
            }
            // The callee operand is returned in every case, even when an output was passed on.
            ret = cne.CalleeOp; 
            return ret;
        }
        /// <summary>Collects input assigns one after another.</summary>
        /// <param name="dproTgt">Target input declaration; <c>null</c> after earlier errors</param>
        /// <param name="opSrc">if non null then a assign. <c>null</c> for collecting an unwritable or unreadable input pin to the lib (optional) call</param>
        protected void FbcallAddInput(AbstractDeclarationProvider dproTgt, IOperand /*exactly optional*/ opSrc)
        {
            if (null == dproTgt)
            {
                ; // we tolerate earlier errors
            }
            else if (null == this.CurNest.CallInputAssigns)
            {
                throw new InternalLogicErrorException();
            }
            else
            {
                // Pins are compared by name key, not by declaration object, so the same pin cannot
                // be assigned twice through different providers.
                foreach (AbstractDeclarationProvider dproOther in this.CurNest.CallInputAssigns.Keys)
                {
                    if (dproTgt.PVarnameKey == dproOther.PVarnameKey)
                    {
                        throw new ObjectEncodingException(this.InstructionPosition, Encode.FbcallUniquePinsI65, dproTgt.PVarname);
                    }
                }
                // A null opSrc is stored as well; such pins are still checked but do not count as
                // assigned for the in-out rule.
                this.CurNest.CallInputAssigns.Add(dproTgt, opSrc);
            }
        }

        protected override AbstractDeclarationProvider OnReferencing(AbstractDeclarationProvider dpro, bool bPinCheck)
        {
            dpro = base.OnReferencing(dpro, bPinCheck);
            if (null == dpro)
            {
                return dpro;
            }

            /// Substitute original by our aggregate type's original with our input nazme, input type and connector source positions in the called pou's visMan
            AbstractDeclarationProvider dproUsed;
            string stFbinstToShowInErrors;
            IPositionProvider pp;
            
            // Outside a call's input check, or when the called pou is unknown, the declaration is
            // used as it is for output access.
            if (!bPinCheck || null == this.CurNest.CalledPou)
            {
                // Used in output access context
                dproUsed = dpro;
                stFbinstToShowInErrors = ((null != dpro.PAttribs.VarSubAggregateRef)
                    ? dpro.PAttribs.VarSubAggregateRef.PTypename : dpro.PCompoAggregateRef);
                pp = dpro.PAttribs.VarSubPositionInAggregateType;
            }
            else
            {
                if (dpro.PAttribs.VarSubTypeOfAggregate == this.CurNest.CalledPou)
                {
                    dproUsed = dpro;
                }
                else
                {
                    // When the declaration comes from another type, the element of the same name
                    // in the called pou is looked up.
                    dproUsed = MockSubDeclarationProvider.FindRelPou(dpro, this.CurNest.CalledPou);
                }
                stFbinstToShowInErrors = this.CurNest.CalledPou.PObject.ObjectMetaInfo.ObjectName;
                pp = ((null != dproUsed && null != dproUsed.PAttribs.VarSubPositionInAggregateType)
                    ? dproUsed.PAttribs.VarSubPositionInAggregateType : this.CurNest.CalledPou.PPosDeclpart);
            }

            // No matching visible input or output found.
            if (null == dproUsed || RestrictAccess.SubMissesVisibleElement(dproUsed, dproUsed.ContextObjectMetaInfo.Level))
            {
                // The message depends on the phase: an input dictionary exists only while inputs
                // are collected.
                string va = ((null != this.CurNest.CallInputAssigns) ? "I66a_L59_LMMXIsNoInputOfY" : "I67a_L54_L59_LMMXIsNoOutputOfY");
                string vb = dpro.PCompoElementRef;
                this.InstructionError(va, vb, stFbinstToShowInErrors);
                this.ReportRelatedPos(pp, "_seeReferredFbtype");
                return null;
            }
            else
            {
                return dproUsed;
            }
        }
        protected override void OnCalling(SafetyCodeLevel level, VarOperand opCallee,
            string stPou, IAppContextProvider appcontext)
        {
            base.OnCalling(level, opCallee, stPou, appcontext);
            this.CheckInsideFbcall();
            if (null == this.CurNest.CallInputAssigns)
            {
                throw new InternalLogicErrorException();
            }
            if (null == opCallee)
            {
                throw new InternalLogicErrorException();
            }

            /// Check callee if referring to "aggregate of callee pou"
            AbstractObjectProvider famCalled = null;
            // A callee whose type matches the pou name is a real instance; otherwise the pou is
            // looked up by name so pin checks can still run after the error.
            bool bInst = XIdentifier.IsMatchingIec(opCallee.PTypename, stPou);

            if (bInst)
            {
                /// lval instance callee
                famCalled = opCallee.PInsttype;
            }
            else
            {
                /// "fcn" callee
                /// lval fb callee
                if (!opCallee.OpReported)
                {
                    this.OperandError(opCallee, "I64_LMMXNotAnInstanceOfY", opCallee.Display, stPou);
                }
                famCalled = appcontext.FindFirstObjectExact(stPou, false);
            }
            // Setting CalleeOp switches the current nesting level into the output access phase.
            this.CurNest.CalleeOp = opCallee;
            this.CurNest.CalledPou = famCalled;

            if (null == opCallee.DeclarationIfFound)
            {
                if (!opCallee.OpReported)
                {
                    throw new InternalLogicErrorException();
                }
            }
            else
            {
                AbstractDeclarationProvider dpro = opCallee.DeclarationIfFound;

                List<string> assignedPins = new List<string>();
                foreach (KeyValuePair<AbstractDeclarationProvider, IOperand> kv in this.CurNest.CallInputAssigns)
                {
                    AbstractDeclarationProvider dproCopiedOp = kv.Key;
                    IOperand opSrc = kv.Value;

                    /// Pins must be named as the invoked aggregate
                    if (!dpro.PIdentifier.IsMatchingIec(dproCopiedOp.PCompoAggregateRef))
                    {
                        throw new ObjectEncodingException(this.CurNest.CalleeOp, Encode.FbcallInputAssignToOtherVars, dproCopiedOp.PVarname);
                    }
                    if (null != opSrc)
                    {
                        assignedPins.Add(dproCopiedOp.PCompoElementKey);
                    }
                }

                /// Smooth cascade of input check and other checks
                if (null != famCalled)
                {
                    foreach (KeyValuePair<AbstractDeclarationProvider, IOperand> kv in this.CurNest.CallInputAssigns)
                    {
                        /// No smooth overload checks performed.
                        AbstractDeclarationProvider dproCopiedOp = kv.Key;
                        IOperand opSrc = kv.Value;

                        AbstractDeclarationProvider dproUsed = 
                            this.OnReferencing(dproCopiedOp, true);
                        // dproUsed may be null after a reported mismatch; OnAssigning then does
                        // nothing.
                        this.OnAssigning(level, AssignType.CallInPin, dproUsed, opSrc);
                    }

                    string errkeyElemXRestricted;
                    string errkeyScope;
                    Encode encodeScope;
                    DeclarationCursor dc = new DeclarationCursor(famCalled);
                    dc.MoveNext(false);
                    while (dc.Valid)
                    {
                        // Every mandatory in-out pin, where that scope is allowed for the pou's
                        // type and level, must have received a source operand.
                        if (Access.WRequired == RestrictAccess.InputAssignableByDefnScope(level, dc.PDecl.BaseScope, out errkeyElemXRestricted))
                        {
                            if (!assignedPins.Contains(dc.PVarnameKey))
                            {
                                if (RestrictScopes.IsBaseScopeAllowed(dc.PDecl.BaseScope, famCalled.PObject.ObjectMetaInfo.Type, famCalled.PObject.ObjectMetaInfo.Level, out errkeyScope, out encodeScope))
                                {
                                    throw new ObjectEncodingException(opCallee, Encode.ImplicitCodeLMMInOutXNotAssigned, dc.PVarname);
                                }
                            }
                        }
                        dc.MoveNext(false);
                    }
                }
            }
            // Ends the input phase; any later FbcallAddInput on this level is an internal error.
            this.CurNest.CallInputAssigns = null;
            if (!this.FbcallIsOutputAccessPhase())
            {
                throw new InternalLogicErrorException();
            }
        }
        protected override void OnReading(SafetyCodeLevel level, VarOperand opSrc)
        {
            base.OnReading(level, opSrc);
            if (null == opSrc.DeclarationIfFound)
            {
                if (!opSrc.OpReported)
                {
                    throw new InternalLogicErrorException();
                }
            }
            else if (FbcallIsOutputAccessPhase())
            {
                AbstractDeclarationProvider dpro = this.CurNest.CalleeOp.DeclarationIfFound;
                if (null == dpro)
                {
                    if (!this.CurNest.CalleeOp.OpReported)
                    {
                        throw new InternalLogicErrorException();
                    }
                }
                else
                {
                    // During output access only elements of the called instance may be read.
                    if (null == opSrc.DeclarationIfFound.PCompoAggregateRef || !dpro.PIdentifier.IsMatchingIec(opSrc.DeclarationIfFound.PCompoAggregateRef))
                    {
                        throw new ObjectEncodingException(opSrc, Encode.FbcallOutputReadFromOtherVars, opSrc.DeclarationIfFound.PVarname);
                    }
                }
            }
        }
    }
}
