/*
 * Emits ARM floating-point machine code as 32-bit instruction words. Each method builds a word
 * from MakeEmptyInstruction, which carries the condition code, then fills bit fields through
 * BitHelper, SetPQRS, SetPrecision and SetFPUReg, and appends the word with AppendInstruction.
 * Comparisons emit a compare, then the FMSTAT word that copies the FPU flags to the CPU flags,
 * then conditional moves that turn those flags into a 0/1 or min/max result. CodeFPUConvert chains
 * CodeMoveGPRToFPU, CodeMoveFPUToGPR and CodeFPUOperatorConst, allocating and freeing registers as
 * a value changes class.
 */
#define DEBUG
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Util;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeARM
{
    public partial class ARM : IRiscBackEnd9, IRiscBackEnd8, IRiscBackEnd7, IRiscBackEnd6, IRiscBackEnd5, IRiscBackEnd4, IRiscBackEnd3, IRiscBackEnd2, IRiscBackEnd, IRiscBackEndDirectCall,
        IRiscBackEndDisassembler, IRiscBackEndExceptionInfo, ICPPCompatibleBackEnd, IRiscBackEndMisalignedAccess, ITryCatchBackEnd, IAtomicLoadStore64BackEnd
    {
        /// <summary>
        /// Encodes one FPU operation on Reg1 and, for binary operators and comparisons, Reg2,
        /// writing to RegDest. For Min and Max RegDest must be set; for comparisons it is optional.
        /// Both input registers must be FPU registers, and tc must be a type for which bFPU holds.
        /// Unsupported operators only trigger an Assert and emit nothing for that branch.
        /// </summary>
        private void CodeFPUOperator(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, IRegister RegDest)
        {
            Assert(Reg1.Type == RegisterType.FPU, "Wrong register type");
            if (Reg2 != null)
            {
                Assert(Reg2.Type == RegisterType.FPU, "Wrong register type");
            }
            Assert(bFPU(tc), "FPU type not supported");

            // The word starts with the always-execute condition; bits 24 to 27 set to 0xE mark it
            // as an FPU data-processing word, and every case below adds fields to this same value.
            uint uiInstruction = MakeEmptyInstruction(SA_COP_AL);
            BitHelper.SetBits(ref uiInstruction, 24, 4, 0xE); // FPU instruction

            // These are declared once here because the nested switch branches below share them.
            byte byCOP, byCOPInverse;
            uint uiCOP, uiRegNum, uiInstructionEq;
            switch (op)
            {
                // basic binary operators
                case Operator.Add:
                case Operator.Sub:
                case Operator.Mul:
                case Operator.Div:
                case Operator.AddAssign:
                case Operator.SubAssign:
                case Operator.MulAssign:
                case Operator.DivAssign:
                    // All four binary operators share the precision and three register fields;
                    // only the PQRS opcode differs. The Assign variants encode the same way,
                    // because the caller chooses RegDest.
                    SetPrecision(ref uiInstruction, tc);
                    SetFPUReg(ref uiInstruction, RegDest, tc, FPURegister.Fd);
                    SetFPUReg(ref uiInstruction, Reg1, tc, FPURegister.Fn);
                    SetFPUReg(ref uiInstruction, Reg2, tc, FPURegister.Fm);
                    switch (op)
                    {
                        case Operator.Add:
                        case Operator.AddAssign:
                            SetPQRS(ref uiInstruction, 6); // FADD
                            break;
                        case Operator.Sub:
                        case Operator.SubAssign:
                            SetPQRS(ref uiInstruction, 7); // FSUB
                            break;
                        case Operator.Mul:
                        case Operator.MulAssign:
                            SetPQRS(ref uiInstruction, 4); // FMUL
                            break;
                        case Operator.Div:
                        case Operator.DivAssign:
                            SetPQRS(ref uiInstruction, 8); // FDIV
                            break;
                        default:
                            Assert(false, "Invalid FPU operation");
                            break;
                    }
                    AppendInstruction(uiInstruction);
                    break;
                // basic unary operators
                case Operator.Abs:
                case Operator.Sqrt:
                case Operator.Min:
                case Operator.Max:
                // conditions
                case Operator.Equal:
                case Operator.NotEqual:
                case Operator.Greater:
                case Operator.GreaterOrEqual:
                case Operator.Less:
                case Operator.LessOrEqual:
                case Operator.CmpEqual:
                case Operator.CmpNotEqual:
                case Operator.CmpGreater:
                case Operator.CmpGreaterOrEqual:
                case Operator.CmpLess:
                case Operator.CmpLessOrEqual:
                    // Unary operations and comparisons all use PQRS 0xF; bit 7 and bits 16 to 19
                    // then select the actual operation inside that group.
                    SetPrecision(ref uiInstruction, tc);
                    SetPQRS(ref uiInstruction, 0xF);
                    switch (op)
                    {
                        case Operator.Sqrt:
                            BitHelper.SetBit(ref uiInstruction, 7, true);
                            BitHelper.SetBits(ref uiInstruction, 16, 4, 0x1); // FSQRT
                            // Unary operations use only Fd and Fm, so Reg2 is ignored even when it
                            // is passed in.
                            SetFPUReg(ref uiInstruction, RegDest, tc, FPURegister.Fd);
                            SetFPUReg(ref uiInstruction, Reg1, tc, FPURegister.Fm);
                            AppendInstruction(uiInstruction);
                            break;
                        case Operator.Abs:
                            BitHelper.SetBit(ref uiInstruction, 7, true);
                            BitHelper.SetBits(ref uiInstruction, 16, 4, 0x0); // FABS
                            SetFPUReg(ref uiInstruction, RegDest, tc, FPURegister.Fd);
                            SetFPUReg(ref uiInstruction, Reg1, tc, FPURegister.Fm);
                            AppendInstruction(uiInstruction);
                            break;
                        case Operator.Min:
                        case Operator.Max:
                        case Operator.Equal:
                        case Operator.NotEqual:
                        case Operator.Greater:
                        case Operator.GreaterOrEqual:
                        case Operator.Less:
                        case Operator.LessOrEqual:
                        case Operator.CmpEqual:
                        case Operator.CmpNotEqual:
                        case Operator.CmpGreater:
                        case Operator.CmpGreaterOrEqual:
                        case Operator.CmpLess:
                        case Operator.CmpLessOrEqual:
                            // Min and Max reach this branch too: they are built as a compare
                            // followed by conditional moves, not as a single FPU instruction.
                            BitHelper.SetBit(ref uiInstruction, 7, false);
                            BitHelper.SetBits(ref uiInstruction, 16, 4, 0x4); // FCMP
                            // For the compare, Reg1 goes into the Fd field and Reg2 into Fm, so
                            // the flags describe Reg1 relative to Reg2, which is what the
                            // conditions chosen below expect.
                            SetFPUReg(ref uiInstruction, Reg1, tc, FPURegister.Fd);
                            SetFPUReg(ref uiInstruction, Reg2, tc, FPURegister.Fm);
                            AppendInstruction(uiInstruction);

                            // The FMSTAT word must follow the compare, because the conditional
                            // instructions that come after it test the CPU flags, not the FPU
                            // status.
                            uiInstruction = MakeEmptyInstruction(SA_COP_AL);
                            BitHelper.SetBits(ref uiInstruction, 8, 20, 0xEF1FA); // FMSTAT: copy FPU flags to CPU flags
                            BitHelper.SetBit(ref uiInstruction, 4, true);
                            AppendInstruction(uiInstruction);

                            // Every operator that reaches this point sets both codes in the switch
                            // below; the zero start only satisfies definite assignment.
                            byCOP = 0;
                            byCOPInverse = 0;
                            switch (op)
                            {
                                case Operator.Equal:
                                case Operator.CmpEqual:
                                    byCOP = SA_COP_EQ;
                                    byCOPInverse = SA_COP_NE;
                                    break;
                                case Operator.NotEqual:
                                case Operator.CmpNotEqual:
                                    byCOP = SA_COP_NE;
                                    byCOPInverse = SA_COP_EQ;
                                    break;
                                // Max uses GT: with Reg1 = 3 and Reg2 = 5, GT is false and its
                                // inverse LE is true, so only the second CodeMove runs and RegDest
                                // gets 5.
                                case Operator.Max:
                                case Operator.Greater:
                                case Operator.CmpGreater:
                                    byCOP = SA_COP_GT;
                                    byCOPInverse = SA_COP_LE;
                                    break;
                                case Operator.GreaterOrEqual:
                                case Operator.CmpGreaterOrEqual:
                                    byCOP = SA_COP_GE;
                                    byCOPInverse = SA_COP_LT;
                                    break;
                                // Min uses LT the same way: the smaller of Reg1 and Reg2 is moved
                                // under LT or GE.
                                case Operator.Min:
                                case Operator.Less:
                                case Operator.CmpLess:
                                    byCOP = SA_COP_LT;
                                    byCOPInverse = SA_COP_GE;
                                    break;
                                case Operator.LessOrEqual:
                                case Operator.CmpLessOrEqual:
                                    byCOP = SA_COP_LE;
                                    byCOPInverse = SA_COP_GT;
                                    break;
                            }
                            // The two moves have complementary conditions, so exactly one of them
                            // runs. When the operands are equal, GT and LT are both false, and the
                            // inverse move copies Reg2.
                            if (op == Operator.Max || op == Operator.Min)
                            {
                                CodeMove(byCOP, Reg1, RegDest);
                                CodeMove(byCOPInverse, Reg2, RegDest);
                            }
                            else if (RegDest != null)
                            {
                                // When RegDest is null, only the flags are set and no register is
                                // written. Otherwise MakeEmptyInstruction(byCOP) supplies the
                                // condition, RegDest.Num << 12 puts the register in bits 12 to 15,
                                // and the constant ORed in supplies the rest of the word.
                                uiCOP = MakeEmptyInstruction(byCOP);
                                uiRegNum = RegDest.Num << 12;
                                uiInstructionEq = 0x03A00001;
                                AppendInstruction(uiCOP | uiRegNum | uiInstructionEq); // setze auf 1
                                // The second move uses the inverse condition, so the register ends
                                // up as exactly 1 or 0, whatever it held before.
                                uiCOP = MakeEmptyInstruction(byCOPInverse);
                                uiInstructionEq = 0x03A00000;
                                AppendInstruction(uiCOP | uiRegNum | uiInstructionEq); // setze auf 0
                            }
                            break;
                        default:
                            Assert(false, "Invalid FPU operation");
                            break;
                    }
                    break;
                default:
                    Assert(false, "Invalid FPU operation");
                    break;
            }
        }

        // tries to code Reg1 operator tc(union) - returns false if unsuccesfull
        public bool CodeFPUOperatorConst(Operator op, TypeClass tc, IRegister Reg1, Int64Union union, IRegister RegDest, bool bOp1IsConst)
        {
            // Handles only comparisons against a constant equal to zero, using the FPU's
            // compare-with-zero form so the constant never has to be loaded. Any other constant or
            // operator returns false without emitting code, and the caller must then take another
            // path. bOp1IsConst says whether the constant was the left operand.
            Assert(Adapter.IsReal(tc), "Real expected");
            Assert(Reg1.Type == RegisterType.FPU, "Wrong register type");
            Assert(bFPU(tc), "FPU type not supported");
            switch (op)
            {
                // conditions
                case Operator.Equal:
                case Operator.NotEqual:
                case Operator.Greater:
                case Operator.GreaterOrEqual:
                case Operator.Less:
                case Operator.LessOrEqual:
                case Operator.CmpEqual:
                case Operator.CmpNotEqual:
                case Operator.CmpGreater:
                case Operator.CmpGreaterOrEqual:
                case Operator.CmpLess:
                case Operator.CmpLessOrEqual:
                    // The zero test reads the union field that matches the precision: m_float for
                    // Real, m_double otherwise. Because -0.0 == 0 is true, a negative zero is also
                    // accepted.
                    if (tc == TypeClass.Real)
                    {
                        if (union.m_float != 0)
                            return false;
                    }
                    else
                    {
                        if (union.m_double != 0)
                            return false;
                    }
                    uint uiInstruction = MakeEmptyInstruction(SA_COP_AL);
                    // These fields together encode the compare-with-zero form; Reg1 sits in the Fd
                    // field and no Fm operand is encoded.
                    BitHelper.SetBits(ref uiInstruction, 23, 5, 29);    // operation 29
                    BitHelper.SetBits(ref uiInstruction, 16, 6, 53);    // operation 53 = compare to zero
                    SetFPUReg(ref uiInstruction, Reg1, tc, FPURegister.Fd);
                    SetPrecision(ref uiInstruction, tc);
                    BitHelper.SetBits(ref uiInstruction, 4, 4, 4);    // operation 4
                    AppendInstruction(uiInstruction);

                    // The flags are copied to the CPU just as in CodeFPUOperator, so the
                    // conditional moves below can test them.
                    uiInstruction = MakeEmptyInstruction(SA_COP_AL);
                    BitHelper.SetBits(ref uiInstruction, 8, 20, 0xEF1FA); // FMSTAT: copy FPU flags to CPU flags
                    BitHelper.SetBit(ref uiInstruction, 4, true);
                    AppendInstruction(uiInstruction);

                    // cond. code
                    byte byCOP = 0, byCOPInverse = 0;
                    switch (op)
                    {
                        case Operator.Equal:
                        case Operator.CmpEqual:
                            byCOP = SA_COP_EQ;
                            byCOPInverse = SA_COP_NE;
                            break;
                        case Operator.NotEqual:
                        case Operator.CmpNotEqual:
                            byCOP = SA_COP_NE;
                            byCOPInverse = SA_COP_EQ;
                            break;
                        // If the constant is the left operand, the relation is mirrored: 0 > x
                        // holds exactly when x < 0, so Greater becomes LT and its inverse GE.
                        // Equal and NotEqual are symmetric and need no swap.
                        case Operator.Greater:
                        case Operator.CmpGreater:
                            byCOP = bOp1IsConst ? SA_COP_LT : SA_COP_GT;
                            byCOPInverse = bOp1IsConst ? SA_COP_GE : SA_COP_LE;
                            break;
                        case Operator.GreaterOrEqual:
                        case Operator.CmpGreaterOrEqual:
                            byCOP = bOp1IsConst ? SA_COP_LE : SA_COP_GE;
                            byCOPInverse = bOp1IsConst ? SA_COP_GT : SA_COP_LT;
                            break;
                        case Operator.Less:
                        case Operator.CmpLess:
                            byCOP = bOp1IsConst ? SA_COP_GT : SA_COP_LT;
                            byCOPInverse = bOp1IsConst ? SA_COP_LE : SA_COP_GE;
                            break;
                        case Operator.LessOrEqual:
                        case Operator.CmpLessOrEqual:
                            byCOP = bOp1IsConst ? SA_COP_GE : SA_COP_LE;
                            byCOPInverse = bOp1IsConst ? SA_COP_LT : SA_COP_GT;
                            break;
                    }

                    // The result is materialised the same way as in CodeFPUOperator: a mov of 1
                    // under byCOP and a mov of 0 under the inverse condition. With a null RegDest,
                    // only the flags are left set.
                    if (RegDest != null)
                    {
                        uint uiCOP = MakeEmptyInstruction(byCOP);
                        uint uiRegNum = RegDest.Num << 12;
                        uint uiInstructionEq = 0x03A00001;
                        AppendInstruction(uiCOP | uiRegNum | uiInstructionEq); // setze auf 1
                        uiCOP = MakeEmptyInstruction(byCOPInverse);
                        uiInstructionEq = 0x03A00000;
                        AppendInstruction(uiCOP | uiRegNum | uiInstructionEq); // setze auf 0
                    }
                    return true;
            }
            // Arithmetic and other non-comparison operators fall through to here; false tells the
            // caller nothing was emitted.
            return false;
        }

        /// <summary>
        /// Copies the raw 32 bits of a GPR into an FPU register without any numeric conversion;
        /// CodeFPUConvert then converts those bits in place.
        /// </summary>
        private void CodeMoveGPRToFPU(IRegister RegGPRSrc, IRegister RegFPUDest)
        {
            Assert(RegGPRSrc.Type == RegisterType.GPR, "GPR register expected");
            Assert(RegFPUDest.Type == RegisterType.FPU, "FPU register expected");

            uint uiInstruction = MakeEmptyInstruction(SA_COP_AL);
            SetPrecision(ref uiInstruction, TypeClass.Real);
            BitHelper.SetBits(ref uiInstruction, 24, 4, 0xE); // FPU instruction
            // Bit 20 is the field that differs from CodeMoveFPUToGPR, where it is set; here it is
            // cleared, selecting the GPR-to-FPU direction.
            BitHelper.SetBits(ref uiInstruction, 21, 3, 0);
            BitHelper.SetBit(ref uiInstruction, 20, false);
            // PartnerReg is cleared only while the register field is encoded, so SetFPUReg sees a
            // plain single register with TypeClass.Real. It is then restored, so the destination
            // keeps its pairing for the caller.
            var regDestPartner = RegFPUDest.PartnerReg;
            RegFPUDest.PartnerReg = null;
            SetFPUReg(ref uiInstruction, RegFPUDest, TypeClass.Real, FPURegister.Fn);
            RegFPUDest.PartnerReg = regDestPartner;
            // The core register number goes into bits 12 to 15.
            BitHelper.SetBits(ref uiInstruction, 12, 4, RegGPRSrc.Num);
            BitHelper.SetBits(ref uiInstruction, 4, 3, 1); // unknown value
            AppendInstruction(uiInstruction);
        }

        /// <summary>
        /// Copies the raw 32 bits of an FPU register into a GPR. Unlike CodeMoveGPRToFPU, it
        /// encodes the FPU register with its PartnerReg as it is.
        /// </summary>
        private void CodeMoveFPUToGPR(IRegister RegFPUSrc, IRegister RegGPRDest)
        {
            Assert(RegGPRDest.Type == RegisterType.GPR, "GPR register expected");
            Assert(RegFPUSrc.Type == RegisterType.FPU, "FPU register expected");

            uint uiInstruction = MakeEmptyInstruction(SA_COP_AL);
            SetPrecision(ref uiInstruction, TypeClass.Real);
            BitHelper.SetBits(ref uiInstruction, 24, 4, 0xE); // FPU instruction
            BitHelper.SetBits(ref uiInstruction, 21, 3, 0);
            BitHelper.SetBit(ref uiInstruction, 20, true);
            SetFPUReg(ref uiInstruction, RegFPUSrc, TypeClass.Real, FPURegister.Fn);
            BitHelper.SetBits(ref uiInstruction, 12, 4, RegGPRDest.Num);
            BitHelper.SetBits(ref uiInstruction, 4, 3, 1); // unknown value
            AppendInstruction(uiInstruction);
        }

        /// <summary>
        /// Converts the value in RegSrc from tcFrom to tcTo and returns the register that holds the
        /// result. This may be a new register, in which case RegSrc has been freed, so callers must
        /// use the return value. Conversions involving LInteger types are excluded by an Assert,
        /// and equal types return RegSrc unchanged with no code emitted.
        /// </summary>
        private IRegister CodeFPUConvert(IRegister RegSrc, TypeClass tcFrom, TypeClass tcTo, bool bImplicit)
        {
            Assert(Adapter.IsReal(tcFrom) || Adapter.IsReal(tcTo), "Real conversion expected");
            Assert(Adapter.IsLInteger(tcFrom) == false && Adapter.IsLInteger(tcTo) == false, "Needs external function call");
            if (tcFrom == tcTo)
                return RegSrc;

            uint uiInstruction = MakeEmptyInstruction(SA_COP_AL);
            BitHelper.SetBits(ref uiInstruction, 24, 4, 0xE); // FPU instruction
            SetPQRS(ref uiInstruction, 0xF);
            // Real to LReal: the source is encoded into Fm before it is freed, so the field stays
            // correct even if AllocateRegister hands back an overlapping register for the wider
            // result.
            if (tcFrom == TypeClass.Real && tcTo == TypeClass.LReal)
            {
                SetPrecision(ref uiInstruction, tcFrom);
                BitHelper.SetBit(ref uiInstruction, 7, true); // constant
                BitHelper.SetBits(ref uiInstruction, 16, 4, 7); // value for conversion
                SetFPUReg(ref uiInstruction, RegSrc, TypeClass.Real, FPURegister.Fm);
                FreeRegister(RegSrc);
                RegSrc = AllocateRegister(TypeClass.LReal);
                SetFPUReg(ref uiInstruction, RegSrc, TypeClass.LReal, FPURegister.Fd);
                AppendInstruction(uiInstruction);
                return RegSrc;
            }

            // LReal to Real mirrors the case above. SetPrecision uses tcFrom because the precision
            // field describes the source operand of this conversion.
            if (tcFrom == TypeClass.LReal && tcTo == TypeClass.Real)
            {
                SetPrecision(ref uiInstruction, tcFrom);
                BitHelper.SetBit(ref uiInstruction, 7, true); // constant
                BitHelper.SetBits(ref uiInstruction, 16, 4, 7); // value for conversion
                SetFPUReg(ref uiInstruction, RegSrc, TypeClass.LReal, FPURegister.Fm);
                FreeRegister(RegSrc);
                RegSrc = AllocateRegister(TypeClass.Real);
                SetFPUReg(ref uiInstruction, RegSrc, TypeClass.Real, FPURegister.Fd);
                AppendInstruction(uiInstruction);
                return RegSrc;
            }

            switch (tcTo)
            {
                case TypeClass.Real:
                case TypeClass.LReal:
                    switch (tcFrom)
                    {
                        // its an integer
                        case TypeClass.Bool:
                        case TypeClass.Bit:
                        case TypeClass.Byte:
                        case TypeClass.Word:
                        case TypeClass.DWord:
                        case TypeClass.SInt:
                        case TypeClass.Int:
                        case TypeClass.DInt:
                        case TypeClass.USInt:
                        case TypeClass.UInt:
                        case TypeClass.UDInt:
                        case TypeClass.Time:
                        case TypeClass.Date:
                        case TypeClass.DateAndTime:
                        case TypeClass.TimeOfDay:
                        case TypeClass.Reference:
                        case TypeClass.Enum:
                            // Integer-like sources first have their bits moved into a new FPU
                            // register of the target type. The GPR is then freed, and the
                            // conversion runs in place on the FPU register.
                            IRegister RegNewFPU = AllocateRegister(tcTo);
                            CodeMoveGPRToFPU(RegSrc, RegNewFPU);
                            FreeRegister(RegSrc);
                            RegSrc = RegNewFPU;
                            SetPrecision(ref uiInstruction, tcTo);
                            BitHelper.SetBits(ref uiInstruction, 16, 4, 8);
                            // Bit 7 tells the conversion whether the integer bits are signed, so a
                            // UDInt with its top bit set is read as a large positive value, not a
                            // negative one.
                            if (Adapter.IsSigned(tcFrom))
                                BitHelper.SetBit(ref uiInstruction, 7, true);
                            else
                                BitHelper.SetBit(ref uiInstruction, 7, false);
                            // The source field is encoded as a single Real register without its
                            // partner, because the moved integer occupies only 32 bits. The
                            // destination field is then encoded with tcTo, so an LReal result can
                            // use the full pair.
                            var regSrcPartner = RegSrc.PartnerReg;
                            RegSrc.PartnerReg = null;
                            SetFPUReg(ref uiInstruction, RegSrc, TypeClass.Real, FPURegister.Fm);
                            RegSrc.PartnerReg = regSrcPartner;
                            SetFPUReg(ref uiInstruction, RegSrc, tcTo, FPURegister.Fd);
                            AppendInstruction(uiInstruction);
                            break;
                        default:
                            Assert(false, "Unsupported conversion!");
                            break;
                    }
                    break;
                case TypeClass.Bool:
                case TypeClass.Bit:
                case TypeClass.Byte:
                case TypeClass.Word:
                case TypeClass.DWord:
                case TypeClass.SInt:
                case TypeClass.Int:
                case TypeClass.DInt:
                case TypeClass.USInt:
                case TypeClass.UInt:
                case TypeClass.UDInt:
                case TypeClass.Time:
                case TypeClass.Date:
                case TypeClass.DateAndTime:
                case TypeClass.TimeOfDay:
                case TypeClass.Reference:
                case TypeClass.Enum:
                    switch (tcFrom)
                    {
                        // its an float
                        case TypeClass.Real:
                        case TypeClass.LReal:
                            if (tcTo == TypeClass.Bool || tcTo == TypeClass.Bit)
                            {
                                // On this version path, a float-to-Bool conversion is a NotEqual
                                // compare against a zero constant, which writes 1 or 0 straight
                                // into the new register. The break skips the truncating conversion
                                // below.
                                if (bVersionGreaterEqualV35700)
                                {
                                    // boolean result: compare against zero
                                    IRegister RegNew = AllocateRegister(tcTo);
                                    CodeFPUOperatorConst(Operator.NotEqual, tcFrom, RegSrc, Int64Union.Empty(), RegNew, false);
                                    FreeRegister(RegSrc);
                                    RegSrc = RegNew;
                                    break;
                                }
                            }

                            // Float to integer: bits 16 to 19 select the signed (13) or unsigned
                            // (12) conversion according to the target type, and the source is
                            // encoded with its own precision.
                            SetPrecision(ref uiInstruction, tcFrom);
                            BitHelper.SetBit(ref uiInstruction, 7, false);
                            if (Adapter.IsSigned(tcTo))
                                BitHelper.SetBits(ref uiInstruction, 16, 4, 13); // value for conversion
                            else
                                BitHelper.SetBits(ref uiInstruction, 16, 4, 12); // value for conversion
                            SetFPUReg(ref uiInstruction, RegSrc, tcFrom, FPURegister.Fm);
                            // The conversion writes its result back into the source register as a
                            // single 32-bit slot, which is then copied to a newly allocated GPR;
                            // that GPR becomes the returned register.
                            FreeRegister(RegSrc);
                            RegSrc.PartnerReg = null;
                            SetFPUReg(ref uiInstruction, RegSrc, TypeClass.Real, FPURegister.Fd);
                            AppendInstruction(uiInstruction);
                            IRegister RegNewGPR = AllocateRegister(tcTo);
                            CodeMoveFPUToGPR(RegSrc, RegNewGPR);
                            RegSrc = RegNewGPR;

                            // After the integer conversion, any nonzero value is forced to 1 and
                            // zero stays 0. For example, 5.0 converts to 5 and becomes 1.
                            if (tcTo == TypeClass.Bool || tcTo == TypeClass.Bit)
                            {
                                // normalize to boolean: movs REG, REG; movne REG, 1
                                uint uiCommand = MakeEmptyInstruction(SA_COP_AL);
                                // This fills the opcode bits and uses RegSrc.Num as both source
                                // (bits 0 to 3) and destination (bits 12 to 15), giving a move
                                // that only sets the flags.
                                uiCommand = InsertBits(uiCommand, 27, 20, 5);
                                uiCommand = InsertBits(uiCommand, RegSrc.Num, 0, 4);
                                uiCommand = InsertBits(uiCommand, RegSrc.Num, 12, 4);
                                AppendInstruction(uiCommand);

                                // The following mov of 1 runs only under NE, that is, only when
                                // the flag-setting move saw a nonzero value.
                                uiCommand = MakeEmptyInstruction(SA_COP_NE);
                                uint uiRegDest = RegSrc.Num << 12;
                                uint uiInstruction2 = 0x03A00001; // mov REG, 1
                                AppendInstruction(uiCommand | uiRegDest | uiInstruction2);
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

        #region Coding Methods
        /// <summary>
        /// Spreads the 4-bit opcode byPQRS across instruction bits 23, 21, 20 and 6. For example, 6
        /// (binary 0110) sets bits 21 and 20 and clears 23 and 6, 8 sets only bit 23, and 0xF sets
        /// all four.
        /// </summary>
        private void SetPQRS(ref uint uiInstruction, byte byPQRS)
        {
            BitHelper.SetBit(ref uiInstruction, 23, (byPQRS & 8) != 0 ? true : false);
            BitHelper.SetBit(ref uiInstruction, 21, (byPQRS & 4) != 0 ? true : false);
            BitHelper.SetBit(ref uiInstruction, 20, (byPQRS & 2) != 0 ? true : false);
            BitHelper.SetBit(ref uiInstruction, 6, (byPQRS & 1) != 0 ? true : false);
        }

        /// <summary>
        /// Writes the precision into bits 8 to 11: 0xA for Real, and 0xB for any other type that
        /// passes bFPU. For types that fail bFPU it returns without writing, so the field keeps
        /// whatever the caller put there.
        /// </summary>
        private void SetPrecision(ref uint uiInstruction, TypeClass tc)
        {
            if (bFPU(tc) == false)
                return;
            if (tc == TypeClass.Real)
                BitHelper.SetBits(ref uiInstruction, 8, 4, 0xA); // FPU single 
            else
                BitHelper.SetBits(ref uiInstruction, 8, 4, 0xB); // FPU double
        }
        #endregion
    }
}
