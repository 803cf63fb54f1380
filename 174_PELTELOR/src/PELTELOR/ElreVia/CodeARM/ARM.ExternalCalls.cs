/*
 * Generates ARM code for a call to an external routine, and holds the back end's shared settings
 * and encoding constants. GenerateExternalFunctionCall saves the used registers and opens a fresh
 * register level. It reserves stack for the arguments that GetParameterStackSize finds will not
 * fit wholly in registers, then evaluates each argument into its parameter register or stack slot.
 * After the call it frees that stack and restores the register level. It hands back the result
 * either in the return registers or, when those are busy or the result is real, in a newly
 * allocated register. CPPCompatible supplies the flag SortInputAssigns uses when ordering the
 * inputs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeARM
{
    public partial class ARM : IRiscBackEnd9
	{
	    #region Generate

	    /// <summary>
	    /// Returns the register holding the call's result, already marked used, so the caller owns
	    /// it. The push at entry is matched by a pop on both return paths, and each path pops only
	    /// after the result has been placed.
	    /// </summary>
	    public IRegister GenerateExternalFunctionCall(ICallExpression call, ISignature signToCall, IExpression expCallTarget)
        {
            SortedList<int, IAssignmentExpression> inputs = this.SortInputAssigns(signToCall, call.InputAssigns, CPPCompatible(signToCall));
            List<TypeClass> tcInputs = this.GetInputTypes(inputs);
            // Live registers are saved first. A new register level is then opened so argument
            // registers can be claimed without disturbing the caller's allocations;
            // RestoreRegisterLevel below closes it.
            this.CodePushAllUsedRegisters();
            this.SetupNewRegisterLevel();
            // The temporary manager is reset so that GetParameterStackSize can repeat the
            // parameter register assignment on it without touching RegMan, which the argument loop
            // uses.
            this.m_regManTemp.Reset();
            int iParamSize = this.GetParameterStackSize(tcInputs, this.m_regManTemp);
            // Every slot counted is 4 or 8 bytes, so the size is already a multiple of 4 and only
            // needs aligning when the stack alignment is larger.
            if (iParamSize > 0)
            {
                if (m_nStackAlignment > 4)
                    iParamSize = this.Align(iParamSize, this.m_nStackAlignment);
                this.CodeAllocateStack(iParamSize);
            }
            // stackOffset walks the reserved area in the same argument order GetParameterStackSize
            // counted it.
            int stackOffset = 0;
            for (int i = 0; i < inputs.Count; ++i)
            {
                IAssignmentExpression exprAssign = inputs.Values[i];
                bool bMemCopy = false;
                TypeClass tcParam = (TypeClass)tcInputs[i];
                // A c_struct argument is accepted only for an interface union, and its value is
                // fetched as one dword through the address the expression yields.
                if (tcParam == TypeClass.c_struct)
                {
                    Assert(this.IsInterfaceUnion(exprAssign.Type as IUserdefType), "Structured value types not allowed in external function calls");
                    bMemCopy = true;
                }
                bool bTransferControll = false;
                IRegister regParam = GetParameterRegister(i, tcInputs, this.RegMan);
                // The parameter is real and the FPU handles its type, so the value arrives in an
                // FPU register and has to be moved into the integer parameter register.
                bool bFPU = Adapter.IsReal(tcParam) && this.bFPU(tcParam);
                // There are three cases. A long whose register has no partner is split between
                // that register and the stack. A register pair takes both halves. Otherwise
                // regParam, possibly null, is offered as NextRegister so the front end can build
                // the value there directly. FPU values get no such hint.
                if (regParam != null && Adapter.IsLType(tcParam) && regParam.PartnerReg == null)
                {
                    bTransferControll = true;
                    regParam.Use();
                    this.NextRegister = null;
                }
                else if (regParam != null && regParam.PartnerReg != null)
                {
                    this.NextRegister = null;
                    regParam.Use();
                    regParam.PartnerReg.Use();
                }
                else if (!bFPU)
                {
                    this.NextRegister = regParam;
                }
                // When the hint was taken, regExpr is regParam itself and the "else" branch below
                // only checks usage counts.
                IRegister regExpr = this.FrontEnd.Generate(exprAssign.RValue);
                if (bMemCopy)
                {
                    this.CodeLoad(TypeClass.c_dword, regExpr, null, 0, regExpr, AccessMode.Undefined);
                }
                if (regParam != null)
                {
                    if (regParam != regExpr)
                    {
                        if (!bTransferControll && regExpr.PartnerReg != null)
                        {
                            this.Assert(regParam.PartnerReg != null && !(regExpr.PartnerReg == regParam.PartnerReg), "Invalid register usage");
                        }
                        if (bTransferControll)
                        {
                            Assert(regParam.Usage == 1, "Invalid register usage");
                            // The partner (high word) is kept in regDest and stored to the stack;
                            // regExpr is freed only after the move and the store.
                            IRegister regDest = regExpr.PartnerReg;
                            if (bFPU)
                            {
                                this.CodeMoveFPUToGPR(regExpr, regParam);
                                this.CodeStore(TypeClass.c_real, R_SP, null, stackOffset, regDest, AccessMode.Undefined);
                            }
                            else
                            {
                                this.CodeMove(regExpr, regParam);
                                this.CodeStore(TypeClass.c_dword, R_SP, null, stackOffset, regDest, AccessMode.Undefined);
                            }
                            this.FreeRegister(regExpr);
                            stackOffset += 4;
                        }
                        else
                        {
                            // A pair must be held once per half by the Use calls above, while a
                            // single register was never claimed in this loop, so its usage must
                            // still be 0.
                            if (regExpr.PartnerReg != null)
                                this.Assert(regParam.Usage == 1 && regParam.PartnerReg.Usage == 1, "Invalid register usage");
                            else
                                this.Assert(regParam.Usage == 0, "Invalid register usage");
                            if (bFPU)
                            {
                                this.CodeMoveFPR_to_GPR(regExpr, regParam);
                            }
                            else
                            {
                                this.CodeMove(regExpr, regParam);
                            }
                            this.FreeRegister(regExpr);
                        }
                    }
                    else
                    {
                        Assert(regParam.Usage == 1, "Invalid register usage");
                        if (regExpr.PartnerReg != null)
                        {
                            this.Assert(regParam.PartnerReg == regExpr.PartnerReg && regParam.PartnerReg.Usage == 1, "Invalid register usage");
                        }
                    }
                }
                else
                {
                    // No parameter register is left, so the value goes to the next stack slot, and
                    // a long type takes two words. For example, a dword followed by a long long
                    // fills offsets 0 and 4 to 11, leaving stackOffset at 12.
                    this.CodeStore(tcParam, this.R_SP, null, stackOffset, regExpr, AccessMode.Undefined);
                    stackOffset += 4;
                    if (this.Adapter.IsLType(tcParam))
                        stackOffset += 4;
                    this.FreeRegister(regExpr);
                }
                // The hint is cleared after every argument so it cannot carry over into the next
                // evaluation.
                this.NextRegister = null;
            }
            this.CodeCall(expCallTarget);
            this.DefineBreakpoint(call);
            // The stack is freed with the same aligned size that was allocated.
            if (iParamSize > 0)
                this.CodeFreeStack(iParamSize);
            // With no output, the result defaults to dword. More than one output is asserted, and
            // a non-scalar output reports an error and falls back to dword.
            TypeClass tcResult = TypeClass.c_dword;
            Assert(signToCall.Outputs.Length <= 1, "Invalid signature for external call");
            if (signToCall.Outputs.Length >= 1)
            {
                IVariable varOut = signToCall.Outputs[0];
                tcResult = ((IType)varOut.CompiledType.DeRefType).Class;
                if (!this.Adapter.IsScalar(tcResult))
                {
                    this.AppendError("Structured return value not allowed in external function calls");
                    tcResult = TypeClass.c_dword;
                }
            }
            this.RestoreRegisterLevel();
            bool bReal = this.Adapter.IsReal(tcResult) && this.bFPU(tcResult);
            bool bLong = this.Adapter.IsLType(tcResult);
            // Registers 0 and 1 of the GPR set receive the result; register 1 is taken only as the
            // high word of a long.
            IRegister rResult = this.RegMan.GetRegister(0, RegisterType.GPR);
            IRegister rResult2 = this.RegMan.GetRegister(1, RegisterType.GPR);
            bool bRResultBusy = rResult.Usage > 0;
            bool bRResult2Busy = rResult2.Usage > 0;
            // The result is copied out before the saved registers are popped when it is real,
            // because it must reach an FPU register, or when a return register it uses already
            // held a caller value, because the pop would put that value back over it.
            if (bReal || bRResultBusy || (bLong && bRResult2Busy))
            {
                IRegister rResultNew = this.AllocateRegister(tcResult);
                if (bReal)
                {
                    if (bLong)
                        this.CodeMoveGPR_to_FPR(this.m_regReturnL, rResultNew);
                    else
                        this.CodeMoveGPR_to_FPR(this.m_regReturn, rResultNew);
                }
                else
                {
                    if (bLong)
                        this.CodeMove(this.m_regReturnL, rResultNew);
                    else
                        this.CodeMove(this.m_regReturn, rResultNew);
                }
                this.CodePopAllUsedRegisters();
                return rResultNew;
            }
            // Otherwise the return registers are free, so after the pop they are claimed in place:
            // a pair for a long, else the single register.
            this.CodePopAllUsedRegisters();
            IRegister retRegister = null;
            if (bLong)
                retRegister = this.MakeRegisterPair(rResult, rResult2, TypeClass.c_longlong);
            else
                retRegister = rResult;
            retRegister.Use();
            if (retRegister.PartnerReg != null)
                retRegister.PartnerReg.Use();
            return retRegister;
        }

        /// <summary>
        /// Counts the stack bytes the arguments need, using the same register assignment as the
        /// argument loop but on a separate manager. A long that got a register without a partner
        /// adds 4 bytes for its high word. An argument with no register adds its size rounded up to
        /// 4 or 8, so a 2-byte value adds 4 and a 6-byte value adds 8; anything over 8 is asserted
        /// and counted as 4.
        /// </summary>
        private int GetParameterStackSize(List<TypeClass> tcInputs, IRegisterManager2 localRegMan)
        {
            int iParamSize = 0;
            for (int i = 0; i < tcInputs.Count; ++i)
            {
                IRegister regParam = GetParameterRegister(i, tcInputs, localRegMan);
                TypeClass tcParam = tcInputs[i];
                if (regParam != null)
                {
                    if (this.Adapter.IsLType(tcParam) && regParam.PartnerReg == null)
                        iParamSize += 4;
                }
                else
                {
                    int m = this.Adapter.GetTypeSize(tcParam);
                    if (m <= 4)
                        m = 4;
                    else if (m <= 8)
                        m = 8;
                    else
                    {
                        m = 4;
                        this.Assert(false, "Invalid parameter size in external function call");
                    }

                    iParamSize += m;
                }
            }

            return iParamSize;
        }

        /// <summary>
        /// True only for program or function POUs carrying either of the two attributes. The result
        /// is passed to SortInputAssigns to choose the ordering of the inputs.
        /// </summary>
        bool CPPCompatible(ISignature sign)
        {
            if (sign.POUType == Operator.program || sign.POUType == Operator.function)
                if (sign.HasAttribute(CompileAttributes.ATTRIBUTE_CPPCOMPATIBLE) || sign.HasAttribute(CompileAttributes.ATTRIBUTE_CPPEXTERNAL))
                    return true;

            return false;
        }
        #endregion

        private List<IRegisterManager2> m_regmanList = new List<IRegisterManager2>();
        private Options m_Options = new Options();
        private GlobalDataInfo m_globaldatainfo = new GlobalDataInfo();
        /// <summary>
        /// Stack alignment in bytes; values up to 4 add no padding to the parameter area.
        /// </summary>
        private int m_nStackAlignment = 4;
        private SortedList<int, IVariable> m_alSortedVariables = new SortedList<int, IVariable>();

        public ARM()
        {
        }

        /// <summary>
        /// These values are the ARM 4-bit condition field codes: HS, LO, HI and LS for unsigned
        /// comparisons, GE, LT, GT and LE for signed ones, and AL for unconditional execution.
        /// </summary>
        private static readonly byte SA_COP_EQ = 0;
        private static readonly byte SA_COP_NE = 1;
        private static readonly byte SA_COP_HS = 2;
        private static readonly byte SA_COP_LO = 3;
        private static readonly byte SA_COP_HI = 8;
        private static readonly byte SA_COP_LS = 9;
        private static readonly byte SA_COP_GE = 10;
        private static readonly byte SA_COP_LT = 11;
        private static readonly byte SA_COP_GT = 12;
        private static readonly byte SA_COP_LE = 13;
        private static readonly byte SA_COP_AL = 14;
        private static readonly ushort SA_MAXOFF = 0x3ff;
        private static readonly uint SA_MAXBRAPOS = 0x1fffff;
        private static readonly uint SA_MAXBRA = 0xffffff;
        private static readonly ushort SA_MAXFPUOFF = 0xff;
        private static readonly uint OC_SA_NOP = 0x60000000;

        /// <summary>
        /// Software is an alias of None, as both are 0.
        /// </summary>
        public enum FPUType
        {
            None = 0,
            Software = None,
            Single = 1,
            Double = 2,
        }
	}
}
