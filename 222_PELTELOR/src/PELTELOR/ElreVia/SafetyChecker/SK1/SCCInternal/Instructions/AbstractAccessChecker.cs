using System.Linq;
using System.Text;

using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions;
using PELTELOR.ElreVia.DeclarationEditor;


namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Instructions
{
    /// <summary>Stackmachine checker instruction with rules for fb instance access</summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal abstract class AbstractAccessChecker : AbstractOpstackChecker
    {
        /// <summary>Based on local declaration cursor find a matching declaration object in VAR or VAR_CONFIG block</summary>
        /// <param name="nVarRef">Variable reference to find</param>
        /// <param name="strtab">Stringtab for error display</param>
        /// <param name="rep">Reporter for error display</param>
        /// <param name="dcurLocal">Declaration cursor matching the editor content of editor instance of this containing instruction instance</param>
        /// <returns>Null if not found or empty. A matching declaration provider in the other cases.</returns>
        protected AbstractDeclarationProvider GetDeclarationInObject(int nVarRef, IStringTable strtab,
            Reporter rep, DeclarationCursor dcurLocal)
        {
            // The copy is what gets moved and returned, so the caller's cursor stays where it was.
            DeclarationCursor dcur = dcurLocal.GetNew();
            // 65535 marks an absent identifier; it is reported with an empty name since there is
            // nothing to look up in the string table.
            if (nVarRef == 65535)
            {
                string va = "";
                InstructionError("L01aef_I35_I41_LMMIdentifierExpectedX", new object[] { va });
                return null;
            }
            else if (!dcur.MoveToVarnameID(nVarRef, false))
            {
                // The name is only resolved for the message on this path, after the lookup by ID
                // has failed.
                string va = strtab.GetString(nVarRef);
                XIdentifier id = new XIdentifier(va, dcurLocal.ContextObjectMetaInfo.ObjectName, dcurLocal.SignificantCharacters);
                Helper.ErrorInstructionOnUnknownNonblankVar(dcurLocal, this, nVarRef, id, rep,
                    new PositionProvider(this.InstructionPosition));
                return null;
            }
            // Returns the moved copy, now positioned on the matching declaration.
            return dcur;
        }
        /// <summary>
        /// This method is invoked as callback from common scanner "NewOp" method of the stackmachine checker. In this case a variable access is
        /// simulated, more exactly an address taking of this variable. Any restriction to this address taking is implemented
        /// here.
        /// </summary>
        /// <param name="level">Source codelevel for scanning</param>
        /// <param name="varop">Address taken operand. Always belongs to this instruction, encoded as a reference to connection sink or pou
        /// side (which can be an input, an inout, an agenda an assignment); may be proxy or declaration provider. 
        /// Parameter short circuit normalizes the access.</param>
        protected override void OnAddressing(SafetyCodeLevel level, VarOperand varop)
        {
            // Base processing runs first so its checks precede the scope rules applied here.
            base.OnAddressing(level, varop);
            string errkeyElemXOfYRestricted;
            // An unresolved operand is only acceptable if it was already reported; otherwise an
            // earlier stage broke the rule that every unresolved operand carries a diagnostic.
            if (varop.DeclarationIfFound == null)
            {
                if (!varop.OpReported)
                {
                    throw new InternalLogicErrorException();
                }
            }
            else
            {
                if (Access.EForbidden == RestrictAccess.NormalAssignableByScope(level, varop.DeclarationIfFound,
                    out errkeyElemXOfYRestricted))
                {
                    // Implicit code has no user source to point at, so the forbidden address
                    // taking becomes an encoding exception instead of an operand error.
                    if (SafetyCodeLevel.Implicit == level)
                    {
                        throw new ObjectEncodingException(varop, Encode.ImplicitCodeLMMLValueForVarinout, varop.DeclarationIfFound.PVarname);
                    }
                    OperandError(varop, errkeyElemXOfYRestricted, varop.DeclarationIfFound.PCompoElementRef, varop.DeclarationIfFound.PDisplayElementOf);
                }
            }
        }
        /// <summary>
        /// Checks a read of a variable: scope permission first, then that the value is elementary,
        /// then that the predefined type allows the use.
        /// </summary>
        protected override void OnReading(SafetyCodeLevel level, VarOperand opSrc)
        {
            base.OnReading(level, opSrc);
            if (opSrc.DeclarationIfFound == null)
            {
                if (!opSrc.OpReported)
                {
                    throw new InternalLogicErrorException();
                }
            }
            else if (opSrc.DeclarationIfFound.PDefn.BaseScope != ScopeBase.VAR_SUB)
            {
                AbstractDeclarationProvider dpro = opSrc.DeclarationIfFound;
                string errkeyElemXOfYRestricted;


                if (Access.EForbidden == RestrictAccess.ReadableByScope(opSrc.Readtype, dpro, out errkeyElemXOfYRestricted))
                {
                    MyAccessError(opSrc, errkeyElemXOfYRestricted, dpro);
                }
                else if (!dpro.PIsElementary)
                {
                    OperandError(opSrc, "I40_FbInstanceXofYUsedAsValue", dpro.PVarname, dpro.PTypename);
                }
                else
                {
                    string errkeyPredefUnallowed;


                    if (!Plcopen.PredeftypeAllowsVarUse(level, VarUse.OtherReadWrite, dpro, dpro.PTypeclass, out errkeyPredefUnallowed))
                    {
                        OperandError(opSrc, errkeyPredefUnallowed, dpro.PVarname, dpro.PTypename);
                    }
                }
            }
        }
        /// <summary>
        /// Checks an assignment to dproTgt; opSrc may be null, in which case only the target checks
        /// run.
        /// </summary>
        protected override void OnAssigning(SafetyCodeLevel level, AssignType assigntype, AbstractDeclarationProvider dproTgt,
            IOperand opSrc)
        {
            base.OnAssigning(level, assigntype, dproTgt, opSrc);
            // If dproTgt is null, something was not resolved. We've got reported something early.
            if (null != dproTgt)
            {
                string errkeyElemXOfYRestricted;
                IPositionProvider pp = this.InstructionPosition;
                // Without a source operand, source-related errors fall back to the instruction
                // position.
                IPositionProvider ppOpSrc = ((null == opSrc) ? pp : new PositionProvider(opSrc.PPosition));
                if (Access.EForbidden == RestrictAccess.AssignableByScope(assigntype, level, dproTgt, out errkeyElemXOfYRestricted))
                {
                    MyAccessError(pp, errkeyElemXOfYRestricted, dproTgt);
                }
                else if (!dproTgt.PIsElementary && ScopeBase.VAR_IN_OUT != dproTgt.PDefn.BaseScope)
                {
                    UserError(pp, "I71_I72_I73b_LMMXIsNoLValue", dproTgt.PVarname);
                }
                else if (null != opSrc && !opSrc.OpReported)
                {
                    // A constant is only treated as such when it is passed to a call input pin;
                    // every other source counts as an ordinary read or write.
                    VarUse varuse = ((assigntype == AssignType.CallInPin && opSrc.IsConstantValue)
                        ? VarUse.ConstInputAssign : VarUse.OtherReadWrite);
                    string errkeyPredefUnallowed;


                    if (!Plcopen.PredeftypeAllowsVarUse(level, varuse, dproTgt, dproTgt.PTypeclass, out errkeyPredefUnallowed))
                    {
                        UserError(pp, errkeyPredefUnallowed, dproTgt.PVarname, dproTgt.PTypename);
                    }
                    // An in-out pin needs a reference to a variable of matching type that may
                    // itself be written; the last three checks should already hold by this point
                    // and so count as internal errors.
                    if (ScopeBase.VAR_IN_OUT == dproTgt.PDefn.BaseScope)
                    {
                        if (!opSrc.IsReferenceToVar)
                        {
                            throw new ObjectEncodingException(ppOpSrc, Encode.ImplicitCodeLMMLValueForVarinout, dproTgt.PVarname);
                        }
                        if (!FlowRules.IsReferenceTypeMatch(opSrc, dproTgt))
                        {
                            throw new ObjectEncodingException(ppOpSrc, Encode.ImplicitCodeLMMInOutParamNotEqual, dproTgt.PVarname);
                        }
                        if (!(opSrc is VarOperand))
                        {
                            throw new InternalLogicErrorException();
                        }
                        if (null == (opSrc as VarOperand).DeclarationIfFound)
                        {
                            throw new InternalLogicErrorException();
                        }
                        if (Access.EForbidden == RestrictAccess.NormalAssignableByScope(level, (opSrc as VarOperand).DeclarationIfFound, out errkeyElemXOfYRestricted))
                        {
                            throw new InternalLogicErrorException();
                        }
                    }
                    else if (opSrc.IsReferenceToVar)
                    {
                        throw new ObjectEncodingException(ppOpSrc, Encode.ImplicitAdrUsedAsValue, dproTgt.PVarname);
                    }
                    else if (!FlowRules.IsValueAssignableTo(opSrc.PTypeclass, dproTgt.PTypeclass))
                    {
                        UserError(ppOpSrc, "I80a_LMMTypeMismatchXtoY", opSrc.PTypename, dproTgt.PTypename);
                    }
                }
            }
        }
        /// <summary>Normalize possible variable access error</summary>
        /// <param name="pp">Position reference</param>
        /// <param name="errkeyElemXOfY">normalized error message</param>
        /// <param name="dpro">accessed declaration provider</param>
        private void MyAccessError(IPositionProvider pp, string errkeyElemXOfY, AbstractDeclarationProvider dpro)
        {
            UserError(pp, errkeyElemXOfY,
                dpro.PCompoElementRef, dpro.PDisplayElementOf);
            // When the element lies inside an aggregate type, its declaration position is shown as
            // well.
            if (null != dpro.PAttribs.VarSubPositionInAggregateType)
            {
                this.ReportRelatedPos(dpro.PAttribs.VarSubPositionInAggregateType, "_seeReferredFbtype");
            }
        }
    }
}
