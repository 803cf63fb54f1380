/*
 * Generates ARM machine code for one POU at a time: it allocates registers, emits the frame prolog
 * and epilog, conditional and unconditional branches, and calls, and appends each encoded
 * instruction to m_code. A POU is built in a fixed order. GeneratePOUProlog resets state and
 * leaves placeholder push slots, the body is emitted through the jump, label, global-pointer and
 * call methods, GeneratePOUEpilog patches those slots with pushes of the registers the body used
 * and appends the matching pops, and GenerateCode hands over m_code. Try blocks repeat this
 * pattern, with their placeholder entries kept on a stack so they nest. R_GP caches a loaded
 * global data address in m_globaldatainfo, which is invalidated wherever control can merge or
 * leave.
 */
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.Core.CodeGeneration;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Device;


namespace PELTELOR.ElreVia.CodeARM
{
    public partial class ARM : IRiscBackEnd9, IRiscBackEnd8, IRiscBackEnd7, IRiscBackEnd6, IRiscBackEnd5, IRiscBackEnd4, IRiscBackEnd3, IRiscBackEnd2, IRiscBackEnd, IRiscBackEndDirectCall, IRiscBackEndDisassembler, IRiscBackEndExceptionInfo, ICPPCompatibleBackEnd, IRiscBackEndMisalignedAccess, ITryCatchBackEnd, IAtomicLoadStore64BackEnd
    {
        #region Register Management

        /// <summary>
        /// Prefers the preselected NextRegister when it suits the type class and is unused.
        /// Otherwise REAL or LREAL with an FPU get a float register or float pair, L types get an
        /// integer pair, and everything else gets one integer register from RegMan.
        /// </summary>
        public IRegister AllocateRegister(TypeClass tc)
        {
            IRegister reg = NextRegister;
            if (reg != null && IsSuitableRegister(reg, tc) && reg.Usage == 0)
            {
                // A preselected register is only ever handed out for single-register types, so it
                // must not already be part of a pair.
                Assert(!Adapter.IsLType(tc) && reg.PartnerReg == null, "Invalid register usage");
                reg.Use();
                return reg;
            }
            if (tc == TypeClass.REAL && bFPU(tc))
                return RegMan.AllocateRegister(RegisterType.Float);
            if (tc == TypeClass.LREAL && bFPU(tc))
                return RegMan.AllocateRegisterPair(RegisterType.Float, true);
            if (Adapter.IsLType(tc))
            {
                // From V3.5.0 on, the pair is built from two separately allocated integer
                // registers. Older versions ask RegMan for a pair directly.
                if (bVersionGreaterEqualV35000)
                {
                    IRegister reg1 = RegMan.AllocateRegister(RegisterType.Integer);
                    IRegister reg2 = RegMan.AllocateRegister(RegisterType.Integer);
                    return MakeRegisterPair(reg1, reg2, tc); 
                }
                else
                    return RegMan.AllocateRegisterPair(false);
            }
            return RegMan.AllocateRegister(RegisterType.Integer);
        }

        public void FreeRegister(IRegister Reg)
        {
            RegMan.FreeRegister(Reg);
        }

        /// <summary>
        /// Called after code generation to detect registers that were allocated but never freed. It
        /// returns false and raises an assertion when RegMan reports a leftover register.
        /// </summary>
        public bool CheckRegisterManager()
        {
            if (!RegMan.CheckState())
            {
                Assert(false, "Register not freed");
                return false;
            }
            return true;
        }

        #endregion

        #region Register Read Access

        /// <summary>
        /// Reading this property has a side effect: it marks R_IP as used, so GeneratePOUEpilog
        /// adds it to the saved-register mask. Reading it only to inspect the register still costs
        /// a push and a pop.
        /// </summary>
        public IRegister InstancePointer
        {
            get
            {
                m_bInstancePointerUsed = true;
                return R_IP;
            }
        }

        public IRegister StackPointer
        {
            get
            {
                return R_SP;
            }
        }

        public IRegister FramePointer
        {
            get
            {
                return R_FP;
            }
        }
        #endregion

        #region Global Variables

        /// <summary>
        /// Reuses R_GP when it already holds an address in the same area and the requested address
        /// lies within immediate range of it. Otherwise it reloads R_GP with nAddress and returns
        /// offset 0.
        /// </summary>
        public IRegister GetGlobalDataPointer(int nAddress, int iArea, out int nOffset)
        {
            if (m_globaldatainfo.IsAreaValid(iArea))
            {
                // Example: if R_GP holds 4096 and nAddress is 4100, Offset is 4, so the access
                // becomes [R_GP + 4] without a reload, provided 4 fits in an immediate.
                int Offset = nAddress - m_globaldatainfo.CurrentLoadedAddress;
                if (FitsInImmediate(Offset))
                {
                    nOffset = Offset;
                    return R_GP;
                }
            }
            // set global data pointer (set and load Register)
            nOffset = 0;
            CodeLoadConstant((uint)nAddress, R_GP, true, iArea);
            // Records what R_GP now holds so that the next request in this area can reuse it until
            // something invalidates the cache.
            m_globaldatainfo.SetCurrent(nAddress, iArea);
            return R_GP;
        }

        /// <summary>
        /// Same caching as the untyped overload, but FPU loads of reals have a stricter offset
        /// form. The offset must be a multiple of 4 and pass FitsInFPUOffset, otherwise R_GP is
        /// reloaded. Non-FPU types fall through to the untyped overload.
        /// </summary>
        public IRegister GetGlobalDataPointer(TypeClass tc, int nAddress, int iArea, out int nOffset)
        {
            if (Adapter.IsReal(tc) && bFPU(tc))
            {
                if (m_globaldatainfo.IsAreaValid(iArea))
                {
                    int Offset = nAddress - m_globaldatainfo.CurrentLoadedAddress;
                    if (Offset % 4 == 0 && FitsInFPUOffset(Offset))
                    {
                        nOffset = Offset;
                        return R_GP;
                    }
                }
                // set global data pointer (set and load Register)
                nOffset = 0;
                CodeLoadConstant((uint)nAddress, R_GP, true, iArea);
                m_globaldatainfo.SetCurrent(nAddress, iArea);
                return R_GP;
            }
            else
                return ((IRiscBackEnd)this).GetGlobalDataPointer(nAddress, iArea, out nOffset);
        }

        public IRegister GetGlobalDataPointer(TypeClass tc, int nAddress, int iArea, out int nOffset, out bool bMisaligned)
        {

            bMisaligned = false;

            if (bVersionGreaterEqualV35400 || (bVersionGreaterEqualV34570 && !bVersionGreaterEqualV35000))
            {

                //for a 0-Bit (BOOL) an access can never be misaligned

                int nTypeSize = Adapter.GetTypeSize(tc);

                // Example: nAddress 1030 with a 4-byte type gives 1030 % 4 = 2, so the access is
                // misaligned. With a 2-byte type, 1030 % 2 = 0, so it is aligned. Sizes other than
                // 1, 2, 4 and 8 leave the flag false.
                switch (nTypeSize) 
                { 
                  case 1 :
                    bMisaligned = false;
                    break;
                  case 2 :
                    bMisaligned = !(nAddress % 2 == 0);
                    break;
                  case 4 :
                    bMisaligned = !(nAddress % 4 == 0); 
                    break;
                  // 8-byte values need 8-byte alignment only when they are LREALs loaded by the
                  // FPU. Other 8-byte types are accessed as two words, so 4-byte alignment is
                  // enough.
                  case 8 :
                    if (tc == TypeClass.LREAL && bFPU(tc))
                      bMisaligned = !(nAddress % 8 == 0);    // the address for LREAL must always be a multiple of 8!
                    else
                      bMisaligned = !(nAddress % 4 == 0);
                    break;
                  default :
                    break;
                };
            }

            return ((IRiscBackEnd4)this).GetGlobalDataPointer(tc, nAddress, iArea, out nOffset); 
        }
        #endregion

        #region Code Generation

        /// <summary>
        /// Must run before any body code for the POU. It replaces m_code, clears the cached R_GP,
        /// the register manager and every stack counter, pushes the frame, sets FP to SP, and
        /// reserves nStackSize bytes. It ends with placeholder entries that GeneratePOUEpilog later
        /// patches.
        /// </summary>
        public void GeneratePOUProlog(bool bSystemEntry, int nStackSize, int iArea, ICompiledPOU cpou)
        {
            m_code = FrontEnd.CreateDefaultCompiledCode();
            m_globaldatainfo.Invalidate();
            Assert(m_regmanList.Count == 1, "Invalid register manager");
            RegMan.Reset();
            m_bInstancePointerUsed = false;
            m_iePrologCreateStack = null;
            m_nStack = 0;
            m_nCodegenStack = 0;
            m_nMaxCodegenStack = 0;
            m_nCPPCompatibleStack = 0;
            m_bCPPCompatible = false;
            m_Signature = null;
            // The signature decides whether a C++-compatible prolog is emitted. Its stack use is
            // added to m_nStack so the epilog can release it.
            m_Signature = m_scope[cpou.SignatureId];

            if (m_Signature != null && CPPCompatible(m_Signature))
            {
                m_nCPPCompatibleStack = GenerateCPPCompatibleProlog(m_Signature);
                m_nStack += m_nCPPCompatibleStack;
                m_bCPPCompatible = true;
            }

            // Den BasePointer (FP) und das LinkRegister (LR) puschen
            if (_bCEStack && bVersionGreaterEqualV35700)
            {
                // With the CE stack model from V3.5.7 on, LR and R_LRSave are pushed in one
                // instruction and FP separately. The epilog pops them in the reverse grouping.
                PushGPRRegisters(new IRegister[] { R_LR, R_LRSave });
                PushGPRRegisters(new IRegister[] { R_FP });
            }
            else
                PushGPRRegisters(new IRegister[] { R_FP, R_LR });
            if (_bCEStack && !bVersionGreaterEqualV35700)
                CodeMove(R_LRSave, R_LR);

            // Stackpointer nach FP kopieren
            CodeMove(R_SP, R_FP);

            // Platz auf Stack anfordern
            if (nStackSize > 0)
            {
                // The returned instruction is kept so the epilog can adjust it when the FPU save
                // slot is dropped.
                m_iePrologCreateStack = CodeAllocateStack(nStackSize, R_TEMP, false);
            }

            // Slot 0 becomes the push of general-purpose registers and slot 1 the push of FPU
            // registers. Both are NOPs until the epilog knows which registers the body used. Slot
            // 1 exists only when an FPU is configured.
            m_PrologPushInstructions = new MultipleInstructionEntry();
            // Push Non-Scratch Register
            m_PrologPushInstructions.AddInstruction(NopCode);

            // Push Float Registers
            if (_FPUType != FPUType.None)
                m_PrologPushInstructions.AddInstruction(NopCode);

            m_code.AppendEntry(m_PrologPushInstructions);
        }



        /// <summary>
        /// Opens a try region with the same frame push as the POU prolog. Its own placeholder entry
        /// goes on m_mieTryCatchStack, so GenerateTryEpilog must be called once for each prolog, in
        /// reverse order.
        /// </summary>
        public void GenerateTryProlog()
        {
            // Den BasePointer (FP) und das LinkRegister (LR) puschen
            if (_bCEStack && bVersionGreaterEqualV35700)
            {
                PushGPRRegisters(new IRegister[] { R_LR, R_LRSave });
                PushGPRRegisters(new IRegister[] { R_FP });
            }
            else
                PushGPRRegisters(new IRegister[] { R_FP, R_LR });

            CodeLoad(TypeClass.POINTER, StackPointer, null, StackDisplacement, R_FP, -1);

            if (_bCEStack && !bVersionGreaterEqualV35700)
                CodeMove(R_LRSave, R_LR);

            if (m_mieTryCatchStack == null)
                m_mieTryCatchStack = new Stack<MultipleInstructionEntry>();

            MultipleInstructionEntry mie = new MultipleInstructionEntry();
            m_mieTryCatchStack.Push(mie);

            // Push Non-Scratch Register
            mie.AddInstruction(NopCode);

            // Push Float Registers
            if (_FPUType != FPUType.None)
                mie.AddInstruction(NopCode);

            m_code.AppendEntry(mie);

            // Code after this point cannot assume any R_GP value that was set earlier.
            m_globaldatainfo.Invalidate();
        }

        /// <summary>
        /// Must follow the body code. It decides from register usage which registers to save,
        /// patches the prolog placeholders, and appends the matching pops, the frame teardown, the
        /// return and the pending constant table. It then resets per-POU state and stores the peak
        /// code-generator stack size on the current POU.
        /// </summary>
        public void GeneratePOUEpilog(bool bSystemExit, int nStackSize)
        {
            // Anzahl der zu pushenden Register
            uint nNumPushedRegs = 0;

            // special handling of reg PC: if CE-Stack model is used then push link register. Otherwise push R_PC
            if (_bCEStack && bVersionGreaterEqualV35700)
                nNumPushedRegs = 1;

            bool bRemoveCreateStack = false;

            // Float Registers
            if (_FPUType != FPUType.None)
            {
                ArrayList UsedFloatRegisterList = RegMan.GetRegisterList(RegisterType.Float);
                uint nFirst = uint.MaxValue;
                uint nLast = uint.MaxValue;
                // nFirst takes the first used register in list order and nLast the last, so the
                // save covers one contiguous range of FPU registers.
                foreach (IRegister Reg in UsedFloatRegisterList)
                {
                    //Arm-Compiler compiles the Register [f4,f24]  the Register [f4,f5] is wrong 

                    if (bVersionGreaterEqualV34120 || !bSystemExit || IsCalleeSavedRegister(Reg))
                    {
                        if (Reg.EverUsed)
                        {
                            if (nFirst == uint.MaxValue)
                                nFirst = Reg.Num;
                            nLast = Reg.Num;
                        }
                    }
                }
                if (nFirst != uint.MaxValue)
                {
                    uint nNum = nLast - nFirst + 1;
                    // If the list puts a higher number first, e.g. nFirst 24 and nLast 4, the
                    // unsigned nLast - nFirst + 1 wraps. From V3.4.0 on, the range is widened to
                    // all 32 FPU registers.
                    if (bVersionGreaterEqualV34000 && nFirst > nLast)
                    {
                        nFirst = 0;
                        nLast = 31;
                        nNum = 32;
                    }
                    InstructionEntry iePush = m_PrologPushInstructions[1] as InstructionEntry;
                    iePush.Instruction = GetPushPopFPURegs(true, R_SP, nFirst, nNum);
                    AppendInstruction(GetPushPopFPURegs(false, R_SP, nFirst, nNum));
                    nNumPushedRegs += nNum;
                }
                else
                {
                    // No FPU register was used, so the FPU placeholder is removed from the prolog.
                    m_PrologPushInstructions.Remove(1);
                    if (m_iePrologCreateStack != null)
                        bRemoveCreateStack = true;
                }
            }

            //GP-Register
            ArrayList UsedGPRegisterList = RegMan.GetRegisterList(RegisterType.Integer);
            ushort nPushedRegsMask = 0;
            uint nNumPushedGPRegs = 0;
            foreach (IRegister Reg in UsedGPRegisterList)
            {
                //verwendete Scratch-Register

                if (bVersionGreaterEqualV34120 || !bSystemExit || IsCalleeSavedRegister(Reg))
                {
                    if (Reg.EverUsed)
                    {
                        // Each set bit in the mask selects register Reg.Num in the multi-register
                        // push/pop. Example: r4 and r5 used gives mask 0x0030.
                        nPushedRegsMask |= (ushort)(1 << (int)Reg.Num);
                        nNumPushedRegs++;
                        nNumPushedGPRegs++;
                    }
                }
            }


            if (m_bInstancePointerUsed)
            {
                nPushedRegsMask |= (ushort)(1 << (int)R_IP.Num);
                nNumPushedRegs++;
                nNumPushedGPRegs++;
            }

            // System exits also save R_GP, so the caller's global data pointer survives.
            if (bSystemExit)
            {
                nPushedRegsMask |= (ushort)(1 << (int)R_GP.Num);
                nNumPushedRegs++;
                nNumPushedGPRegs++;
            }

            //Check for odd stack size if stack alignment is greater than 4 bytes
            if ((m_nStackAlignment > 4 && (nNumPushedRegs % 2) != 0 ))
            {
                nPushedRegsMask |= (ushort)(1 << (int)R_LR.Num);
                nNumPushedGPRegs++;
            }
            


            if (nPushedRegsMask != 0)
            {
                // push scratch registers (r0 .. r12)
                InstructionEntry iePush = m_PrologPushInstructions[0] as InstructionEntry;
                // Turns the NOP in prolog slot 0 into a push of the mask. The pop is appended here
                // at the end of the body.
                iePush.Instruction = BitHelper.MakeLong(nPushedRegsMask, (ushort)0xe92d);

                // keep track of additional uncompiled pushes to number of max. pushes 
                // this is needed for try & catch handling (catching, opeining new stack for enviroment, return to POU)
                RecordCodegenStack((int)nNumPushedGPRegs * 4);

                uint uPopped = BitHelper.MakeLong(nPushedRegsMask, 0xe8bd);
                AppendInstruction(uPopped);

                // The matching negative record returns the running count to its prior value, which
                // the "Stack not clear" assertion below relies on.
                RecordCodegenStack(-((int)nNumPushedGPRegs * 4));
            }

            if (m_bCPPCompatible)
                GenerateCPPCompatibleEpilog(m_Signature);

            if (nStackSize > 0)
            {
                CodeFreeStack(nStackSize, R_TEMP, false);
            }

            // pop base pointer (r11)
            if (m_bCPPCompatible)
                PopGPRRegisters(new IRegister[] { R_FP, R_LR });
            else if (_bCEStack && bVersionGreaterEqualV35700) // and Link register, copy it first to R_LRSave, because R_LR points to POU-Body
            {
                PopGPRRegisters(new IRegister[] { R_FP });
                PopGPRRegisters(new IRegister[] { R_PC, R_LRSave });
            }
            else
                PopGPRRegisters(new IRegister[] { R_FP, R_PC });

            if (m_nCPPCompatibleStack > 0)
                CodeFreeStack(m_nCPPCompatibleStack);

            if (m_bCPPCompatible)
                CodeMove(R_LR, R_PC);

            // The constant table is placed after the return code. Its references can only be
            // resolved once its final offset, the current end of code, is known.
            if (m_ConstantTable != null)
            {
                Assert(m_ConstantTable.ResolveReferences(m_code.CurrentOffset), "Unable to resolve constant references");
                m_code.AppendEntry(m_ConstantTable);
                m_ConstantTable = null;
            }

            if (bRemoveCreateStack)
            {
                // The prolog's stack allocation instruction was emitted before the epilog knew the
                // FPU save slot would be dropped. Its encoding is reduced by 4 here.
                m_iePrologCreateStack.Instruction -= 4;
            }

            RegMan.Reset();
            m_bInstancePointerUsed = false;
            
            Assert(m_nCodegenStack == 0, "Stack not clear");
            Assert(m_nStack == 0, "Stack not clear");

            //Store CodeGeneratorStackSize
            ICompiledPOU5 cpou = Adapter.CurrentPOU as ICompiledPOU5;
            cpou.CodeGeneratorStackSize = m_nMaxCodegenStack;
        }

        /// <summary>
        /// Closes the innermost try region opened by GenerateTryProlog. It patches that region's
        /// placeholders with pushes of the registers used, appends the matching pops and pops the
        /// frame and return address. The constant table and register manager are left for the POU
        /// epilog.
        /// </summary>
        public void GenerateTryEpilog()
        {
            int nNumPushedRegs = 0;

            // special handling of reg PC: if CE-Stack model is used then push link register. Otherwise push R_PC
            if (_bCEStack && bVersionGreaterEqualV35700)
                nNumPushedRegs = 1;

            MultipleInstructionEntry mie = m_mieTryCatchStack.Pop();

            // Float Registers
            if (_FPUType != FPUType.None)
            {
                uint nFirst;    
                uint nLast;
                int nNum = 0;
                
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
                    nNum = GetEverUsedFPURegister(out nFirst, out nLast);
                else
                    nNum = GetUsedFPURegister(out nFirst, out nLast);

                if (nNum > 0)
                {
                    InstructionEntry iePush = mie[1] as InstructionEntry;
                    iePush.Instruction = GetPushPopFPURegs(true, R_SP, nFirst, (uint)(nNum));                   
                    AppendInstruction(GetPushPopFPURegs(false, R_SP, nFirst, (uint)nNum));

                    nNumPushedRegs += nNum;
                }
            }

            ushort usedRegisterMask = 0;
            // The helper builds the mask of general-purpose registers to save and adds their count
            // to nNumPushedRegs through ref. The returned count sizes the stack bookkeeping.
            int nRegCountForRecordCodegenStack = GetEverUsedGPRegisterMask(out usedRegisterMask, ref nNumPushedRegs);
            if (usedRegisterMask > 0)
            {
                InstructionEntry iePush = mie[0] as InstructionEntry;
                iePush.Instruction = BitHelper.MakeLong(usedRegisterMask, (ushort)0xe92d);

                RecordCodegenStack(nRegCountForRecordCodegenStack * 4);

                uint uPopped = BitHelper.MakeLong(usedRegisterMask, 0xe8bd);
                AppendInstruction(uPopped);

                RecordCodegenStack(-((int)nRegCountForRecordCodegenStack * 4));
            }

            // pop base pointer (r11)
            if (_bCEStack && bVersionGreaterEqualV35700)
            {
                PopGPRRegisters(new IRegister[] { R_FP });
                PopGPRRegisters(new IRegister[] { R_PC, R_LRSave });
            }
            else
                PopGPRRegisters(new IRegister[] { R_FP, R_PC });
        }

        public ICompiledCode GenerateCode(ICompiledPOU cpou)
        {
            m_code.Generate(cpou);
            return m_code;
        }

        /// <summary>
        /// Branches when the Boolean in RegCond matches the requested truth. No immediate bits are
        /// added to the comparison, so RegCond is compared with 0. With bJumpIfFalse the branch
        /// uses EQ (the value is 0), otherwise NE.
        /// </summary>
        public void CodeJump(IRegister RegCond, string stLabel, bool bJumpIfFalse)
        {
            m_globaldatainfo.Invalidate();

            // This is a comparison instruction (register minus immediate) whose flags the
            // conditional branch below reads.
            uint uCode = MakeEmptyInstruction(SA_COP_AL);

            uCode |= ((uint)RegCond.Num << REG1_OFFSET);

            uint uSub = 0x03500000;
            AppendInstruction(uCode | uSub);

            if (bJumpIfFalse)
                uCode = MakeEmptyInstruction(SA_COP_EQ);
            else
                uCode = MakeEmptyInstruction(SA_COP_NE);

            uCode |= 0xA000000;

            AppendBranchInstruction(uCode, true);
            // Records a use of the label so m_code can later fill in the branch target.
            m_code.UseLabel(stLabel);

            // Versions before V3.3.0 expect a NOP after each branch.
            if (!bVersionGreaterEqualV3300)
            {
                AppendInstruction(NopCode);
            }
        }

        public void CodeJump(string stLabel)
        {
            m_globaldatainfo.Invalidate();

            uint uCode = MakeEmptyInstruction(SA_COP_AL);

            // Opcodeextension !
            uCode |= 0xA000000;

            AppendBranchInstruction(uCode, false);
            m_code.UseLabel(stLabel);

            if (!bVersionGreaterEqualV3300)
            {
                AppendInstruction(NopCode);
            }
        }

        /// <summary>
        /// Returns false, emitting nothing, when the comparison can't be coded here: 64-bit
        /// integers, strings, or reals without an FPU. The caller then has to generate the
        /// comparison another way. Otherwise it sets flags from Reg1 - Reg2 and the
        /// operator-specific overload emits the conditional branch.
        /// </summary>
        public bool CodeJump(Operator op, TypeClass tcOperands, IRegister Reg1, IRegister Reg2, string stLabel)
        {
            if (Adapter.IsLType(tcOperands) && !Adapter.IsReal(tcOperands) || Adapter.IsString(tcOperands))
                return false;

            // 01.02.07 Distinguish Real and LReal on Coprocessor (Unit 02+03) 
            if (Adapter.IsReal(tcOperands) && (!bFPU(tcOperands)))
                return false;

            m_globaldatainfo.Invalidate();

            // FPU ?
            if (Adapter.IsReal(tcOperands))
                CodeFPUOperator(Operator.Comp, tcOperands, Reg1, Reg2, null);
            else
            {
                uint Code = MakeEmptyInstruction(SA_COP_AL);
                // Reg1 - Reg2
                Code |= ((uint)Reg1.Num << REG1_OFFSET);

                uint Sub = 0x01500000;
                Code |= Sub;
                Code |= (uint)Reg2.Num;
                AppendInstruction(Code);
            }

            CodeJump(op, tcOperands, stLabel);

            return true;
        }

        /// <summary>
        /// Like the register form, but the second operand is the constant l. Integer constants are
        /// only accepted when they fit the 8-bit immediate used here, 0 to 127. Reals are compared
        /// by the FPU constant helper, which may also refuse.
        /// </summary>
        public bool CodeJump(Operator op, TypeClass tcOperands, IRegister Reg, long l, string stLabel)
        {
            // Reals on FPU are handled
            if (Adapter.IsLType(tcOperands) && !Adapter.IsReal(tcOperands) || Adapter.IsString(tcOperands))
                return false;

            // 01.02.07 Distinguish Real and LReal on Coprocessor (Unit 02+03) 
            if (Adapter.IsReal(tcOperands) && (!bFPU(tcOperands)))
                return false;

            Int64Union l64;
            l64 = new Int64Union();
            // The union reads the same 64 bits as unsigned. A negative l such as -1 becomes 2^64-1
            // and is rejected by the > 127 test, while l = 5 passes and goes into the low byte of
            // the instruction.
            l64.m_long = l; // To avoid problems with sign
            if (Adapter.IsReal(tcOperands))
            {
                if (!CodeFPUOperatorConst(op, tcOperands, Reg, l64, null, false))
                    return false;
            }
            else
            {
                // l > 127 ?
                if (l64.m_ulong > 127)
                    return false;
                uint Code = MakeEmptyInstruction(SA_COP_AL);
                // Reg - l
                Code |= ((uint)Reg.Num << REG1_OFFSET);
                uint Sub = 0x03500000;
                Code |= Sub;
                Code |= l64.m_byte0;
                AppendInstruction(Code);
            }

            m_globaldatainfo.Invalidate();
            CodeJump(op, tcOperands, stLabel);

            return true;
        }

        /// <summary>
        /// A label can be reached from other code paths, so the cached R_GP value is dropped before
        /// the label is defined.
        /// </summary>
        public string DefineLabel(string stLabel)
        {
            m_globaldatainfo.Invalidate();
            return m_code.DefineLabel(stLabel);
        }

        #endregion

        #region POU Calls

        /// <summary>
        /// Evaluates the call target into a register, copies PC into the link register (or into
        /// R_LRSave under the V3.5.7 CE stack model) as the return address, then jumps by moving
        /// the target into PC. The target register is freed afterwards.
        /// </summary>
        void CodeCall(IExpression expCallTarget)
        {
            IRegister RegPouIp = FrontEnd.Generate(expCallTarget);

            uint Code = 0;

            //bl
            if (_bCEStack && bVersionGreaterEqualV35700)
                Code = 0xe1a00000 | ((uint)(R_LRSave.Num << 12)) | ((uint)R_PC.Num);
            else
                Code = 0xe1a00000 | ((uint)(R_LR.Num << 12)) | ((uint)R_PC.Num);

            // r14 <-- Adresse des nach dem Call liegenden Befehls
            AppendInstruction(Code, 8);

            // Adr. des POU's in den PC springen
            CodeMove(RegPouIp, R_PC);
            // Code reached after the call cannot assume R_GP still holds the cached address.
            m_globaldatainfo.Invalidate();
            FreeRegister(RegPouIp);

            // move R_LRSave to R_LR if R-PC is a joker in the instruction set
            if (_bCEStack && !bVersionGreaterEqualV35700)
                CodeMove(R_LRSave, R_LR);
        }

        /// <summary>
        /// Saves caller-saved general-purpose registers still in use before a non-external call and
        /// returns their mask as a boxed ushort, which FinishCall must receive to pop the same
        /// registers. External calls return null and push nothing. If a caller-saved FPU register
        /// is still in use, it asserts and returns null.
        /// </summary>
        public object PrepareCall(bool bExternal)
        {
            if (bExternal) return null;
            ushort usedRegisterMask = 0;
            uint nStackPushedRegsInUse = 0;
            ArrayList UsedGPRegisterList = RegMan.GetRegisterList(RegisterType.Integer);
            foreach (IRegister Reg in UsedGPRegisterList)
            {
                if (Reg.Usage > 0 && !IsCalleeSavedRegister(Reg))
                {
                    SetRegister(ref usedRegisterMask, Reg);
                    nStackPushedRegsInUse++;
                }
            }
                  
            //For an odd stack size add another push register 
            if (m_nStackAlignment > 4 && (nStackPushedRegsInUse % 2) != 0)
            {
                SetRegister(ref usedRegisterMask, R_GP);
                nStackPushedRegsInUse++;
            }
            
            if (usedRegisterMask != 0)
            {
                uint uPushed = BitHelper.MakeLong(usedRegisterMask, 0xe92d);
                AppendInstruction(uPushed);    // stmfd R13!, {...}
                RecordCodegenStack((int)(nStackPushedRegsInUse) * 4);
            }

            //float register
            if (bFPU(TypeClass.REAL) || bFPU(TypeClass.LREAL))
            {
                ArrayList UsedFloatRegisterList = RegMan.GetRegisterList(RegisterType.Float);
                foreach (IRegister reg in UsedFloatRegisterList)
                {
                    if (reg.Usage > 0 && !IsCalleeSavedRegister(reg))
                    {
                        Assert(false, "Expression too complex: Use temporary results!");
                        return null;
                    }
                }
            }
            return usedRegisterMask;
        }

        /// <summary>
        /// Pops the registers PrepareCall pushed. Their count is recovered from the mask by
        /// counting set bits. Example: mask 0x0013 has bits 0, 1 and 4 set, so 3 registers and 12
        /// bytes are released.
        /// </summary>
        public void FinishCall(bool bExternal, object oGPRRegList)
        {
            if (bExternal) return;
            ushort rl = (ushort)oGPRRegList;
            uint nStackPushedRegsInUse = 0;
            for (uint dw = rl; dw != 0; dw >>= 1) if ((dw & 1) == 1) ++nStackPushedRegsInUse;
            if (rl != 0)
            {
                uint uPopped = BitHelper.MakeLong(rl, 0xe8bd);
                AppendInstruction(uPopped);
                RecordCodegenStack(-((int)nStackPushedRegsInUse) * 4);
            }
        }
        

        public void CodeCall(IRegister RegAddressParam, bool bExternal)
        {
            ((IRiscBackEnd4)this).CodeCall(RegAddressParam, bExternal, false);
        }

        /// <summary>
        /// Emits a call to the address in RegAddressParam. External calls get extra handling.
        /// R_PRM0 is freed by moving its value to a temporary, R_PRM0 receives SP, in-use
        /// caller-saved GP and FPU registers are pushed, and optionally an exception stack marker
        /// is written. Everything is undone in reverse order after the call.
        /// </summary>
        public void CodeCall(IRegister RegAddressParam, bool bExternal, bool bGenerateExceptionInfo)
        {

            // List of general purpose registers to be pushed
            ushort usedRegisterMask = 0;

            // flag for fpu register
            uint nFirst = uint.MaxValue;
            uint nLast = uint.MaxValue;

            // numer of pushed registers
            uint nStackPushedFPURegsInUse = 0;
            uint nStackPushedRegsInUse = 0;

            IRegister RegAddressParamTmp = RegAddressParam;
            IRegister regPRMTemp = null;

            IRegister regPartner = null;

            if (bExternal)
            {
                // Mva XY enabled and R_PRM0 used
                if ((bVersionGreaterEqualV35100 && R_PRM0.Usage > 0))
                {
                    // store R_PRM0 to free register
                    regPRMTemp = AllocateRegister(TypeClass.DWORD);					

					// handling of register pairs (e.g. LINT)
					if (R_PRM0.PartnerReg != null && bVersionGreaterEqualV35540) 
					{
						regPartner = R_PRM0.PartnerReg; 
						// make sure, R_PRM0 is treated as free 
						R_PRM0.PartnerReg = null;
					}

                    CodeMove(R_PRM0, regPRMTemp);

                    // free R_PRM0
                    R_PRM0.Free();

                    // if AddressParam is loaded to R_PRM0 use reg partner Temp
                    if (RegAddressParam == R_PRM0)
                        RegAddressParamTmp = regPRMTemp;
                }

                //Load stack pointer to R_PRM0
                if (bVersionGreaterEqualV35600)
                { 
                    // set flag to R_PRM0 reg. to make push operatics save (fe. inside array access IP <- R_GP, causes an error with arrays as parameter; ..."Error LOADING OPERAND!")
                    R_PRM0.Use();
                }
                CodeMove(R_SP, R_PRM0);


                if (bVersionGreaterEqualV35600)
                {
                    //Free usage flag
                    R_PRM0.Free();
                }

                //Push uses register manager to regain used scratch/float registers

                //ganzzahlig
                ArrayList UsedGPRegisterList = RegMan.GetRegisterList(RegisterType.Integer);
                foreach (IRegister Reg in UsedGPRegisterList)
                {
                    if (Reg.Usage > 0 && !IsCalleeSavedRegister(Reg))
                    {
                        SetRegister(ref usedRegisterMask, Reg);
                        nStackPushedRegsInUse++;
                    }
                }

                //float register
                if (bFPU(TypeClass.REAL) || bFPU(TypeClass.LREAL))
                {
                    ArrayList UsedFloatRegisterList = RegMan.GetRegisterList(RegisterType.Float);
                    foreach (IRegister Reg in UsedFloatRegisterList)
                    {

                        if (Reg.Usage > 0 && !IsCalleeSavedRegister(Reg))
                        {
                            if (nFirst == uint.MaxValue)
                                nFirst = Reg.Num;
                            nLast = Reg.Num;
                        }
                    }
                    if (bVersionGreaterEqualV35120)
                    {
                        if (nFirst != uint.MaxValue)
                            nStackPushedFPURegsInUse = nLast - nFirst + 1;
                    }
                    else
                        nStackPushedFPURegsInUse = nLast - nFirst + 1;
                    if (bVersionGreaterEqualV34000 && nFirst > nLast)
                    {
                        nFirst = 0;
                        nLast = 31;
                        nStackPushedFPURegsInUse = 32;
                    }
                }

                //For an odd stack size add another push register 
                if (m_nStackAlignment > 4 && (nStackPushedRegsInUse + nStackPushedFPURegsInUse) % 2 != 0)
                {
                    if (bVersionGreaterEqualV35100)
                        usedRegisterMask |= (ushort)(1 << (int)R_GP.Num);
                    else
                        usedRegisterMask |= (ushort)(1 << (int)R_PRM0.Num);
                    nStackPushedRegsInUse++;
                }

                if (usedRegisterMask != 0)
                {
                    uint uPushed = BitHelper.MakeLong(usedRegisterMask, 0xe92d);
                    AppendInstruction(uPushed);    // stmfd R13!, {...}
                    RecordCodegenStack((int)(nStackPushedRegsInUse) * 4);
                }
                if (nFirst != uint.MaxValue)
                {
                    AppendInstruction(GetPushPopFPURegs(true, R_SP, nFirst, nStackPushedFPURegsInUse));
                }
                // Pushes the caller's FP, loads the 32-bit stack marker into FP and pushes it,
                // then leaves FP at 0 for the external code. The two pops after the call restore
                // FP in reverse order.
                if (bGenerateExceptionInfo)
                {
                    // write lower 32 Bits of stack signature in FP
                    CodePush(R_FP);
                    CodeLoadConstant(CodegeneratorConstants.STACKMARKER32, TypeClass.DWORD, R_FP);
                    CodePush(R_FP);
                    CodeLoadConstant(0, TypeClass.DWORD, R_FP);
                }
            }

            // Code to call function
            uint Code = 0;
            //bl
            if (_bCEStack && bVersionGreaterEqualV35700)
                Code = 0xe1a00000 | ((uint)(R_LRSave.Num << 12)) | ((uint)R_PC.Num);
            else
                Code = 0xe1a00000 | ((uint)(R_LR.Num << 12)) | ((uint)R_PC.Num);
            
            // With exception info under the V3.5.7 CE stack model, the return address is saved
            // with offset 16 and then raised by 8 in R_LRSave. R_LRSave is pushed so it survives
            // the external code. The code comment warns that a wrong R_LRSave causes an endless
            // loop when leaving the external code.
            if (bExternal && bGenerateExceptionInfo && _bCEStack && bVersionGreaterEqualV35700)
            {
                // LRSave will be pushed by a push instruction instead of a move inst. afterwards, (R_LRSave=R_LRSave+4
				// otherwise R_LRSave will be faulty and cause endless loop while exiting external code     

                // r14 <-- Adresse des nach dem Call liegenden Befehls (pc + 2 Instructions - 1 = 8 or 4 Instr = 16) 
                AppendInstruction(Code, 16);

                // fix LRSave by incrementing R_LRSave without load but add 8
                AppendInstruction(MakeEmptyInstruction(SA_COP_AL) | (uint)R_LRSave.Num << (int)REG3_OFFSET
                                                                  | (uint)R_LRSave.Num << (int)REG1_OFFSET
                                                                  | 0x08 | 0x02800000);

                PushGPRRegisters(new IRegister[] { R_LRSave });
            }
            else
            {
                // r14 <-- Adresse des nach dem Call liegenden Befehls (pc + 2 Instructions - 1 = 8)
                AppendInstruction(Code, 8);
            }

            // Adr. des POU's in den PC springen
            CodeMove(RegAddressParamTmp, R_PC);
            m_globaldatainfo.Invalidate();

            // move R_LRSave to R_LR if R-PC is a joker in the instruction set
            if (_bCEStack && !bVersionGreaterEqualV35700)
                CodeMove(R_LRSave, R_LR);

            // The restore runs in exact reverse of the pushes: R_LRSave, the two FP values, FPU
            // registers (only from V3.4.0 on), the GP mask, then R_PRM0's original value.
            if (bExternal)
            {
                if (bGenerateExceptionInfo && _bCEStack && bVersionGreaterEqualV35700)
                    PopGPRRegisters(new IRegister[] { R_LRSave });

                if (bGenerateExceptionInfo)
                {
                    // restore LowerStacksignature LL
                    CodePop(R_FP);
                    // restore LowerStacksignature HH
                    CodePop(R_FP);
                }

                if (nFirst != uint.MaxValue && bVersionGreaterEqualV34000)
                {
                    AppendInstruction(GetPushPopFPURegs(false, R_SP, nFirst, nStackPushedFPURegsInUse));
                }

                if (usedRegisterMask != 0)
                {
                    uint uPopped = BitHelper.MakeLong(usedRegisterMask, 0xe8bd);
                    AppendInstruction(uPopped);
                    RecordCodegenStack(-((int)nStackPushedRegsInUse) * 4);
                }

                // R_PRM0 is marked used again and gets its parked value back, unless it was the
                // call address register. The temporary is then freed.
                if (regPRMTemp != null)
                {
                    R_PRM0.Use();
                    if (RegAddressParam != R_PRM0)
                        CodeMove(regPRMTemp, R_PRM0);

					// restore reg. pair partner
					if (regPartner != null) 
						R_PRM0.PartnerReg = regPartner;

                    FreeRegister(regPRMTemp);
                }
            }
        }

        #endregion
    }

}
