/*
 * Type-checks the instructions of one safety code object against an operand stack. Each opcode
 * case pops the operands it consumes, checks their type classes and the limits of the object's
 * code level, reports diagnoses, and pushes a result operand (OperatorOperand, ValOperand,
 * VarOperand or PartialMux) for the instructions that follow. The inherited base members handle
 * stack, label, jump, call and reference bookkeeping. The constructor caches the object's type,
 * level, string table and value table, so each case reads them without going back to the provider.
 * The MUX and call cases depend on operands and call state left by earlier instructions, so
 * instructions must arrive in code order.
 */
using System;

using PELTELOR.ElreVia.ElreviaAPI;
using PELTELOR.ElreVia.ElreviaDataModel;

using PELTELOR.ElreVia.SafetyChecker.CodeChecker;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;


namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Instructions
{
    [ConditionalActivateMessages ("AP.Safety")]
    internal
    abstract class AbstractInstructionChecker : AbstractOpsLabelsCheckerAndOpstackVarFbcallComplexity
    {
        /// <summary>
        /// _otype and _olevel are the object's meta type and code level. The level is passed to
        /// every CheckNotInBasic call and drives the OR rule that is specific to the basic level.
        /// </summary>
        private SafetyObjectType            _otype;
        private SafetyCodeLevel             _olevel;
        /// <summary>
        /// Opcode arguments index these tables: _stringtab holds names (variables, labels, POUs,
        /// refused operators) and _valtab holds literals.
        /// </summary>
        private IStringTable                _stringtab;
        private IValueTable                 _valtab;


        /// <summary>
        /// Reads everything from oproContext.PObject here, so the provider's object and its meta
        /// info must already be set. conf goes unchanged to the base checker.
        /// </summary>
        internal
        AbstractInstructionChecker (CheckerParams conf
            , AbstractObjectProvider oproContext)
            : base (conf)
        {
            ICodeObject codeobj

                    = oproContext.PObject;

            this._otype         = codeobj.ObjectMetaInfo.Type;
            this._olevel        = codeobj.ObjectMetaInfo.Level;
            this._stringtab     = codeobj.StringTable;
            this._valtab        = codeobj.ValueTable;
        }

        /// <summary>
        /// Checks one instruction, chosen by opcode. rep receives the diagnoses raised by name
        /// lookups, and dcurAttributed is the declaration scope used to resolve names. View-only
        /// and commented-out instructions return before the switch, so they neither pop nor push.
        /// </summary>
        protected
        void
        InternalCheckInstruction (InstructionCursor icur
                                , DeclarationCursor dcurAttributed
                                , Reporter rep)
        {
            Instruction     instr           = icur.PInstruction;
            IPositionProvider ppInstr       = icur;

            AbstractDeclarationProvider dproFound;

            IOperand opSel;

            IOperand opLeft, opRight;

            IOperand opMux, opInp, opInpX;

            VarOperand opVar;

            TypeClass tc;

            string stOp, stPhrase;

            int nArity;
            bool b;


            if (instr.ViewOnlySpecial)
            {
                OnNop ();
                return;
            }

            // A commented-out network head still closes the previous network, so network-level
            // checks keep their boundaries even when the header is disabled. Any other commented
            // instruction is a no-op.
            if (instr.OutCommented)
            {
                if (instr.UncommentedOpcode == SafetyOpCodes.NetworkHead)
                {
                    OnNetworkBoundary (icur);
                    return;
                }

                OnNop ();
                return;
            }


            switch (instr.Opcode)
            {
            // An operator that is not permitted. Its name comes from the string table and is
            // reported, then ErrOpArity operands are popped and one UnresolvedVarRef placeholder
            // is pushed. This keeps the stack depth consistent for the instructions that follow.
            // Example: arity 2 pops two and pushes one, a net change of minus one, like a real
            // binary operator.
            case SafetyOpCodes.ErrOp:
                stOp        = this._stringtab.GetString (instr.OpArg);

                InstructionError ("L40_OpXNotAllowed", stOp);

                for (nArity = instr.ErrOpArity; nArity > 0; nArity--)
                {
                    opInp = PopAnyValue (stOp);
                }

                OnPush (new OperatorOperand (ppInstr, instr.Opcode, stOp, TypeClass.UnresolvedVarRef));
                break;


            // A pin without an expression inside a function block call. CheckInsideFbcall checks
            // that a call is open before anything else.
            case SafetyOpCodes.EmptyPin:
                CheckInsideFbcall ();

                // In the output-access phase the pin names an output being read, so only whether
                // it may be read is checked. Otherwise the named input is registered with a null
                // operand, that is, with no value passed.
                if (FbcallIsOutputAccessPhase ())
                {
                    // dproIfFound may be null, we do not want to report an error here
                    // because the PUSHVAR instruction should have reported already.
                    dproFound   = GetDeclarationInObject (instr.OpArg, this._stringtab
                                                        , rep, dcurAttributed);

                    // lexcially let's allow user to write TON.W:=;
                    // output read enabling triggers the error usererror_setreaduse_3
                    //
                    // it's just too complicated to determine the order pushvar, emptypin, copyval
                    // ... hence we check lexically not at all
                    dproFound   = OnReferencing (dproFound, true);
                    #pragma warning disable 162
                    #pragma warning disable 429
                    // A null declaration means the lookup failed, so an error must already be in
                    // the reporter. AssertAlreadyNotOk throws an internal error if none is.
                    if (dproFound == null)
                    {
                        AssertAlreadyNotOk ();
                    }
                    else if (PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions.RestrictAccess
                          .ReadableByScope (PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions.ReadType.CallOutPin
                                        , dproFound, out stPhrase) == PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions.Access.EForbidden)
                    {
                        // The read is forbidden for this scope: the stPhrase filled in by
                        // ReadableByScope becomes the message, placed at this instruction, with
                        // the declaration's element references as arguments.
                        UserError ( ppInstr, stPhrase
                                , dproFound.PCompoElementRef, dproFound.PDisplayElementOf);
                    }
                    #pragma warning restore 429
                    #pragma warning restore 162
                } // emptypin as step-1-token for copying/jumping an acces expression
                else
                {
                    dproFound   = GetDeclarationInObject (instr.OpArg, this._stringtab
                                                        , rep, dcurAttributed);

                    // dproFound may be null here, and it is handed to FbcallAddInput as it is.
                    FbcallAddInput (dproFound, null);
                }
                break;


            // CallBegin and CallEnd are handled entirely by the base class. EmptyPin, PushVar and
            // PopVar depend on the call state it keeps.
            case SafetyOpCodes.CallBegin:
                OnFbcallBegin ();
                break;


            case SafetyOpCodes.CallEnd:
                OnFbcallEnd ();
                break;


            // End of code closes the last network before closing the section, so the final network
            // gets the same boundary handling as the others.
            case SafetyOpCodes.EndOfCode:
                OnNetworkBoundary (icur);
                OnEndSection ();
                break;


            case SafetyOpCodes.NetworkHead:
                OnNetworkBoundary (icur);
                break;


            // A label is resolved by name, with a fresh declaration cursor and a look-back cursor
            // on the instruction stream.
            case SafetyOpCodes.Label:
                OnLabeling (instr.OpArg, this._stringtab
                        , rep, dcurAttributed.GetNew (), icur.GetLookback ());
                break;


            // Conditional jump and conditional return share their checks: both are refused at the
            // basic level, and the top of the stack must be a boolean condition.
            case SafetyOpCodes.CondReturn :
            case SafetyOpCodes.CondJump :
                CheckNotInBasic (this._olevel
                        , Diagnosis.Phrases._conditional_jumpret_
                        , "I77_bas_CondJumpRetNotAllowed");

                opInp = PopAnyBoolean (Diagnosis.Phrases
                                                ._conditional_jumpret_
                                ,  "I80c_CondJumpRetNotPossibleOnTypeY"
                                );

                // Only a jump resolves a label name from OpArg, so only a jump passes the string
                // table. A return passes null in its place.
                if (instr.Opcode == SafetyOpCodes.CondJump)
                {
                    OnJumping (instr.OpArg, this._stringtab
                            , rep, icur.GetLookahead ());
                }
                else
                {
                    OnJumping (instr.OpArg, null
                            , rep, icur.GetLookahead ());
                }

                // ? Schmackhaft : Repush or consume.
                // Only if addressing a subelement, the descriptor must not disappear.
                // Otherwise it does not matter if jmpret is considered a reading operation.

                RePush (OpUse.UnuseableUsedJumpRet, opInp);
                break;


            // A literal: the value-table entry at OpArg is checked against the level's literal
            // rules, then a ValOperand referring to that entry is pushed.
            case SafetyOpCodes.PushVal :
                PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical.Checker
                        .CheckCodeLitvalLegalAndAllowed (this._olevel, instr.OpArg
                                                , this._valtab, rep, ppInstr);

                OnPush (new ValOperand (ppInstr, this._valtab, instr.OpArg));
                break;


            // PushAdr builds the VarOperand with bRef true, so IsReferenceToVar is true for it.
            // Level rules are applied through OnAddressing instead of OnReading.
            case SafetyOpCodes.PushAdr :
                dproFound   = GetDeclarationInObject (instr.OpArg, this._stringtab
                                                    , rep, dcurAttributed);

                dproFound   = OnReferencing (dproFound, false);

                opVar       = new VarOperand (ppInstr
                                    , PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions.ReadType.OperandTree
                                    , true
                                    , dproFound
                                    , this._stringtab
                                    , instr.OpArg);
                OnAddressing (this._olevel, opVar);

                OnPush (opVar);
                break;


            case SafetyOpCodes.PushVar :
                // b records whether the open call is in its output-access phase. It selects both
                // the referencing mode and the read type (CallOutPin or OperandTree), and the read
                // type in turn sets the new VarOperand's initial usage.
                b           = FbcallIsOutputAccessPhase ();

                dproFound   = GetDeclarationInObject (instr.OpArg, this._stringtab
                                                    , rep, dcurAttributed);

                dproFound   = OnReferencing (dproFound, b);

                opVar       = new VarOperand (ppInstr, b
                                            ? PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions.ReadType.CallOutPin
                                            : PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions.ReadType.OperandTree
                                            , false
                                            , dproFound
                                            , this._stringtab
                                            , instr.OpArg);

                OnReading (this._olevel, opVar);

                OnPush (opVar);
                break;


            // _adr(cr:=1;) -> addr(cr):
            // if the instruction following the copyval has exactly the same nesting level
            // as the copyval instruction instruction itself, then the value must remain
            // allocated but does not have to be in use.
            // Remark: In similar situations (of fbcall statements) we must use an in use value.
            case PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.SafetyOpCodes.CopyVar :
                // CopyVar pops the assigned value before resolving the target. The value is pushed
                // back afterwards as optionally usable, so a surrounding expression may still
                // consume it.
                opInp       = PopAnyValue (Diagnosis.Phrases._variable_assignment_);

                dproFound   = GetDeclarationInObject (instr.OpArg, this._stringtab
                                                    , rep, dcurAttributed);

                dproFound   = OnReferencing (dproFound, false);

                OnAssigning (this._olevel
                        , PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions.AssignType.ToNormalTarget
                        , dproFound
                        , opInp);

                // tiefe Operatoren sind dadurch einfacher... x:=(f(a,b) AND (y>z)) ...
                // ... ist aber ein unbedeutender Nebeneffekt.
                RePush (OpUse.UseableOptUse, opInp);
                break;


            // CALL(p) -> (CR,FO) -> fbcall(...) -> FO,CR -> pop(fbo)
            case SafetyOpCodes.PopVar :
                CheckInsideFbcall ();

                // The phrase used in type diagnoses depends on the call phase, so it is chosen
                // before the value is popped.
                stPhrase    = FbcallIsOutputAccessPhase ()
                                ? Diagnosis.Phrases._output_assignment_
                                : Diagnosis.Phrases._input_assignment_;

                opInp       = PopAnyValue (stPhrase);

                dproFound   = GetDeclarationInObject (instr.OpArg, this._stringtab
                                                    , rep, dcurAttributed);

                // In the output phase the popped value is assigned to the named variable under the
                // normal-target rules. Otherwise FbcallAddInput records it as the value of the
                // named input.
                if (FbcallIsOutputAccessPhase ())
                {
                    dproFound   = OnReferencing (dproFound, false);

                    OnAssigning (this._olevel
                            , PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions.AssignType.ToNormalTarget
                            , dproFound
                            , opInp);
                }
                else
                {
                    FbcallAddInput (dproFound, opInp);
                }
                break;


            // The callee name comes from the string table. PopFbinstRef pops the instance the call
            // is made on and receives the keys it reports when that operand cannot be used as one.
            case SafetyOpCodes.CallPou :
                stOp        = this._stringtab.GetString (instr.OpArg);

                // comparable to GetFbinstrOnStack
                opVar       = PopFbinstRef (Diagnosis.Encode.FbcallCalleeNotVar
                                            , "I61_LMMCalleeXInvalidType"
                                            , "I57_CannotCallNestedInstanceX");

                OnCalling (this._olevel, opVar, stOp, this);
                break;


            // NOT is refused at the basic level. Its result class is derived from the single
            // input's type class by SafetyGenericBool.
            case SafetyOpCodes.IecNot :
                CheckNotInBasic (this._olevel
                                , "NOT", "L41_bas_NoOpX_OnlyAndOr");

                opInp       = PopAnyBoolean ("NOT", "I43a_LMMOperationXNotPossibleOnTypeY");

                tc          = Typeclasses.SafetyGenericBool (opInp.PTypeclass);
                OnPush (new OperatorOperand (ppInstr, instr, tc));
                break;


            case SafetyOpCodes.IecAnd :
                // Operands come off in reverse order of pushing, right first, so opLeft is the
                // earlier one. The same order holds in every binary case below.
                opRight     = PopAnyBoolean ("AND", "I43a_LMMOperationXNotPossibleOnTypeY");
                opLeft      = PopAnyBoolean ("AND", "I43a_LMMOperationXNotPossibleOnTypeY");

                // CheckCommonInputTypes reports mixed inputs, but its result is then replaced. The
                // AND result class comes from FlowRules applied to both input classes, and
                // SafetyGenericBool is applied after that.
                tc          = CheckCommonInputTypes (opLeft, opRight
                                , "I43c_MixingInputTypesXAndYInOperatorZ", "AND");

                tc          = FlowRules.PlcopenConfirmationAnd (opLeft.PTypeclass, opRight.PTypeclass);
                tc          = Typeclasses.SafetyGenericBool (tc);
                OnPush (new OperatorOperand (ppInstr, instr, tc));
                break;


            case SafetyOpCodes.IecOr :
                opRight     = PopAnyBoolean ("OR", "I43a_LMMOperationXNotPossibleOnTypeY");
                opLeft      = PopAnyBoolean ("OR", "I43a_LMMOperationXNotPossibleOnTypeY");

                tc          = CheckCommonInputTypes (opLeft, opRight
                                , "I43c_MixingInputTypesXAndYInOperatorZ", "OR");

                // At the basic level OR is accepted only when the common input type is SAFEBOOL.
                // The error is reported, yet checking goes on and a result is still pushed.
                if (this._olevel == SafetyCodeLevel.Basic
                 && tc != TypeClass.SAFEBOOL)
                {
                    rep.UserError (ppInstr, "I44_bas_OnlyOrOfSafebool");
                }

                tc          = Typeclasses.SafetyGenericBool (tc);
                OnPush (new OperatorOperand (ppInstr, instr, tc));
                break;


            case SafetyOpCodes.IecXor :
                CheckNotInBasic (this._olevel
                                , "XOR", "L41_bas_NoOpX_OnlyAndOr");
                // XOR, like SUB, DIV, SEL and the comparisons, is refused in its extended form by
                // CheckNotOpExtension.
                CheckNotOpExtension (instr.OpIsExtended, "XOR");

                opRight     = PopAnyBoolean ("XOR", "I43a_LMMOperationXNotPossibleOnTypeY");
                opLeft      = PopAnyBoolean ("XOR", "I43a_LMMOperationXNotPossibleOnTypeY");

                tc          = CheckCommonInputTypes (opLeft, opRight
                        , "I43c_MixingInputTypesXAndYInOperatorZ", "XOR");

                tc          = Typeclasses.SafetyGenericBool (tc);
                OnPush (new OperatorOperand (ppInstr, instr, tc));
                break;


            case SafetyOpCodes.IecAdd :
            case SafetyOpCodes.IecSub:
            case SafetyOpCodes.IecMul:
            case SafetyOpCodes.IecDiv:
                // The name comes from the enum member: IecAdd loses its three-character prefix to
                // give Add, then becomes ADD. Renaming these enum members changes the names shown
                // in diagnoses.
                stOp        = instr.Opcode.ToString ().Substring ("Iec".Length).ToUpperInvariant ();

                CheckNotInBasic (this._olevel, stOp, "L41_bas_NoOpX_OnlyAndOr");

                // Only SUB and DIV are refused in extended form; ADD and MUL may be extended.
                if (instr.Opcode == SafetyOpCodes.IecSub || instr.Opcode == SafetyOpCodes.IecDiv)
                {
                    CheckNotOpExtension (instr.OpIsExtended, stOp);
                }

                // Both operands must be magnitudes. ADD and SUB then need a common input type,
                // while MUL and DIV go through CheckCommonTypesOrTimeLHS instead.
                opRight     = PopAnyMagnitude (stOp);
                opLeft      = PopAnyMagnitude (stOp);

                if (instr.Opcode == SafetyOpCodes.IecAdd || instr.Opcode == SafetyOpCodes.IecSub)
                {
                    tc          = CheckCommonInputTypes (opLeft, opRight
                            , "I43c_MixingInputTypesXAndYInOperatorZ", stOp);
                }
                else
                {
                    tc          = CheckCommonTypesOrTimeLHS (opLeft, opRight, stOp);
                }

                OnPush (new OperatorOperand (ppInstr, instr.Opcode, stOp, tc));
                break;


            case SafetyOpCodes.IecSel :
                CheckNotInBasic (this._olevel, "SEL", "L41_bas_NoOpX_OnlyAndOr");
                CheckNotOpExtension (instr.OpIsExtended, "SEL");

                // SEL pops its two values before the selector, so the selector was pushed first.
                // The result class combines the selector's class with the common type of the two
                // values.
                opInp       = PopAnyValue ("SEL");
                opInpX      = PopAnyValue ("SEL");
                opSel       = PopAnyBoolean ("SEL", "I43a_LMMOperationXNotPossibleOnTypeY");

                tc          = CheckCommonInputTypes (opInpX, opInp
                                            , "I43c_MixingInputTypesXAndYInOperatorZ", "SEL");

                tc          = Typeclasses.SafetyGeneric (opSel.PTypeclass, tc);

                OnPush (new OperatorOperand (ppInstr, instr, tc));
                break;


            case PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.SafetyOpCodes.MuxIf :
                // One case of a MUX chain. It pops the case value, the DINT selector beneath it
                // and the MUX built so far. CheckMuxSequence checks case number OpArg and the
                // value against that chain and yields the case type. Stack before: partial,
                // selector, value. After: new PartialMux, then the selector back on top, ready for
                // the next case.
                opInp       = PopAnyValue ("MUX");
                opSel       = PopTypeX (TypeClass.DINT, "MUX");
                opMux       = PopMuxOutput ("MUX");

                tc          = CheckMuxSequence (opMux, instr.OpArg, opInp);

                OnPush (new PartialMux (ppInstr, tc, instr.OpArg));
                RePush (OpUse.UseableOptUse, opSel); // case selector from TOS into selbox "MUX(a)"
                break;


            case SafetyOpCodes.MuxEnd :
                CheckNotInBasic (this._olevel, "MUX", "L41_bas_NoOpX_OnlyAndOr");

                // MuxEnd finds on top the selector left by the last MuxIf, with the partial MUX
                // beneath it. Both are consumed and one MUX result is pushed, typed by
                // CheckMuxEnd.
                opSel       = PopTypeX (TypeClass.DINT, "MUX");
                opMux       = PopMuxOutput ("MUX");

                tc          = CheckMuxEnd (opMux, instr.OpArg);

                OnPush (new OperatorOperand (ppInstr, instr.Opcode, "MUX", tc));
                break;


            case SafetyOpCodes.Eq:
            case SafetyOpCodes.Ne:
            case SafetyOpCodes.Lt:
            case SafetyOpCodes.Le:
            case SafetyOpCodes.Gt:
            case SafetyOpCodes.Ge:
                // Comparison names are the enum names in upper case; for example, Ge gives GE.
                stOp        = instr.Opcode.ToString ().ToUpperInvariant ();

                CheckNotInBasic (this._olevel, stOp, "L41_bas_NoOpX_OnlyAndOr");
                CheckNotOpExtension (instr.OpIsExtended, stOp);

                // EQ and NE accept any values, while ordering comparisons need magnitudes.
                // Whatever the inputs, the result class passes through SafetyGenericBool.
                if (instr.Opcode == SafetyOpCodes.Eq || instr.Opcode == SafetyOpCodes.Ne)
                {
                    opRight     = PopAnyValue (stOp);
                    opLeft      = PopAnyValue (stOp);
                }
                else
                {
                    opRight     = PopAnyMagnitude (stOp);
                    opLeft      = PopAnyMagnitude (stOp);
                }

                tc          = CheckCommonInputTypes (opLeft, opRight
                                , "I43b_LMMTypesXYNotComparable", null);

                tc          = Typeclasses.SafetyGenericBool (tc);
                OnPush (new OperatorOperand (ppInstr, instr, tc));
                break;


            case PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.SafetyOpCodes.ToBool:
            case SafetyOpCodes.NormVal:
            case SafetyOpCodes.ChkVal:
                // Conversion opcodes carry their input type, output type and name on the
                // instruction. The popped operand must have the input type, and the result class
                // merges the operand's class with the output type.
                CheckNotBasicAndTypesOfConversionOp (this._otype, this._olevel, instr);

                opInp       = PopTypeX (instr.ConversionInType, instr.ConversionName);

                tc          = Typeclasses.SafetyGeneric (opInp.PTypeclass, instr.ConversionOutType);
                OnPush (new OperatorOperand (ppInstr, instr.Opcode, instr.ConversionName, tc));
                break;


            default :
                // Any opcode not listed is an internal error, so a new opcode must get a case here
                // before it can be checked.
                throw new InternalLogicErrorException (CodesClass.Opcodes);
            }
        }
    }
}
