/*
 * Works out which operand types can be combined or assigned, and checks the operand stack that the
 * instruction walk builds. FlowRules holds static type-compatibility decisions.
 * HierarchicalCheckerBase declares the reporting methods and the walk hooks; its default hooks
 * only validate their arguments. AbstractOpstackChecker overrides OnPush to check the top of the
 * stack before each push. It also overrides OnNetworkBoundary to flag operands left on the stack
 * and then empty it. Its Pop helpers all go through MyCheckPop for the usage checks, then add a
 * type check; PopTypeX does that through FlowRules.IsValueAssignableTo.
 */
using System;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Instructions
{
    // compatibility rules and assignment rules for source and target operands.
    [ConditionalActivateMessagesAttribute("AP.Safety")] // SAFETY CONDITIONAL ACTIVATION
    internal static class FlowRules
    {
        // This method is a "subtyping check".
        internal static bool IsValueAssignableTo(TypeClass tcSrc, TypeClass tcTgt)
        {
            // Unresolved variable references must have been resolved before any type comparison,
            // so meeting one here means an earlier stage is out of step.
            if (tcSrc == TypeClass.UnresolvedVarRef || tcTgt == TypeClass.UnresolvedVarRef)
            {
                throw new InternalLogicErrorException();
            }

            // This test comes before the equality test, so a user-defined type is never
            // assignable, not even to itself.
            if (tcSrc == TypeClass.UserdefType || tcTgt == TypeClass.UserdefType)
            {
                return false;
            }

            if (tcSrc == tcTgt)
            {
                return true;
            }

            // A source is assignable when its standard form equals the target. This only covers
            // the direction from the source to the target; a target whose standard form is the
            // source does not match here.
            if (Typeclasses.ToStandard(tcSrc) == tcTgt)
            {
                return true;
            }

            // INT widens to DINT unless a non-safe source would be assigned to a safe target.
            if (Typeclasses.ToStandard(tcSrc) == TypeClass.INT && Typeclasses.ToStandard(tcTgt) == TypeClass.DINT &&
                (Typeclasses.IsSafe(tcSrc) || !Typeclasses.IsSafe(tcTgt)) )
            {
                // For example, a non-safe INT source and a safe DINT target fail the safety
                // condition, so the method falls through to false.
                return true;
            }

            return false;
        }


        // This method is a "subtyping check" for reference types.
        internal static bool IsReferenceTypeMatch(IOperand opSrc, AbstractDeclarationProvider dproTgt)
        {
            // Callers must only pass operands that have not been reported yet and that refer to a
            // variable; anything else is a caller error, not a user error.
            if (opSrc.OpReported)
            {
                throw new ArgumentOutOfRangeException("opSrc");
            }

            if (!opSrc.IsReferenceToVar)
            {
                throw new ArgumentOutOfRangeException("opSrc");
            }

            VarOperand vopSrc = opSrc as VarOperand;

            if (vopSrc == null)
            {
                throw new InternalLogicErrorException();
            }

            // Elementary references must match exactly by type class, with none of the widening
            // that IsValueAssignableTo allows. For example, INT does not match DINT here.
            if (vopSrc.PIsElementary && dproTgt.PIsElementary)
            {
                return (vopSrc.PTypeclass == dproTgt.PTypeclass);
            }

            // Exactly one side elementary is treated as impossible at this point. When both sides
            // are non-elementary, the match simply fails.
            if (vopSrc.PIsElementary || dproTgt.PIsElementary)
            {
                throw new InternalLogicErrorException();
            }

            return false;
        }

        // Selects the safe one of two type classes, or the first one if neither is safe.
        internal static TypeClass PlcopenConfirmationAnd(TypeClass tc1, TypeClass tc2)
        {
            // Safety of tc1 is tested first, so when both are safe, tc1 wins.
            if (Typeclasses.IsSafe(tc1))
            {
                return tc1;
            }
            else if (Typeclasses.IsSafe(tc2))
            {
                return tc2;
            }
            else
            {
                return tc1;
            }
        }

        // Finds the common input type of two operands of an instruction.
        internal static bool GetCommonInputType(IOperand opSrc1, IOperand opSrc2, out TypeClass tcCommon)
        {
            TypeClass tc1 = opSrc1.PTypeclass;
            TypeClass tc2 = opSrc2.PTypeclass;

            // The order matters: exact equality first, then tc1 to tc2 (which yields tc2), then
            // tc2 to tc1 (which yields tc1), then widening of both to DINT.
            if (tc1 == tc2)
            {
                tcCommon = tc1;
                return true;
            }
            if (IsValueAssignableTo(tc1, tc2))
            {
                tcCommon = tc2;
                return true;
            }
            if (IsValueAssignableTo(tc2, tc1))
            {
                tcCommon = tc1;
                return true;
            }
            if (IsValueAssignableTo(tc2, TypeClass.DINT) && IsValueAssignableTo(tc1, TypeClass.DINT)) 
            {
                tcCommon = TypeClass.DINT;
                return true;
            }
            // From here on, no rule found a compatible type. If either operand was already
            // reported, the method still returns true, so the caller does not report the same
            // operand again. When only the first operand is reported, its type is passed to
            // SafetyGeneric first; otherwise tc2 is passed first.
            if (!opSrc1.OpReported && opSrc2.OpReported)
            {
                tcCommon = Typeclasses.SafetyGeneric(tc2, tc1);
                return true;
            }
            if (opSrc1.OpReported && !opSrc2.OpReported)
            {
                tcCommon = Typeclasses.SafetyGeneric(tc1, tc2);
                return true;
            }
            if (opSrc1.OpReported && opSrc2.OpReported)
            {
                tcCommon = Typeclasses.SafetyGeneric(tc2, tc1);
                return true;
            }

            // False is returned only when neither operand was reported and no common type exists.
            // tcCommon is still assigned, so the caller has a type to continue with.
            tcCommon = Typeclasses.SafetyGeneric(tc2, tc1);
            return false;
        }

    } // FlowRules


    /// <summary>
    /// Every default hook only rejects null arguments and then returns. An override that calls the
    /// base method, as AbstractOpstackChecker does, keeps those checks.
    /// </summary>
    [ConditionalActivateMessagesAttribute("AP.Safety")] // SAFETY CONDITIONAL ACTIVATION

    // top abstract level: general list cursor and hierachical error reporting
    internal abstract class HierarchicalCheckerBase : IUserReporter, IAppContextProvider
    {
        public abstract ObjectCursor AllObjects { get; }

        public abstract AbstractObjectProvider FindFirstObjectExact(string stObj, bool bAlsoOutcommented);

        protected abstract void AssertAlreadyNotOk();

        // issue a message that is related to the instruction in which the opcode checker is currently looking
        protected abstract void InstructionError(string errkey, params object[] ast);

        protected abstract void InstructionWarning(Warn warn, string errkey, params object[] ast);

        protected abstract IPositionProvider InstructionPosition { get; }

        protected abstract void OperandError(IOperand op, string errkey, params object[] ast);

        protected abstract void OperandWarning(Warn warn, IOperand op, string errkey, params object[] ast);

        public abstract void UserError(IPositionProvider pp, string errkey, params object[] ast);

        public abstract void UserWarning(Warn warn, IPositionProvider pp, string errkey, params object[] ast);

        protected abstract void ReportRelatedPos(IPositionProvider pp, string errkey, params object[] ast);

        // hooks called while walking through the instructions
        protected abstract IOperand OnFbcallEnd();

        protected virtual void OnNop()
        {
            return;
        }
        protected virtual void OnNetworkBoundary(AbstractInstructionProvider iproMayBeOutcommented)
        {
            if (iproMayBeOutcommented == null)
            {
                throw new ArgumentNullException("ipro");
            }
            return;
        }
		protected virtual void OnEndSection()
        {
            return;
        }
		protected virtual void OnPush(IOperand opNew)
        {
            if (opNew == null)
            {
                throw new ArgumentNullException("opNew");
            }
            return;
        }
        protected virtual AbstractDeclarationProvider OnReferencing(AbstractDeclarationProvider dpro, bool bPinCheck)
        {
            AbstractDeclarationProvider dproToCon = dpro;
            return dproToCon;
        }
        protected virtual void OnCalling(SafetyCodeLevel level, VarOperand opCallee, string stPou, IAppContextProvider appcontext)
        {
            if (opCallee == null)
            {
                throw new ArgumentNullException("opCallee");
            }
            if (stPou == null)
            {
                throw new ArgumentNullException("stPou");
            }
            if (appcontext == null)
            {
                throw new ArgumentNullException("appcontext");
            }
            return;
        }
        protected virtual void OnAddressing(SafetyCodeLevel level, VarOperand varop)
        {
            if (varop == null)
            {
                throw new ArgumentNullException("varop");
            }
            return;
        }
        protected virtual void OnReading(SafetyCodeLevel level, VarOperand opSrc)
        {
            if (opSrc == null)
            {
                throw new ArgumentNullException("opSrc");
            }
            return;
        }
        protected virtual void OnAssigning(SafetyCodeLevel level, VarAndTypeRestrictions.AssignType assigntype, AbstractDeclarationProvider dproTgt, IOperand opSrc)
        {
            // A null source is allowed only for CallInPin assignments; every other assignment type
            // needs a source operand.
            if (opSrc == null && assigntype != VarAndTypeRestrictions.AssignType.CallInPin)
            {
                throw new ArgumentNullException("opSrc");
            }
            return;
        }

        protected virtual void OnJumping(int nLabelID, IStringTable strtab, Reporter rep, InstructionCursor icurAhead)
        {
            if (rep == null)
            {
                throw new ArgumentNullException("rep");
            }
            if (icurAhead == null)
            {
                throw new ArgumentNullException("icurAhead");
            }
            return;
        }
        protected virtual void OnLabeling(int nLabelID, IStringTable strtab, Reporter rep, DeclarationCursor dcur, InstructionCursor icurBack)
        {
            if (strtab == null)
            {
                throw new ArgumentNullException("strtab");
            }
            if (rep == null)
            {
                throw new ArgumentNullException("rep");
            }
            if (dcur == null)
            {
                throw new ArgumentNullException("dcur");
            }
            if (icurBack == null)
            {
                throw new ArgumentNullException("icurBack");
            }
            return;
        }

        protected HierarchicalCheckerBase()
        {
        }

    } // HierarchicalCheckerBase

    [ConditionalActivateMessagesAttribute("AP.Safety")] // SAFETY CONDITIONAL ACTIVATION

    // Checker that keeps an operand stack and checks the use of the operands pushed and popped.
    internal abstract class AbstractOpstackChecker : HierarchicalCheckerBase
    {
        protected abstract Stack<IOperand> Opstack { get; }

        /// <summary>
        /// Operands left over at a network boundary are inspected before the stack is emptied. A
        /// lone must-use operand only earns a "no effect" warning. A must-use operand found while
        /// more than one operand remains raises an encoding exception carrying the stack count; for
        /// example, two operands with one must-use gives a count of 2.
        /// </summary>
        protected override void OnNetworkBoundary(AbstractInstructionProvider iproMayBeOutcommented)
        {
            base.OnNetworkBoundary(iproMayBeOutcommented);

            foreach (IOperand op in Opstack)
            {
                if (op.Usage == OpUse.UseableMustUse)
                {
                    if (Opstack.Count == 1)
                    {
                        OperandWarning(Warn.NoEffect, op, "I3wE_UnusedOperandX", op.Display);
                    }
                    else
                    {
                        throw new ObjectEncodingException(op, Encode.AutoCorrectExtendNonExtendableOpI42, Opstack.Count);
                    }
                }
            }
            // The stack is emptied, so every network starts with no operands left over from the
            // previous one.
            Opstack.Clear();
            return;
        }

        /// <summary>
        /// Sets the usage and pushes directly onto the stack, so it skips the top-of-stack checks
        /// that OnPush performs.
        /// </summary>
        protected void RePush(OpUse used, IOperand op)
        {
            op.Usage = used;
            Opstack.Push(op);
        }

        protected override void OnPush(IOperand opNew)
        {
            base.OnPush(opNew);
            // Only the current top of the stack is checked. A jump or return result on top gets an
            // error, but the new operand is still pushed. A call without output on top aborts with
            // an encoding exception.
            if (Opstack.Count > 0)
            {
                if (Opstack.Peek().Usage == OpUse.UnuseableUsedJumpRet)
                {
                    OperandError(opNew, "I36_s3_JumpretNotLast");
                }
                if (Opstack.Peek().Usage == OpUse.UnuseableCallNoOutput)
                {
                    throw new ObjectEncodingException(opNew, Encode.FbcallUnconnectedI34b, Opstack.Peek().Display);
                }
            }
            Opstack.Push(opNew);
        }

        /// <summary>
        /// Shared by all Pop helpers. An empty stack aborts at the current instruction position. A
        /// partial multiplexer operand is accepted only when bAllowPartialMux is true, which only
        /// PopMuxOutput passes.
        /// </summary>
        private IOperand MyCheckPop(bool bAllowPartialMux, string stWhat)
        {
            if (Opstack.Count == 0)
            {
                throw new ObjectEncodingException(new PositionProvider(InstructionPosition), Encode.PopWithoutPushI35xI41, "0");
            }
            IOperand op = Opstack.Pop();
            if (!bAllowPartialMux && (op is PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Instructions.PartialMux))
            {
                // stWhat may be null, as PopFbinstRef passes, so the operand's display text names
                // the unterminated multiplexer instead.
                throw new ObjectEncodingException(op, Encode.MuxUnterminated, stWhat ?? op.Display);
            }
            switch (op.Usage)
            {
                case OpUse.UseableMustUse:
                case OpUse.UseableOptUse:
                case OpUse.UseableOptFbOutput:
                    // fine
                    break;
                case OpUse.UnuseableBlank:
                    OperandError(op, "I30syn_I35a_OperandExpected");
                    break;
                // After the error is reported, the popped operand's usage is changed to optional,
                // so it is handed back as usable and the walk can go on.
                case OpUse.UnuseableUsedJumpRet:    // error and correction: treat Usage as useable
                    InstructionError("I36_s3_JumpretNotLast");
                    op.Usage = OpUse.UseableOptUse;
                    break;
                case OpUse.UnuseableCallNoOutput:
                    throw new ObjectEncodingException(Encode.FbcallNoOutValI68a, op.Display);
                default:
                    // Any usage value not listed above means the checker's own state is
                    // inconsistent.
                    throw new InternalLogicErrorException();
            }
            return op;
        }

        protected IOperand PopAnyBoolean(string stWhat, string errkeyWhatXNotOnTypeY)
        {
            IOperand op = this.MyCheckPop(false, stWhat);
            // Operands already marked as reported skip the type check, so one faulty operand does
            // not produce a second type error.
            if (!op.OpReported)
            {
                if (!Typeclasses.IsAnyBoolean(op.PTypeclass))
                {
                    OperandError(op, errkeyWhatXNotOnTypeY, stWhat, op.PTypename);
                }
                else
                {
                    // fine
                }
            }
            return op;
        }

        protected IOperand PopAnyMagnitude(string stOpname)
        {
            IOperand op = this.MyCheckPop(false, stOpname);
            if (!op.OpReported)
            {
                if (!Typeclasses.IsAnyMagnitude(op.PTypeclass))
                {
                    OperandError(op, "I43a_LMMOperationXNotPossibleOnTypeY", stOpname, op.PTypename);
                }
                else
                {
                    // fine
                }
            }
            return op;
        }

        protected IOperand PopAnyValue(string stWhat)
        {
            IOperand op = this.MyCheckPop(false, stWhat);
            if (!op.OpReported)
            {
                // A user-defined type is accepted as a value only when it comes from an operator.
                // A variable reference of such a type raises an implicit-address encoding
                // exception. Any other operand of that type is an internal error.
                if (op.PTypeclass == TypeClass.UserdefType)
                {
                    if (op is OperatorOperand)
                    {
                        // fine
                    }
                    else
                    if (!op.IsReferenceToVar)
                    {
                        throw new InternalLogicErrorException();
                    }
                    else
                    {
                        throw new ObjectEncodingException(op, Encode.ImplicitAdrUsedAsValue, stWhat);
                    }
                }
                
            }
            return op;
        }

        protected IOperand PopTypeX(TypeClass tcIn, string stOpname)
        {
            IOperand op = this.MyCheckPop(false, stOpname);
            if (!op.OpReported)
            {
                // Type acceptance follows IsValueAssignableTo, so a safe INT operand passes a DINT
                // operation through the widening rule.
                if (!FlowRules.IsValueAssignableTo(op.PTypeclass, tcIn))
                {
                    OperandError(op, "I43a_LMMOperationXNotPossibleOnTypeY", stOpname, op.PTypename);
                }
                else
                {
                    // fine
                }
            }
            return op;
        }
        
        protected IOperand PopMuxOutput(string stWhat)
        {
            // Only this helper accepts an unterminated partial multiplexer, because it pops the
            // multiplexer's pending output.
            IOperand op = this.MyCheckPop(true, stWhat);

            return op;
        }

        protected VarOperand PopFbinstRef(Encode encNotVar, string errkeyXIsElementary, string errkeyXIsAggElem)
        {
            IOperand op = this.MyCheckPop(false, null);

            VarOperand vop = op as VarOperand;
            if (vop == null)
            {
                // Anything other than a variable operand aborts, using the encoding value the
                // caller supplied.
                throw new ObjectEncodingException(op, encNotVar, op.Display);
            }
            else
            {
                // An undeclared identifier gets no message here, and the operand is still
                // returned.
                if (vop.DeclarationIfFound == null)
                {
                    // identifier undeclared
                }
                else
                {
                    AbstractDeclarationProvider dpro = vop.DeclarationIfFound;

                    // Elementary variables and component accesses both get the caller's error key,
                    // but the operand is still returned so the walk can continue.
                    if (dpro.PIsElementary)
                    {
                        this.OperandError(op, errkeyXIsElementary, dpro.PVarname);
                    }
                    else if (dpro.PIsCompoAccess)
                    {
                        this.OperandError(op, errkeyXIsAggElem, dpro.PVarname);
                    }
                    else { /* fine */ }
                }
            }

            return vop;
        }

        protected AbstractOpstackChecker()
        {
        }
    }
}
