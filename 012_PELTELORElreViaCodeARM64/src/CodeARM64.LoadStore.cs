/*
 * Turns abstract loads, stores and address computations into encoded ARM64 instructions that are
 * appended to the code stream. It also handles 32-bit immediates, inline string constants,
 * misaligned byte-wise access and register masking. CodeLoad and CodeStore pick the cheapest
 * addressing form in a fixed order: register-indexed, then unscaled or unsigned-scaled immediate,
 * then an offset built in a temporary register. The temporary-register path calls back into the
 * indexed path with offset 0 and scale -1. Every helper that calls AllocateGPRegister frees that
 * register before returning, so register pressure stays local to each call.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Monitor;
using PELTELOR.ElreVia.Core.Runtime;
using PELTELOR.ElreVia.Core.View;
using PELTELOR.ElreVia.FlowControlEngine;
using PELTELOR.ElreVia.ControlConfigurationInterface;
using PELTELOR.ElreVia.LogicEngine;
using PELTELOR.ElreVia.LogicEngine.OnlineAccess;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Preprocessor;
using PELTELOR.ElreVia.CompilerShell;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.CodeARM64
{
    public partial class CodeARM64 : IRiscBackEnd12,
                                   IRiscBackEnd11,
                                   IRiscBackEnd10,
                                   IRiscBackEnd9,
                                   IRiscBackEnd8,
                                   IRiscBackEnd7,
                                   IRiscBackEnd6,
                                   IRiscBackEnd5,
                                   IRiscBackEnd4,
                                   IRiscBackEnd3,
                                   IRiscBackEnd2,
                                   IRiscBackEnd,
                                   IRiscBackEndMisalignedAccess,
                                   ITryCatchBackEnd,
                                   IRiscBackEndExceptionInfo,
                                   IRiscBackEndVectorUnit
    {
        /// <summary>
        /// Uses one instruction when either half-word is 0x0000 or 0xFFFF, and otherwise a
        /// MOV.Zero/MOV.Keep pair. For example, 0x00001234 gives MOV.Zero of 0x1234 into half-word
        /// 0, and 0xFFFF1234 is first inverted to 0x0000EDCB and then emitted as MOV.Negate of
        /// 0xEDCB. The branches are tested in order, so 0 takes the first branch and 0xFFFFFFFF
        /// takes the third, which negates 0.
        /// </summary>
        private void CodeLoad32BitImmediate(Int32Union union, IRegister RegDest)
        {
            // we can use optimized instructions
            if (union.m_ushort1 == 0)
            {
                AppendInstruction(MakeMOVImmediate(MOV.Zero, RegDest, union.m_ushort0, 0, false), 0);
                return;
            }
            else if (union.m_ushort0 == 0)
            {
                AppendInstruction(MakeMOVImmediate(MOV.Zero, RegDest, union.m_ushort1, 1, false), 0);
                return;
            }
            else if (union.m_ushort1 == 0xffff)
            {
                // The inversion must come before reading the half-word, because MOV.Negate is
                // given the complemented half.
                union.m_uint = ~(union.m_uint);
                AppendInstruction(MakeMOVImmediate(MOV.Negate, RegDest, union.m_ushort0, 0, false), 0);
                return;
            }
            else if (union.m_ushort0 == 0xffff)
            {
                union.m_uint = ~(union.m_uint);
                AppendInstruction(MakeMOVImmediate(MOV.Negate, RegDest, union.m_ushort1, 1, false), 0);
                return;
            }

            // General case: the first instruction zeroes the other bits and sets half-word 0, and
            // the MOV.Keep instruction then fills half-word 1 without disturbing half-word 0.
            AppendInstruction(MakeMOVImmediate(MOV.Zero, RegDest, union.m_ushort0, 0, false), 0);
            AppendInstruction(MakeMOVImmediate(MOV.Keep, RegDest, union.m_ushort1, 1, false), 0);
        }

        public void CodeLoadConstant(string st, TypeClass tc, IRegister regDest)
        {
            Assert(false, "not implemented!");
        }

        /// <summary>
        /// The string bytes are emitted inline in the code stream right after one instruction word.
        /// The result is read back from R_LR, so LR is saved in regTemp and restored afterwards to
        /// keep the caller's link value intact.
        /// </summary>
        public void CodeLoadStringByteArray(string st, byte[] bytes, TypeClass tc, IRegister regDest)
        {
            IRegister regTemp = AllocateGPRegister();

            CodeMove(R_LR, regTemp);

            StringConstantEntry cEntry = new StringConstantEntry(st, bytes);
            Assert((cEntry.CodeSize % 4) == 0, "Invalid string length!");

            // The word's low field gets (CodeSize + 4) >> 2, so a 12-byte string gives 4: three
            // words of data plus the instruction word itself.
            uint instruction = 0x94000000;
            instruction += (cEntry.CodeSize + 4) >> 2;
            // The CodeSize argument makes the appended instruction account for the string bytes
            // that AppendStringConstant places immediately after it.
            AppendInstruction(instruction, cEntry.CodeSize);
            AppendStringConstant(cEntry);

            CodeMove(R_LR, regDest);
            CodeMove(regTemp, R_LR);

            FreeRegister(regTemp);
        }

        /// <summary>
        /// Matches the 4-byte instruction size; CodeLoadStringByteArray asserts that each string's
        /// CodeSize is a multiple of this.
        /// </summary>
        public int StringConstantAlignment
        {
            get { return 4; }
        }

        /// <summary>
        /// Returns true only when the type size equals nScale, so the register-offset instruction
        /// can scale implicitly. Otherwise it shifts regIndex left in place by log2(nScale),
        /// overwriting the caller's register, and returns false so the instruction uses the offset
        /// unscaled. A scale of 1 or less, including the -1 used by the fallback paths, returns
        /// false without emitting anything. For example, a 4-byte type with scale 8 emits a shift
        /// by 3.
        /// </summary>
        private bool CodeScaleIndexRegister(TypeClass tcToLoad, IRegister regIndex, int nScale)
        {
            if (nScale <= 1)
                return false;

            // load/store instructions have a scale implicitly depending on the type
            int nImplicitScale = GetTypeSize(tcToLoad);
            Assert(CheckTypeSize(nImplicitScale), "Invalid type size");

            // can use the scaled addressing mode directly
            if (nImplicitScale == nScale)
            {
                return true;
            }

            int nShiftScale = 0;
            switch (nScale)
            {
            case 2:
                nShiftScale = 1;
                break;
            case 4:
                nShiftScale = 2;
                break;
            case 8:
                nShiftScale = 3;
                break;
            default:
                Assert(false, "Unknown scale");
                break;
            }

            // we need to scale manually
            AppendInstruction(MakeShiftImmediate(regIndex, regIndex, nShiftScale, true, true, false), 0);
            return false;
        }

        /// <summary>
        /// Register-indexed loads take no immediate, so a nonzero offset is first added to the base
        /// in a temporary register. Without an index, negative offsets try only the unscaled form
        /// and non-negative offsets try only the unsigned scaled form. An offset that fits neither
        /// is loaded into a temporary and handled by recursing as an index with offset 0.
        /// </summary>
        public void CodeLoad(TypeClass tc, IRegister regBase, IRegister regIndex, int nOffset, IRegister regDest, int nScale)
        {
            if (regIndex != null)
            {
                // the optional scale factor must have the same value as the type size (since the offset is scaled with the type size)
                bool bUseScaledOffset = CodeScaleIndexRegister(tc, regIndex, nScale);

                // the arm64 indexed addressing does not support immediate values (and the scale parameter is fixed by the type size)
                if (nOffset == 0)
                {
                    AppendInstruction(MakeLDRRegister(tc, regBase, regIndex, bUseScaledOffset, regDest), 0);
                    return;
                }

                IRegister regTmpIndex = AllocateGPRegister();
                CodeLoadConstant(nOffset, TypeClass.eTypeClass_SInt32, regTmpIndex);

                // The temporary ends up holding regBase + nOffset; regBase itself is left
                // unchanged.
                AppendInstruction(MakeADDExtendedRegister32Bit(regTmpIndex, regBase, regTmpIndex), 0);
                AppendInstruction(MakeLDRRegister(tc, regTmpIndex, regIndex, bUseScaledOffset, regDest), 0);

                FreeRegister(regTmpIndex);
                return;
            }
            // regIndex == null

            // the arm64 immediate addressing (with the scaled offset) does not accept negative immediate values
            if (nOffset < 0)
            {
                if (FitsInUnscaledOffset(nOffset))
                {
                    AppendInstruction(MakeLDRRegisterUnscaledImmediate(tc, regBase, nOffset, regDest), 0);
                    return;
                }
            }
            else
            {
                if (FitsInUnsignedScaledOffset(tc, (uint)nOffset))
                {
                    AppendInstruction(MakeLDRRegisterUnsignedImmediate(tc, regBase, (uint) nOffset, regDest), 0);
                    return;
                }
            }

            // neither unscaled nor unsigned scaled immediate was feasible, so we build the offset ourselves
            IRegister regTmpIndex2 = AllocateGPRegister();
            CodeLoadConstant(nOffset, TypeClass.eTypeClass_SInt32, regTmpIndex2);
            // Scale -1 makes CodeScaleIndexRegister return false without shifting, and offset 0
            // selects the single-instruction path, so this recursion ends after one level.
            CodeLoad(tc, regBase, regTmpIndex2, 0, regDest, -1);
            FreeRegister(regTmpIndex2);
            return;
        }
        /// <summary>
        /// Mirrors CodeLoad branch for branch, emitting STR forms instead of LDR. The type size is
        /// computed here only for the validity assertion.
        /// </summary>
        public void CodeStore(TypeClass tc, IRegister regBase, IRegister regIndex, int nOffset, IRegister regSrc, int nScale)
        {
            int nTypeSize = GetTypeSize(tc);
            Assert(CheckTypeSize(nTypeSize), "Invalid type size");

            if (regIndex != null)
            {
                // the optional scale factor must have the same value as the type size (since the offset is scaled with the type size)
                bool bUseScaledOffset = CodeScaleIndexRegister(tc, regIndex, nScale);

                // the arm64 indexed addressing does not support immediate values (and the scale parameter is fixed by the type size)
                if (nOffset == 0)
                {
                    AppendInstruction(MakeSTRRegister(tc, regBase, regIndex, bUseScaledOffset, regSrc), 0);
                    return;
                }

                IRegister regTmpBase = AllocateGPRegister();
                CodeLoadConstant(nOffset, TypeClass.eTypeClass_SInt32, regTmpBase);

                AppendInstruction(MakeADDExtendedRegister32Bit(regTmpBase, regBase, regTmpBase), 0);
                AppendInstruction(MakeSTRRegister(tc, regTmpBase, regIndex, bUseScaledOffset, regSrc), 0);

                FreeRegister(regTmpBase);
                return;
            }
            // regIndex == null

            // the arm64 immediate addressing (with the scaled offset) does not accept negative immediate values
            if (nOffset < 0)
            {
                if (FitsInUnscaledOffset(nOffset))
                {
                    AppendInstruction(MakeSTRRegisterUnscaledImmediate(tc, regBase, nOffset, regSrc), 0);
                    return;
                }
            }
            else
            {
                if (FitsInUnsignedScaledOffset(tc, (uint)nOffset))
                {
                    AppendInstruction(MakeSTRRegisterUnsignedImmediate(tc, regBase, (uint)nOffset, regSrc), 0);
                    return;
                }
            }

            // neither unscaled nor unsigned scaled immediate was feasible, so we build the offset ourselves
            IRegister regTmpIndex = AllocateGPRegister();
            CodeLoadConstant(nOffset, TypeClass.eTypeClass_SInt32, regTmpIndex);
            // Same one-level recursion as in CodeLoad: the offset now sits in an index register,
            // with no scaling and a zero immediate.
            CodeStore(tc, regBase, regTmpIndex, 0, regSrc, -1);
            FreeRegister(regTmpIndex);
            return;
        }
        /// <summary>
        /// regDest must differ from regBase and regIndex. In the scaled path regDest receives the
        /// shifted index before regBase is read, so aliasing would corrupt the base. Unlike
        /// CodeScaleIndexRegister, the shift here writes to regDest and leaves regIndex unchanged.
        /// For example, base b, index i, scale 4 and offset 8 give regDest = b + (i &lt;&lt; 2) +
        /// 8.
        /// </summary>
        public void CodeLoadAddress(IRegister regBase, IRegister regIndex, int nOffset, IRegister regDest, int nScale)
        {
            Assert(regBase != regDest, "Load address: Invalid register usage!");
            if (regIndex != null)
                Assert(regIndex != regDest, "Load address: Invalid register usage!");

            if (regIndex != null)
            {
                if (nScale > 1)
                {
                    // the arm64 indexed addressing does not support immediate values (and the scale parameter is fixed by the type size)

                    int nShiftScale = 0;
                    switch (nScale)
                    {
                    case 2:
                        nShiftScale = 1;
                        break;
                    case 4:
                        nShiftScale = 2;
                        break;
                    case 8:
                        nShiftScale = 3;
                        break;
                    default:
                        // After this assertion nShiftScale stays 0, so an unsupported scale leaves
                        // the index unshifted.
                        Assert(false, "Unknown scale");
                        break;
                    }
                    // regDest = regIndex << (...)
                    AppendInstruction(MakeShiftImmediate(regIndex, regDest, nShiftScale, true, true, false), 0);
                    // regDest = regBase + regDest
                    AppendInstruction(MakeADDExtendedRegister32Bit(regDest, regBase, regDest), 0);
                }
                else
                {
                    // regDest = regBase + regIndex
                    AppendInstruction(MakeADDExtendedRegister32Bit(regDest, regBase, regIndex), 0);
                }

                // regDest = regDest + nOffset
                if (nOffset != 0)
                {
                    CodeAddOffset(regDest, nOffset, regDest);
                }
                return;
            }
            else if (nOffset != 0)
            {
                CodeAddOffset(regBase, nOffset, regDest);
                return;
            }

            // neither nScale nor nOffset are used
            CodeMove(regBase, regDest);
        }

        // IMisalignedAccess interface
        public void CodeLoadMisaligned(TypeClass tcOrig, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDestOrig, int nScale)
        {
            // Collapses base, index, offset and scale into one address in regTemp, so the
            // byte-wise loader only needs byte offsets from that address.
            IRegister regTemp = AllocateGPRegister();
            CodeLoadAddress(RegBase, RegIndex, nOffset, regTemp, nScale);
            IRegister regDestSaved = RegDestOrig;
            TypeClass tcOrigSaved = tcOrig;
            bool isRealNotation = IsReal(tcOrig);
            // The byte loop builds the value in a general-purpose register, so real types are
            // loaded as a same-size unsigned integer (LREAL as UInt64, other reals as UInt32) and
            // then moved to the FPU destination.
            if (isRealNotation)
            {
                Assert(regDestSaved.Type == RegisterType.eRegister_FPU, "Invalid register type");
                if (tcOrig == TypeClass.eTypeClass_LREAL)
                {
                    tcOrig = TypeClass.eTypeClass_UInt64;
                }
                else
                {
                    tcOrig = TypeClass.eTypeClass_UInt32;
                }
                RegDestOrig = AllocateGPRegister();
            }

            CodeLoadMisaligned(tcOrig, regTemp, RegDestOrig);
            if (isRealNotation)
            {
                // The flag decides whether CodeMoveToFPU receives the integer type class of the
                // loaded bits or the original real type class.
                if (bVersionGreaterEqualV351540)
                {
                    // Cast to 32 Bit using double register means that the interpretation of 64 bits is changed. 
                    // This results e.g. in some incorrect code for absolute arithmetics.
                    // Therefore the integer data type of the loaded bits is used for moving.
                    CodeMoveToFPU(RegDestOrig, regDestSaved, tcOrig);
                }
                else
                {
                    CodeMoveToFPU(RegDestOrig, regDestSaved, tcOrigSaved);
                }
                FreeRegister(RegDestOrig); 
            }
            FreeRegister(regTemp);
        }

        /// <summary>
        /// Builds the value one byte at a time so no access needs alignment. Byte i counted from
        /// the least significant end is read at offset i, or at nTypeSize-1-i when
        /// MotorolaByteOrder is set, then shifted left by 8*i and ORed into regDest. regDest is
        /// written by the first load while regBase is still needed, hence the inequality assertion.
        /// </summary>
        private void CodeLoadMisaligned(TypeClass tc, IRegister regBase, IRegister regDest)
        {
            Assert(regBase != regDest, "Invalid misaligned load");
            Assert(regDest.Type == RegisterType.eRegister_GP, "Invalid register type");

            bool bSigned = IsSigned(tc);
            int nTypeSize = GetTypeSize(tc);
            Assert(nTypeSize > 0 && nTypeSize <= 8, "Invalid misaligned load");
            int nOffsetCurrent = 0;
            if (MotorolaByteOrder == true)
            {
                nOffsetCurrent = nTypeSize - 1;
            }

            IRegister regTemp = AllocateGPRegister();

            // use unsigned char to load first value
            CodeLoad(TypeClass.eTypeClass_UInt8, regBase, null, nOffsetCurrent, regDest, -1);

            for (int i = 1; i < nTypeSize; ++i)
            {
                // adjust offset
                if (MotorolaByteOrder == true)
                {
                    --nOffsetCurrent;
                }
                else
                {
                    ++nOffsetCurrent;
                }

                // assign correct type class
                TypeClass tc2 = TypeClass.eTypeClass_UInt8;
                // Only the most significant byte is loaded signed, so its sign extension fills the
                // upper bits after the shift. For SInt16 bytes 0x80 and 0xFF this gives 0x80 OR
                // (-1 << 8), which is -128.
                if (bSigned == true && i == nTypeSize - 1)
                {
                    tc2 = TypeClass.eTypeClass_SInt8;
                }

                CodeLoad(tc2, regBase, null, nOffsetCurrent, regTemp, -1);
                // The width flag passed to the OR comes from IsLType(tc) and is the same for every
                // iteration.
                AppendInstruction(MakeLogicalShiftedRegister(Operator.eOperator_Or, regDest, regTemp, regDest, IsLType(tc), (uint)(8 * i)), 0);
            }

            FreeRegister(regTemp);
        }

        /// <summary>
        /// Computes the address into regTemp, just as the misaligned load does. A real-typed source
        /// is first copied out of the FPU into a GP register using its own type class. The byte
        /// store uses tcOrig unchanged, which only affects the byte count taken from GetTypeSize.
        /// </summary>
        public void CodeStoreMisaligned(TypeClass tcOrig, IRegister regBase, IRegister regIndex, int nOffset, IRegister regSrcOrig, int nScale)
        {
            IRegister regTemp = AllocateGPRegister();
            CodeLoadAddress(regBase, regIndex, nOffset, regTemp, nScale);
            IRegister regSrcSaved = regSrcOrig;
            TypeClass tcOrigSaved = tcOrig;
            bool isRealNotation = IsReal(tcOrig);
            if (isRealNotation)
            {
                Assert(regSrcSaved.Type == RegisterType.eRegister_FPU, "Invalid register type");
                regSrcOrig = AllocateGPRegister();
                CodeMoveToGPR(regSrcSaved, regSrcOrig, tcOrigSaved);
            }
            CodeStoreMisaligned(tcOrig, regTemp, regSrcOrig);
            if (isRealNotation)
            {
                FreeRegister(regSrcOrig); 
            }
            FreeRegister(regTemp);
        }

        /// <summary>
        /// Works on a copy in regTemp so regSrc keeps its value. Each UInt8 store writes only the
        /// low byte, and the copy is then shifted right by 8 for the next one. For 0x11223344 in
        /// little-endian order, offsets 0 to 3 receive 44, 33, 22, 11; MotorolaByteOrder reverses
        /// the offsets.
        /// </summary>
        private void CodeStoreMisaligned(TypeClass tc, IRegister regBase, IRegister regSrc)
        {
            Assert(regBase != regSrc, "Invalid misaligned store");
            Assert(regSrc.Type == RegisterType.eRegister_GP, "Invalid register type");

            int nTypeSize = GetTypeSize(tc);
            Assert(nTypeSize > 0 && nTypeSize <= 8, "Invalid misaligned load");
            IRegister regTemp = AllocateGPRegister();
            int nOffsetCurrent = 0;
            if (MotorolaByteOrder == true)
            {
                nOffsetCurrent = nTypeSize - 1;
            }

            CodeMove(regSrc, regTemp);
            // store first element and shift back
            CodeStore(TypeClass.eTypeClass_UInt8, regBase, null, nOffsetCurrent, regTemp, -1);
            for (int i = 1; i < nTypeSize; ++i)
            {
                // adjust offset
                if (MotorolaByteOrder == true)
                {
                    --nOffsetCurrent;
                }
                else
                {
                    ++nOffsetCurrent;
                }
                // The shift is redone before every store after the first; the width flag comes
                // from IsLType(tc), as in the load loop.
                AppendInstruction(MakeShiftImmediate(regTemp, regTemp, 8, false, false, IsLType(tc)), 0);
                CodeStore(TypeClass.eTypeClass_UInt8, regBase, null, nOffsetCurrent, regTemp, -1);
            }

            FreeRegister(regTemp);
        }

        /// <summary>
        /// First tries CodeOperatorConst for an immediate add. Only if that returns false does it
        /// load the offset into a temporary and emit a register ADD. Callers must skip zero
        /// offsets, since a zero offset fails the assertion.
        /// </summary>
        private void CodeAddOffset(IRegister regOp1, int nOffset, IRegister regDest)
        {
            Assert(nOffset != 0, "Unexpected immediate value!");

            if (!CodeOperatorConst(Operator.eOperator_Add, TypeClass.eTypeClass_SInt64, regOp1, nOffset, ref regDest, false))
            {
                IRegister regTemp = AllocateGPRegister();
                CodeLoadConstant(nOffset, TypeClass.eTypeClass_SInt32, regTemp);

                AppendInstruction(MakeADDExtendedRegister32Bit(regDest, regOp1, regTemp), 0);
                FreeRegister(regTemp);
            }
        }

        /// <summary>
        /// Sizes 0 and 1 emit an extra bit-field insert with arguments 8,8 before the 16,16 insert.
        /// Size 2 emits only the 16,16 insert, so the 16,16 insert is emitted for every accepted
        /// size.
        /// </summary>
        public void CodeMaskRegister(IRegister reg, IRegister regDest, int nSize)
        {
            Assert(nSize == 0 || nSize == 1 || nSize == 2, "Invalid type size");

            // https://developer.arm.com/docs/dui0802/latest/using-gnu-bfi-bfc-bfxil
            if (nSize == 0 || nSize == 1)
            {
                AppendInstruction(MakeBitFieldInsert(reg, regDest, 8, 8, false), 0);
            }
            AppendInstruction(MakeBitFieldInsert(reg, regDest, 16, 16, false), 0);
        }
    }
}
