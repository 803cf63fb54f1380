/*
 * Emits ARM machine words for type conversions, jump-table switches, halfword loads and stores,
 * sign and zero extension, register push and pop, and padding, all through one append path. Every
 * emitted word goes through AppendInstruction, which first lets CheckConstantTable place a pending
 * literal pool, behind a branch, before the code runs out of reach of it. InsertConstantReference
 * creates that pool lazily and records references into it. m_nCodegenStack and m_nMaxCodegenStack
 * are shared by every push, pop and block transfer so the deepest temporary stack use stays known.
 */
namespace PELTELOR.ElreVia.CodeARM
{
    using System;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Utilities;

    public partial class ARM : IRiscBackEnd9, IRiscBackEnd8, IRiscBackEnd7, IRiscBackEnd6, IRiscBackEnd5, IRiscBackEnd4, IRiscBackEnd3, IRiscBackEnd2
                       , IRiscBackEnd, IRiscBackEndDirectCall, IRiscBackEndDisassembler, IRiscBackEndExceptionInfo, ICPPCompatibleBackEnd, IRiscBackEndMisalignedAccess
                       , ITryCatchBackEnd, IAtomicLoadStore64BackEnd
    {
        /// <summary>
        /// Returns the register that holds the converted value, usually RegSrc changed in place.
        /// Identical classes, BOOL and BIT in either direction, and L-integer pairs need no code;
        /// real types go to the FPU path. Any other case must be a non-string, non-real scalar
        /// conversion.
        /// </summary>
        public IRegister CodeConvert(IRegister RegSrc, TypeClass tcFrom, TypeClass tcTo, bool bImplicit)
        {
            if (tcFrom == tcTo)
                return RegSrc;

            if (tcFrom == TypeClass.BOOL && tcTo == TypeClass.BIT)
                return RegSrc;

            if (tcFrom == TypeClass.BIT && tcTo == TypeClass.BOOL)
                return RegSrc;

            if (Adapter.IsLInteger(tcFrom) && Adapter.IsLInteger(tcTo))
                return RegSrc;

            // The FPU path is taken when either side is a real handled by the FPU, so int-to-real
            // and real-to-int both leave here.
            if (Adapter.IsReal(tcFrom) && bFPU(tcFrom) || Adapter.IsReal(tcTo) && bFPU(tcTo))
                return CodeFPUConvert(RegSrc, tcFrom, tcTo, bImplicit);

            Assert(!Adapter.IsReal(tcFrom) && !Adapter.IsReal(tcTo), "Unsupported conversion type");
            Assert(Adapter.IsScalar(tcFrom) && Adapter.IsScalar(tcTo), "Unsupported conversion type");
            Assert(!Adapter.IsString(tcFrom) && !Adapter.IsString(tcTo), "Unsupported conversion type");

            // Widening to a 64-bit type adds a zero partner register as the upper half, so only
            // unsigned sources are accepted here; signed sources must have been extended
            // elsewhere.
            if (Adapter.IsLType(tcTo))
            {
                if (Adapter.IsSigned(tcFrom))
                {
                    Assert(false, "Conversion must be done external");
                    return RegSrc;
                }

                IRegister PartnerReg = AllocateRegister(TypeClass.UINT);
                // The pair is arranged by register number: the register returned holds the value
                // and has the lower number on little-endian targets, the higher number on
                // MotorolaByteOrder targets. If the newly allocated register has the wrong number,
                // the value moves into it and RegSrc becomes the zero partner.
                if (!MotorolaByteOrder && PartnerReg.Num < RegSrc.Num || MotorolaByteOrder && PartnerReg.Num > RegSrc.Num)
                {
                    PartnerReg.PartnerReg = RegSrc;
                    CodeMove(RegSrc, PartnerReg);
                    CodeLoadConstant(0u, RegSrc, false, -1);
                    return PartnerReg;
                }

                CodeLoadConstant(0u, PartnerReg, false, -1);
                RegSrc.PartnerReg = PartnerReg;

                return RegSrc;
            }

            // Narrowing from a 64-bit pair converts the primary register as a 32-bit DINT or
            // DWORD, then releases the partner so the caller gets a plain 32-bit register.
            if (Adapter.IsLType(tcFrom))
            {
                switch (tcTo)
                {
                    case TypeClass.BIT:
                    case TypeClass.BOOL:
                        // The low and high words are combined with a bitwise OR before the result is
                        // narrowed.
                        CodeOperator(Operator.Or, TypeClass.DWORD, RegSrc, RegSrc.PartnerReg, ref RegSrc);
                        break;
                }

                // The recursive call's return value is not used because every path it can reach
                // here changes RegSrc in place and returns it.
                if (Adapter.IsSigned(tcFrom))
                {
                    CodeConvert(RegSrc, TypeClass.DINT, tcTo, bImplicit);
                }
                else
                {
                    CodeConvert(RegSrc, TypeClass.DWORD, tcTo, bImplicit);
                }

                FreeRegister(RegSrc.PartnerReg);
                RegSrc.PartnerReg = null;
                return RegSrc;
            }

            // Implicit scalar conversions need no code, so only explicit ones reach the switch
            // below.
            if (bImplicit)
                return RegSrc;


            switch (tcTo)
            {
                case TypeClass.BIT:
                case TypeClass.BOOL:
                    switch (tcFrom)
                    {
                        case TypeClass.BYTE:
                        case TypeClass.WORD:
                        case TypeClass.DWORD:
                        case TypeClass.SINT:
                        case TypeClass.INT:
                        case TypeClass.DINT:
                        case TypeClass.USINT:
                        case TypeClass.UINT:
                        case TypeClass.UDINT:
                        case TypeClass.TIME:
                        case TypeClass.DATE:
                        case TypeClass.DT:
                        case TypeClass.TOD:
                        case TypeClass.POINTER:
                        case TypeClass.ENUM:
                            // The two words set the flags from the register by moving it onto
                            // itself, then, only when it is non-zero, load 1 into it, so the
                            // result is 0 or 1. Example: 0x40 becomes 1 and 0 stays 0.
                            uint Instruction = MakeEmptyInstruction(SA_COP_AL);
                            Instruction = InsertBits(Instruction, 0x001B, 20, 5);
                            Instruction = InsertBits(Instruction, RegSrc.Num, 0, 4);
                            Instruction = InsertBits(Instruction, RegSrc.Num, 12, 4);

                            AppendInstruction(Instruction);

                            Instruction = MakeEmptyInstruction(SA_COP_NE);

                            uint uiTemp1 = RegSrc.Num << 12;
                            uint uiTemp2 = 0x03A00001;
                            AppendInstruction(Instruction | uiTemp1 | uiTemp2);
                            return RegSrc;
                        default:
                            Assert(false, "Unsupported conversion!");
                            break;
                    }
                    break;

                case TypeClass.BYTE:
                case TypeClass.WORD:
                case TypeClass.DWORD:
                case TypeClass.SINT:
                case TypeClass.INT:
                case TypeClass.DINT:
                case TypeClass.USINT:
                case TypeClass.UINT:
                case TypeClass.UDINT:
                case TypeClass.TIME:
                case TypeClass.DATE:
                case TypeClass.DT:
                case TypeClass.TOD:
                case TypeClass.POINTER:
                case TypeClass.ENUM:
                switch (tcFrom)
                    {
                        case TypeClass.BIT:
                        case TypeClass.BOOL:
                            // Same two-word sequence as the BOOL target case, so a BIT or BOOL
                            // source widens to exactly 0 or 1.
                            uint Instruction = MakeEmptyInstruction(SA_COP_AL);
                            Instruction = InsertBits(Instruction, 0x001B, 20, 5);
                            Instruction = InsertBits(Instruction, RegSrc.Num, 0, 4);
                            Instruction = InsertBits(Instruction, RegSrc.Num, 12, 4);

                            AppendInstruction(Instruction);

                            Instruction = MakeEmptyInstruction(SA_COP_NE);

                            uint uiTemp1 = RegSrc.Num << 12;
                            uint uiTemp2 = 0x03A00001;
                            AppendInstruction(Instruction | uiTemp1 | uiTemp2);
                            return RegSrc;
                        case TypeClass.BYTE:
                        case TypeClass.WORD:
                        case TypeClass.DWORD:
                        case TypeClass.SINT:
                        case TypeClass.INT:
                        case TypeClass.DINT:
                        case TypeClass.USINT:
                        case TypeClass.UINT:
                        case TypeClass.UDINT:
                        case TypeClass.TIME:
                        case TypeClass.DATE:
                        case TypeClass.DT:
                        case TypeClass.TOD:
                        case TypeClass.POINTER:
                        case TypeClass.ENUM:
                            // Widening extends at the source width by the source's signedness, and
                            // a signed source going to an unsigned type is then masked to the
                            // target width. Example SINT -1 to UINT: sign extension gives
                            // 0xFFFFFFFF, zero extension to 16 bits gives 0xFFFF. Same-size or
                            // narrowing conversions extend at the target width by the target's
                            // signedness. Example DINT 0x1FF to SINT: the low byte 0xFF
                            // sign-extends to -1.
                            int nSizeFrom = Adapter.GetTypeSize(tcFrom);
                            int nSizeTo = Adapter.GetTypeSize(tcTo);
                            bool bSigned = Adapter.IsSigned(tcFrom);
                            bool bSigned2 = Adapter.IsSigned(tcTo);

                            if (nSizeFrom < nSizeTo)
                            {
                                if (bSigned)
                                {
                                    CodeSignExtend(RegSrc, tcFrom);
                                    if (!bSigned2)
                                        CodeZeroExtend(RegSrc, tcTo);
                                }
                                else
                                {
                                    CodeZeroExtend(RegSrc, tcFrom);
                                }
                            }
                            else
                            {
                                if (bSigned2)
                                {
                                    CodeSignExtend(RegSrc, tcTo);
                                }
                                else
                                {
                                    CodeZeroExtend(RegSrc, tcTo);
                                }
                            }
                            break;
                        default:
                            Assert(false, "Unsupported conversion!");
                            break;
                    }
                    break;
                default:
                    Assert(false, "Unsupported conversion");
                    break;
            }
            return RegSrc;
        }


        #region IRiscBackEnd5 Members

        /// <summary>
        /// The table covers case values lStart through lEnd; its Length and CodeSize are used when
        /// the dispatch code is emitted.
        /// </summary>
        public IRiscJumpTable CreateJumpTable(TypeClass tc, long lStart, long lEnd)
        {
            return new JumpTable(tc, lStart, lEnd);
        }

        /// <summary>
        /// Dispatches on RegSwitch through the table: the index is the switch value minus Start,
        /// and indices above Length-1 jump to the END_JT label. The dispatch branches over the
        /// table with a link so that LR holds the table's own address, reads the 32-bit entry for
        /// the index and adds it to that address to get the target, which is moved into PC.
        /// </summary>
        public void CodeJumpTable(IRegister RegSwitch, IRiscJumpTable rjt)
        {
            var jt = rjt as JumpTable;
            TypeClass tc = jt.TypeClass;
            string szEndJumpTable = m_adapter.MakeUniqueLabel("END_JT");

            IRegister RegIndex = null;

            // PartnerReg is reused as a scratch register for the zero and bound constants, to keep
            // LR during the branch, and to receive the table entry.
            var PartnerReg = AllocateRegister(TypeClass.DWORD);

            if (jt.Start != 0)
            {
                RegIndex = AllocateRegister(tc);

                if (!CodeOperatorConst(Operator.minus, tc, RegSwitch, jt.Start, ref RegIndex, false))
                {
                    CodeLoadConstant(jt.Start, tc, RegIndex);
                    CodeOperator(Operator.minus, tc, RegSwitch, RegIndex, ref RegIndex);
                }

                // For a 64-bit switch type, a non-zero upper word after the subtraction means the
                // value cannot be in the table, so it goes straight to the end; the upper register
                // is then released and only the low word serves as the index.
                if (m_adapter.IsLType(tc))
                {
                    CodeLoadConstant(0L, TypeClass.DWORD, PartnerReg);
                    CodeJump(Operator.jne, TypeClass.DWORD, RegIndex.PartnerReg, PartnerReg, szEndJumpTable);

                    FreeRegister(RegIndex.PartnerReg);
                    RegIndex.PartnerReg = null;
                }
            }
            else if (m_adapter.IsLType(tc))
            {
                CodeLoadConstant(0L, TypeClass.DWORD, PartnerReg);
                CodeJump(Operator.jne, TypeClass.DWORD, RegSwitch.PartnerReg, PartnerReg, szEndJumpTable);

                RegIndex = AllocateRegister(TypeClass.DWORD);
                // Copies the low word of the 64-bit switch register into a separate DWORD index
                // register, so RegSwitch itself is left unchanged.
                uint uiInstruction = MakeEmptyInstruction(SA_COP_AL);
                uiInstruction = InsertBits(uiInstruction, 0xD, 21, 4);
                uiInstruction = InsertBits(uiInstruction, RegSwitch.Num, 0, 4);
                uiInstruction = InsertBits(uiInstruction, RegIndex.Num, 12, 4);
                AppendInstruction(uiInstruction);
            }
            else
            {
                // A 32-bit switch with Start 0 uses the switch register directly; the check at the
                // end avoids freeing it.
                RegIndex = RegSwitch;
            }

            // Example: cases 5 to 9 give Length 5, so an index above 4 (switch value above 9)
            // skips the table.
            CodeLoadConstant(jt.Length - 1, TypeClass.DWORD, PartnerReg);
            CodeJump(Operator.jgt, TypeClass.DWORD, RegIndex, PartnerReg, szEndJumpTable);

            // LR is saved in PartnerReg because the linked branch overwrites it. The branch offset
            // of Length-1 words, with the usual 8-byte PC lead, lands just past a table of Length
            // words, and passing jt.CodeSize keeps a pending constant pool from being placed
            // between the branch and the table.
            CodeMove(R_LR, PartnerReg);
            uint uiInstruction1 = MakeEmptyInstruction(SA_COP_AL);
            uiInstruction1 = InsertBits(uiInstruction1, 0xB, 24, 4);
            uiInstruction1 = InsertBits(uiInstruction1, (uint)(jt.Length - 1L), 0, 24);
            AppendInstruction(uiInstruction1, jt.CodeSize);

            m_code.AppendEntry(jt);
            jt.UseLabels(m_code);

            // LR now holds the table's address; it is copied out before LR gets its saved value
            // back.
            IRegister PCcopy = AllocateRegister(tc);
            CodeMove(R_LR, PCcopy);
            CodeMove(PartnerReg, R_LR);

            // Loads the table entry for RegIndex into PartnerReg; the entry is added to the table
            // address to form the jump target.
            CodeLoad(TypeClass.DINT, PCcopy, RegIndex, 0, PartnerReg, 4);
            CodeOperator(Operator.plus, TypeClass.DINT, PCcopy, PartnerReg, ref PCcopy);
            uiInstruction1 = MakeEmptyInstruction(SA_COP_AL);
            uiInstruction1 = InsertBits(uiInstruction1, 0xD, 21, 4);
            uiInstruction1 = InsertBits(uiInstruction1, PCcopy.Num, 0, 4);
            uiInstruction1 = InsertBits(uiInstruction1, R_PC.Num, 12, 4);
            // The final word moves PCcopy into PC; reserving 4 bytes keeps the pool check from
            // splitting it from the preceding code.
            AppendInstruction(uiInstruction1, 4);
            // Targets where bVersionGreaterEqualV3300 is false also get a NOP after the move into
            // PC.
            if (!bVersionGreaterEqualV3300)
            {
                AppendInstruction(NopCode);
            }

            // Out-of-range values arrive here, as does control that falls past the dispatch.
            DefineLabel(szEndJumpTable);

            if (RegIndex != RegSwitch)
                FreeRegister(RegIndex);
            FreeRegister(PCcopy);
            FreeRegister(PartnerReg);
        }

        #endregion

        /// <summary>
        /// Floating-point registers 16 to 31 count as callee-saved. For general registers, every
        /// number above 3 except 12 counts, so r0 to r3 and r12 are the only ones treated as not
        /// saved.
        /// </summary>
        private bool IsCalleeSavedRegister(IRegister Reg)
        {
            if (Reg.Type == RegisterType.RT_FPR)
            {
                if (Reg.Num >= 16 && Reg.Num <= 31)
                    return true;
                return false;
            }

            if (Reg.Num > 3 && Reg.Num != 12)
                return true;
            return false;
        }

        /// <summary>
        /// A negative size emits a single NOP; otherwise the size must be a multiple of 4 and one
        /// NOP is emitted per 4 bytes, so zero emits nothing. Example: 12 gives three NOPs.
        /// </summary>
        public void CodeNops(int nSizeBytes)
        {
            if (nSizeBytes < 0)
            {
                AppendInstruction(NopCode);
                return;
            }

            System.Diagnostics.Debug.Assert(nSizeBytes % 4 == 0);
            int n = nSizeBytes / 4;
            for (int i = 0; i < n; ++i)
            {
                AppendInstruction(NopCode);
            }
        }
        
        /// <summary>
        /// Emits a single-register store to SP with a 4-byte pre-decrement and writeback, a
        /// one-word push, and counts 4 bytes of temporary stack.
        /// </summary>
        void CodePush(IRegister Reg)
        {
            Assert(Reg.Type == RegisterType.RT_GPR, "Invalid register type");
            uint Instruction = MakeEmptyInstruction(SA_COP_AL);
            Instruction = InsertBits(Instruction, 0x52, 20, 8);
            Instruction = InsertBits(Instruction, R_SP.Num, 16, 4);
            Instruction = InsertBits(Instruction, Reg.Num, 12, 4);
            Instruction = InsertBits(Instruction, 0x0004, 0, 12);
            AppendInstruction(Instruction);
            RecordCodegenStack(4);
        }

        /// <summary>
        /// Counterpart of CodePush: a load from SP with a 4-byte post-increment, so a pop must
        /// follow the matching push to keep SP and the stack counter balanced.
        /// </summary>
        private void CodePop(IRegister Reg)
        {
            Assert(Reg.Type == RegisterType.RT_GPR, "Invalid register type");
            uint Instruction = MakeEmptyInstruction(SA_COP_AL);
            Instruction = InsertBits(Instruction, 0x49, 20, 8);
            Instruction = InsertBits(Instruction, R_SP.Num, 16, 4);
            Instruction = InsertBits(Instruction, Reg.Num, 12, 4);
            Instruction = InsertBits(Instruction, 0x0004, 0, 12);
            AppendInstruction(Instruction);
            RecordCodegenStack(-4);
        }

        /// <summary>
        /// Tracks the current depth of temporary stack use and its peak; pushes pass positive sizes
        /// and pops negative ones.
        /// </summary>
        private void RecordCodegenStack(int nStack)
        {
            m_nCodegenStack += nStack;

            if (m_nCodegenStack > m_nMaxCodegenStack)
                m_nMaxCodegenStack = m_nCodegenStack;
        }

        /// <summary>
        /// The value is shifted and ORed without masking, so it must already fit in its field and
        /// the field must still be zero. Example: inserting 5 at bit 12 into 0xE0000000 gives
        /// 0xE0005000.
        /// </summary>
        private uint InsertBits(uint uiInput, uint uiToInsert, int nBitNrStart, int nLength)
        {
            uint uiTemp = uiToInsert << nBitNrStart;
            return uiTemp | uiInput;
        }

        /// <summary>
        /// Accepts offsets from -4095 to 4095 inclusive; 4096 or -4096 returns false.
        /// </summary>
        private bool FitsInImmediate(int nValue)
        {
            if (nValue < -(0x0FFF) || nValue > 0x0FFF)
                return false;
            return true;
        }

        /// <summary>
        /// The condition code occupies the top four bits; all other bits are zero for the caller to
        /// fill.
        /// </summary>
        uint MakeEmptyInstruction(byte byCondition)
        {
            uint uiInstruction = byCondition;
            uiInstruction <<= 28;

            return uiInstruction;
        }

        /// <summary>
        /// uiOffset is a word offset placed unmasked in the low bits, so it must already fit the
        /// 24-bit field; the link flag chooses the branch-with-link form.
        /// </summary>
        uint MakeBranchInstruction(byte byCondition, bool bLink, uint uiOffset)
        {
            uint uiInstruction;
            if (bLink)
                uiInstruction = 0x0B000000;
            else
                uiInstruction = 0x0A000000;

            uint uiTemp2 = byCondition;
            uiTemp2 <<= 28;

            // [-32MByte .. 32MByte]
            Assert(uiOffset < SA_MAXBRA, "Jump distance too long");
            return uiTemp2 | uiInstruction | uiOffset;
        }

        private InstructionEntry AppendInstruction(uint uiInstruction)
        {
            return AppendInstruction(uiInstruction, 0);
        }

        /// <summary>
        /// uiSpaceRequired lets a caller reserve room for a sequence that must stay together, so a
        /// due constant pool is placed before it rather than inside it. The entry is recorded at
        /// the current code offset.
        /// </summary>
        private InstructionEntry AppendInstruction(uint uiInstruction, uint uiSpaceRequired)
        {
            CheckConstantTable(uiSpaceRequired);

            InstructionEntry ie = new InstructionEntry(uiInstruction, m_code.CurrentOffset);
            m_code.AppendEntry(ie);
            return ie;
        }

        /// <summary>
        /// Branches reserve no extra space; the conditional flag is kept on the entry.
        /// </summary>
        private BranchInstructionEntry AppendBranchInstruction(uint uiInstruction, bool bConditional)
        {
            CheckConstantTable(0);

            BranchInstructionEntry bie = new BranchInstructionEntry(uiInstruction, m_code.CurrentOffset, bConditional);
            m_code.AppendEntry(bie);
            return bie;
        }
        
        /// <summary>
        /// Every NOP emitted in this file uses this one word.
        /// </summary>
        private uint NopCode { get { return OC_SA_NOP; } }

        /// <summary>
        /// Places the pending constant pool once the code, plus the reserved space, comes within 16
        /// bytes of the pool's planned start. The pool is preceded by an unconditional branch over
        /// it, so execution skips the data.
        /// </summary>
        private void CheckConstantTable(uint uiSpaceRequired)
        {
            if (m_ConstantTable == null)
                return;

            uint uiTableStart = m_ConstantTable.StartAddress;

            if ((m_code.CurrentOffset + uiSpaceRequired) < uiTableStart - 16)
            {
                return;
            }

            // we have to insert a jump.
            uint uiSize = m_ConstantTable.CodeSize / 4;
            // The branch length in words is the pool size; for bVersionGreaterEqualV3300 it is one
            // less, and for other targets a NOP is placed after the branch.
            if (bVersionGreaterEqualV3300)
                uiSize -= 1;

            Assert(uiSize < SA_MAXBRAPOS, "PC relative offset too big");
            uint uiPrologInstruction = MakeBranchInstruction(SA_COP_AL, false, uiSize);
            InstructionEntry PrologInstruction = new InstructionEntry(uiPrologInstruction, 0);
            InstructionEntry Padding = null;
            if (!bVersionGreaterEqualV3300)
            {
                Padding = new InstructionEntry(NopCode, 0);
            }
            ConstantTablePrologEntry cprolog = new ConstantTablePrologEntry(PrologInstruction, Padding);
            m_ConstantTable.Prolog = cprolog;

            // Resolve as many references as possible now. Even if the structure is not completely filled we
            // can start to resolve references and compare them with the current PC, so if our current
            // PC gets too far from the references we know that we are running out of space and need
            // insert our constant table. So after this call the size contained in the ConstantTable might
            // have increased.
            Assert(m_ConstantTable.ResolveReferences(m_code.CurrentOffset), "Unable to resolve constant references");

            // After the pool is appended the field is cleared, so the next constant reference
            // starts a new pool.
            m_code.AppendEntry(m_ConstantTable);
            m_ConstantTable = null;
        }

        /// <summary>
        /// Records a reference from instruction ie to a constant. The pool's planned start is set
        /// ahead of the current offset by the maximum load reach, which triggers placement in
        /// CheckConstantTable before any reference falls out of range.
        /// </summary>
        private void InsertConstantReference(InstructionEntry ie, TypeClass tc, ulong ulConstValue, bool bRelocate, int iArea, int nSignatureIdReloc)
        {
            // The current offset must be word-aligned when a new pool is planned.
            if (m_ConstantTable == null)
            {
                // If we do not have an instance of a constant table we create one but without an
                // address, because we do not know the size beforehand.

                Assert(m_code.CurrentOffset % 4 == 0, "Misalignment");

                int nTableOffset = SA_MAXOFF * 4;
                if (Adapter.IsReal(tc))
                    nTableOffset = SA_MAXFPUOFF * 4;

                m_ConstantTable = new ConstantTable(this, m_code.CurrentOffset + (uint)nTableOffset);
                
            }

            // Real constants are loaded with a shorter reach, so while the pool does not yet hold
            // reals, its start is pulled in to whichever limit is nearer.
            if (Adapter.IsReal(tc))
            {
                if (!m_ConstantTable.bContainsReal)
                {
                    uint uiStartAddress = Math.Min(m_ConstantTable.StartAddress, m_code.CurrentOffset + SA_MAXFPUOFF * 4u);
                    m_ConstantTable.StartAddress = uiStartAddress;
                }
            }

            m_ConstantTable.InsertConstantReference(ie, tc, ulConstValue, bRelocate, iArea, nSignatureIdReloc);
        }

        /// <summary>
        /// Builds one block store to SP with writeback from a 16-bit register mask. Each register
        /// sets bit Num, so r4 and lr give mask 0x4010; an empty list emits nothing. The stack
        /// counter grows by 4 bytes per listed register.
        /// </summary>
        private void PushGPRRegisters(params IRegister[] RegsToPush)
        {
            ushort RegisterSelection = 0x0;
            ushort uiBitPos = 0x1;

            foreach (IRegister Reg in RegsToPush)
            {
                RegisterSelection |= (ushort)(uiBitPos << (int)Reg.Num);
            }

            if (RegisterSelection != 0)
            {
                uint uiInstruction = BitHelper.MakeLong(RegisterSelection, (ushort)0xE92D);
                AppendInstruction(uiInstruction);
                RecordCodegenStack(RegsToPush.Length * 4);
            }
        }

        /// <summary>
        /// Counterpart of PushGPRRegisters, a block load from SP with writeback; registers should
        /// be listed as they were pushed so the stack counter matches.
        /// </summary>
        private void PopGPRRegisters(params IRegister[] RegsToPop)
        {
            ushort RegisterSelection = 0x0;
            ushort uiBitPos = 0x1;

            foreach (IRegister Reg in RegsToPop)
            {
                RegisterSelection |= (ushort)(uiBitPos << (int)Reg.Num);
            }

            if (RegisterSelection != 0)
            {
                uint uiInstruction = BitHelper.MakeLong(RegisterSelection, (ushort)0xE8BD);
                AppendInstruction(uiInstruction);
                RecordCodegenStack(-(RegsToPop.Length * 4));
            }
        }

        /// <summary>
        /// Encodes the single-bit value 1 &lt;&lt; nBitNr as a 12-bit data-processing immediate: a
        /// 4-bit rotation, applied as a rotate right by twice its value, above an 8-bit value.
        /// </summary>
        private ushort GetShifterOperand(int nBitNr)
        {
            ushort uiReturn = 0;
            Assert(nBitNr >= 0, "Bit number < 0");
            byte bRotateImmediate = 0;
            byte bImmediate8 = 0;
            // Bits 0 to 7 fit the 8-bit field directly with no rotation. Example: bit 5 gives
            // 0x020.
            if (nBitNr < 8)
            {
                uiReturn = (ushort)(1 << nBitNr);
            }
            else
            {
                // Even bit numbers rotate the value 1; odd ones rotate 2 one step further, because
                // the rotation is always even. Example: bit 10 gives rotation (32-10)/2 = 11 and
                // value 1, since 1 rotated right by 22 is 1 << 10. Bit 9 gives rotation 12 and
                // value 2, since 2 rotated right by 24 is 1 << 9.
                bRotateImmediate = (byte)(32 - nBitNr);
                if (nBitNr % 2 == 0)
                {
                    bImmediate8 = 0x01;
                }
                else // nBitNr is odd
                {
                    bImmediate8 = 0x02;
                    bRotateImmediate++;
                }
                bRotateImmediate = (byte)(bRotateImmediate / 2);
                Assert(bRotateImmediate >= 0 && bRotateImmediate <= 15, "GetShifterOperand");
                Assert(bImmediate8 >= 0 && bImmediate8 <= 255, "GetShifterOperand");
                uiReturn = (ushort)((bRotateImmediate << 8) | bImmediate8);
            }

            Assert(uiReturn <= 4095, "GetShifterOperand");
            return uiReturn;
        }

        /// <summary>
        /// Emits a halfword or signed-byte load: nSize 2 selects a halfword, bSigned selects sign
        /// extension. Offsets from -255 to 255 without an index go into the instruction as an
        /// immediate. Larger offsets, or any offset combined with an index, are first computed into
        /// a register and used as a register offset.
        /// </summary>
        private void CodeLoadHalfword(IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDest, int nSize, bool bSigned, TypeClass tc)
        {
            uint uiInstruction = MakeEmptyInstruction(SA_COP_AL);

            IRegister TempRegister = null;
            IRegister TempReg = null;
            // A separate temporary is allocated only when RegDest is also the base or index,
            // because building the offset in RegDest would overwrite an operand before the load.
            if (RegIndex != RegDest && RegBase != RegDest)
            {
                TempReg = RegDest;
            }
            else
            {
                TempReg = AllocateRegister(TypeClass.DWORD);
                TempRegister = TempReg;
            }

            // Load register halfword (V4)

            uiInstruction |= 0x00000090;

            if (nSize == 2)
            {
                uiInstruction |= 0x00000020;
            }
            if (bSigned)
            {
                uiInstruction |= 0x00000040;
            }

            uint uiDest = RegDest.Num << 12;
            uint uiBase = RegBase.Num << 16;

            uint uiOffsetOrRM = 0;
            // The offset's absolute value is split into high and low nibbles, and the sign chooses
            // the add or subtract form. Example: -20 is 0x14, so nibble 1 and nibble 4 with the
            // subtract form.
            if (RegIndex == null && nOffset >= -255 && nOffset <= 255)
            {
                // [BASE, #OFFSET]
                byte value1 = (byte)Math.Abs(nOffset);
                byte bImmH = (byte)(value1 >> 4);
                // Shifting the byte left 4 then right 4 keeps only its low nibble.
                byte bImmL = (byte)((byte)(value1 << 4) >> 4);
                if (nOffset >= 0)
                {
                    uiOffsetOrRM = 0x01D00000u | bImmL | ((uint)bImmH) << 8;
                }
                else
                {
                    uiOffsetOrRM = 0x01500000u | bImmL | ((uint)bImmH) << 8;
                }
            }

            if (RegIndex == null)
            {
                // RegIndex == null but byte offset != 0 out of range
                if (nOffset > 255 || nOffset < -255)
                {
                    CodeLoadConstant((uint)nOffset, TempReg, false, -1);
                    RegIndex = TempReg;
                    nOffset = 0;
                }
            }

            // With an index and a non-zero offset, the sum of the two becomes the new index.
            if (RegIndex != null && nOffset != 0)
            {
                CodeLoadConstant((uint)nOffset, TempReg, false, -1);
                CodeOperator(Operator.plus, tc, TempReg, RegIndex, ref TempReg);
                RegIndex = TempReg;
                nOffset = 0;
            }

            if (RegIndex != null && nOffset == 0)
            {
                // Rm and nOffset == 0
                uiOffsetOrRM = RegIndex.Num | 0x01900000; // [BASE, INDEX], no shift, no update
            }

            AppendInstruction(uiInstruction | uiDest | uiBase | uiOffsetOrRM);

            // Only a register allocated here is freed; RegDest used as the temporary stays owned
            // by the caller.
            if (TempRegister != null)
                FreeRegister(TempRegister);

            return;
        }

        /// <summary>
        /// Emits a halfword store with the same offset handling as CodeLoadHalfword; a temporary
        /// register is always allocated, since the stored register must not be overwritten.
        /// </summary>
        private void CodeStoreHalfword(IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegSrc)
        {
            uint uiInstruction = MakeEmptyInstruction(SA_COP_AL);
            IRegister TempReg = AllocateRegister(TypeClass.DWORD);

            // Store register halfword (V4)

            uiInstruction |= 0x000000B0;

            uint uiSrc = RegSrc.Num << 12;
            uint uiBase = RegBase.Num << 16;

            uint uiOffsetOrRM = 0;
            if (RegIndex == null && nOffset >= -255 && nOffset <= 255)
            {
                // [BASE, #OFFSET]
                byte value1 = (byte)Math.Abs(nOffset);
                byte bImmH = (byte)(value1 >> 4);
                byte bImmL = (byte)((byte)(value1 << 4) >> 4);
                if (nOffset >= 0)
                {
                    uiOffsetOrRM = 0x01C00000u | bImmL | ((uint)bImmH) << 8;
                }
                else
                {
                    uiOffsetOrRM = 0x01400000u | bImmL | ((uint)bImmH) << 8;
                }
            }

            if (RegIndex == null)
            {
                // RegIndex == null but byte offset != 0 out of range
                if (nOffset > 255 || nOffset < -255)
                {
                    CodeLoadConstant((uint)nOffset, TempReg, false, -1);
                    RegIndex = TempReg;
                    nOffset = 0;
                }
            }

            if (RegIndex != null && nOffset != 0)
            {
                CodeLoadConstant((uint)nOffset, TempReg, false, -1);
                CodeOperator(Operator.plus, TypeClass.INT, TempReg, RegIndex, ref TempReg);
                RegIndex = TempReg;
                nOffset = 0;
            }

            if (RegIndex != null && nOffset == 0)
            {
                // Rm and nOffset == 0
                uiOffsetOrRM = RegIndex.Num | 0x01800000; // [BASE, INDEX], no shift, no update
            }
            // The temporary is released once the operand is formed, since the emitted word only
            // carries register numbers.
            FreeRegister(TempReg);
            AppendInstruction(uiInstruction | uiSrc | uiBase | uiOffsetOrRM);

            return;
        }

        /// <summary>
        /// Sign-extends the low 8 or 16 bits of Reg in place by pushing it and reloading it with a
        /// signed byte or halfword load from the stack; 32-bit types return at once.
        /// </summary>
        private void CodeSignExtend(IRegister Reg, TypeClass tc)
        {
            int nSize = Adapter.GetTypeSize(tc) * 8;
            if (nSize == 32)
                return;

            CodePush(Reg);

            uint uiInstruction = MakeEmptyInstruction(SA_COP_AL);
            uiInstruction |= 0x00000090;

            if (nSize > 8)
            {
                uiInstruction |= 0x00000020;
            }
            // The signed flag is always set here; the halfword flag is added only for 16-bit
            // types.
            uiInstruction |= 0x00000040;

            uint uiDest = (uint)Reg.Num << 12;
            uint uiBase = R_SP.Num << 16;

            uint uiOffsetOrRM = 0;
            byte value1 = 0;
            // On MotorolaByteOrder targets the low-order bytes of the pushed word lie at the
            // higher addresses, so the load reads offset 3 for a byte or 2 for a halfword;
            // little-endian targets read offset 0.
            if (MotorolaByteOrder)
            {
                if (nSize == 16)
                {
                    // PWS vs.1.3.1 #12708	CG: SIGN_EXTEND and ZERO_EXTEND source operand s bytes are in the wrong order on targets with MOTOROLA_ORDER
                    value1 = 2;
                }
                else if (nSize == 8)
                {
                    value1 = 3;
                }
            }
            uiOffsetOrRM = 0x01D00000u | value1;

            AppendInstruction(uiInstruction | uiDest | uiBase | uiOffsetOrRM);

            // Releases the 4 bytes pushed above, so the temporary stack returns to its previous
            // depth.
            CodeFreeStack(4, null, true);
        }

        /// <summary>
        /// Zero-extends in place by ANDing Reg with 0xFF for 8-bit types or 0xFFFF for 16-bit
        /// types; 32-bit types need no code. Example: 0xFFFFFF80 as USINT becomes 0x80.
        /// </summary>
        private void CodeZeroExtend(IRegister Reg, TypeClass tc)
        {
            int nSize = Adapter.GetTypeSize(tc) * 8;
            if (nSize == 32)
                return;

            IRegister TempReg = AllocateRegister(TypeClass.DWORD);

            uint uiMask = 0xFF;
            if (nSize > 8)
            {
                uiMask = 0xFFFF;
            }

            CodeLoadConstant(uiMask, TempReg, false, -1);
            CodeOperator(Operator.bitand, TypeClass.DWORD, TempReg, Reg, ref Reg);

            FreeRegister(TempReg);
        }
    }
}
