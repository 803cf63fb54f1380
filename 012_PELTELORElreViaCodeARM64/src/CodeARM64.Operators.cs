/*
 * Emits AArch64 machine words for the language's operators on register operands, as one part of
 * the CodeARM64 backend. CodeOperator handles a memory barrier and __GetLTick first. It then hands
 * floating-point types and Trunc to CodeFPUOperator and dispatches the remaining integer operators
 * by type width. Most cases fill bit fields of a 32-bit instruction word with
 * SetBit/SetBits/SetRn/SetRm/SetRd and pass it to AppendInstruction. Composite cases (Mod, Rol,
 * Abs, the atomics, __GETADR) emit several instructions, call CodeOperator recursively and take
 * scratch registers from AllocateGPRegister, freeing them before returning. The extension helpers
 * re-normalise narrow results, and CodeFPUOperatorConst emits floating comparisons against a 0.0
 * constant.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeARM64
{
    public partial class CodeARM64 : IRiscBackEnd12, IRiscBackEnd11, IRiscBackEnd10, IRiscBackEnd9, IRiscBackEnd8, IRiscBackEnd7, IRiscBackEnd6, IRiscBackEnd5, IRiscBackEnd4, IRiscBackEnd3, IRiscBackEnd2, IRiscBackEnd, IRiscBackEndMisalignedAccess, ITryCatchBackEnd, IRiscBackEndExceptionInfo, IRiscBackEndVectorUnit
    {
        /// <summary>
        /// Writes the result of op on reg1 and reg2 into regDest; unary operators ignore reg2.
        /// Although regDest is passed by ref, no shown case replaces the register object; every
        /// result goes into the register supplied.
        /// </summary>
        public void CodeOperator(PELTELOR.ElreVia.Core.LanguageModel.Operator op, TypeClass tc, IRegister reg1, IRegister reg2, ref IRegister regDest)
        {
            uint instruction;

            // These operators are handled before the real-type test, so they emit the same code
            // whatever tc is.
            switch (op)
            {
                case Operator.__MEMORY_BARRIER:
                    // Data memory barrier over the inner shareable domain; the CRm value set below
                    // makes it order both loads and stores.
                    instruction = 0xD503_30BF;   // dmb
                    // SetBits takes (word, lowest bit, width, value); here it writes the 4-bit CRm
                    // field at bits 8 to 11.
                    SetBits(ref instruction, 8, 4, 11);   // CRm = ISH
                    AppendInstruction(instruction);
                    return;
                case Operator.__GetLTick:
                    // Only raises the assertion; no instruction is emitted for this operator.
                    Assert(false, "__GetLTick not supported");
                    return;
            }

            // handle floating point operands and float to integer conversion separately
            if (this.IsReal(tc) || op == Operator.Trunc)
            {
                // Trunc goes to the FPU path even though tc is an integer type, because its source
                // operand sits in a floating-point register.
                CodeFPUOperator(op, tc, reg1, reg2, regDest);
                return;
            }

            // Selects the sf bit (bit 31) in the integer encodings below: true gives 64-bit
            // X-register forms, false gives 32-bit W-register forms for every narrower type.
            bool is64Bit = this.IsLType(tc);

            switch (op)
            {
                case Operator.__COMPARE_AND_SWAP:
                    {
                        // reg1: address of destination
                        // reg2: value to compare with
                        // regDest: return value
                        Assert(tc == TypeClass.LWORD, "LWORD type expected for operator __COMPARE_AND_SWAP");
                        // On entry regDest holds the value to store, and later it receives the
                        // store status, so it must not alias the address or the comparand.
                        Assert(reg1 != regDest && reg2 != regDest, "Invalid register usage");

                        string labelNotEqual = Adapter.MakeUniqueLabel("CAS_NE");
                        string labelEqualEnd = Adapter.MakeUniqueLabel("CAS_EQ");

                        // Holds the value currently in memory, as read by the exclusive load.
                        var regTempDest = this.AllocateGPRegister();

                        // So that the operation is atomic, a monitor is established at the same time as a load-exclusive from memory
                        AppendInstruction(MakeLoadExclusiveRegister(tc, reg1, regTempDest)); // regTempDest = *reg1

                        // If not, jump to labelNotEqual
                        this.CodeJump(Operator.Unequal, TypeClass.LWORD, reg2, regTempDest, labelNotEqual); // if (reg2 != *reg1) goto labelNotEqual;

                        // values were the same
                        AppendInstruction(MakeStoreExclusiveRegister(tc, regDest, reg1, regDest)); // *reg1 = regDest
                        // The exclusive store writes status 0 on success and 1 on failure;
                        // inverting the lowest bit turns that into 1 only when the swap was
                        // stored. There is no retry, so a lost reservation also ends with 0.
                        this.CodeOperator(Operator.Not, TypeClass.BOOL, regDest, null, ref regDest);  // regDest = NOT status (since regDest contains the store status now)
                        this.CodeJump(labelEqualEnd);

                        // else
                        this.DefineLabel(labelNotEqual);
                        AppendInstruction(MakeStoreExclusiveRegister(tc, reg1, reg1, regTempDest)); // don't change *reg1, free monitor (CLREX would be sufficient, but we are required to use a paired store)
                        this.CodeLoadConstant(0, TypeClass.DWORD, regDest); // return 0 indicating "failure"

                        // block end
                        this.DefineLabel(labelEqualEnd);

                        // Freed only after the join label, because both paths use regTempDest.
                        this.FreeRegister(regTempDest);

                        return;
                    }
                case Operator.TestAndSet: // ARM reference manual A64, 2019-07.Chapter L11.2.289 - L11.2.291
                    {
                        // reg1: address of destination
                        // regDest: return value
                        Assert(tc == TypeClass.DWORD, "DWORD type expected for operator Test_And_Set");
                        // The address register doubles as status and result register, since the
                        // address is no longer needed once the exclusive store has been issued.
                        Assert(reg1 == regDest, "Invalid register usage");

                        IRegister regConstOne = AllocateGPRegister();
                        IRegister regOld = AllocateGPRegister();

                        AppendInstruction(MakeLoadExclusiveRegister(tc, reg1, regOld)); // regOld = *reg1
                        // The constant is loaded after the exclusive load, so that load has
                        // already opened the monitor.
                        this.CodeLoadConstant(1, TypeClass.DWORD, regConstOne);

                        // The store status lands in reg1: 0 on success, 1 on failure.
                        AppendInstruction(MakeStoreExclusiveRegister(tc, reg1, reg1, regConstOne)); // *reg1 = 1
                        // Result = status OR old value. Example: old 0 and store succeeds gives 0;
                        // old 1 gives 1; old 0 but store fails gives 1. Nonzero therefore means
                        // the flag was not freshly acquired.
                        this.CodeOperator(Operator.Or, TypeClass.DWORD, reg1, regOld, ref reg1);

                        this.FreeRegister(regOld);
                        this.FreeRegister(regConstOne);

                        return;
                    }
                case Operator.__XADD:
                    {
                        Assert(tc == TypeClass.DINT, "DINT type expected for operator __XADD");
                        var labelLoop = Adapter.MakeUniqueLabel("__xadd__");
                        // The loop label sits before the exclusive load, so a failed store retries
                        // the whole read-add-write sequence.
                        this.DefineLabel(labelLoop);
                        var regTempDest = this.AllocateGPRegister();
                        var regTempSrc = this.AllocateGPRegister();

                        // So that the operation is atomic, a monitor is established at the same time as a load-exclusive from memory
                        AppendInstruction(MakeLoadExclusiveRegister(tc, reg1, regTempDest)); // regTempDest = *reg1

                        // Keeps the loaded old value, because the add below overwrites
                        // regTempDest.
                        this.CodeMove(regTempDest, regTempSrc);
                        this.CodeOperator(Operator.Add, tc, reg2, regTempDest, ref regTempDest);

                        // Status and value share regTempDest, so after this store it holds the
                        // status (nonzero on failure).
                        AppendInstruction(MakeStoreExclusiveRegister(tc, regTempDest, reg1, regTempDest)); // *(reg1)=regTempDest
                        // Jumps back while the register is nonzero, i.e. until the exclusive store
                        // succeeds; the same nonzero test is used for the divisor in Mod.
                        this.CodeJump(regTempDest, labelLoop, false, false, false);
                        // Fetch-and-add: with *reg1 = 5 and reg2 = 3, memory ends at 8 and regDest
                        // gets 5.
                        this.CodeMove(regTempSrc, regDest); // move the old value to regDest

                        this.FreeRegister(regTempDest);
                        this.FreeRegister(regTempSrc);
                        return;
                    }
                case Operator.Add:
                case Operator.AddAssign:
                    {
                        // ADD (shifted register) with shift amount 0; setting bit 31 turns it into
                        // the 64-bit form.
                        instruction = 0x0b00_0000;

                        if (is64Bit)
                        {
                            SetBit(ref instruction, 31, true);
                        }

                        SetRn(ref instruction, reg1);
                        SetRm(ref instruction, reg2);
                        SetRd(ref instruction, regDest);
                        AppendInstruction(instruction, 0);
                        return;
                    }
                case Operator.Sub:
                case Operator.SubAssign:
                    {
                        // SUB (shifted register) computes reg1 - reg2, with the same sf handling
                        // as Add.
                        instruction = 0x4b00_0000;

                        if (is64Bit)
                        {
                            SetBit(ref instruction, 31, true);
                        }

                        SetRn(ref instruction, reg1);
                        SetRm(ref instruction, reg2);
                        SetRd(ref instruction, regDest);
                        AppendInstruction(instruction, 0);
                        return;
                    }
                case Operator.Mul:
                case Operator.MulAssign:
                    {
                        // MADD computes Rd = Ra + Rn * Rm; with Ra set to the zero register below,
                        // only the product remains.
                        instruction = 0x1b000000;

                        if (is64Bit)
                        {
                            SetBit(ref instruction, 31, true);
                        }

                        SetRa(ref instruction, 31u);    // Ra = 11111 (zero register) -> mul

                        SetRn(ref instruction, reg1);
                        SetRm(ref instruction, reg2);
                        SetRd(ref instruction, regDest);
                        AppendInstruction(instruction, 0);
                        return;
                    }
                case Operator.Div:
                case Operator.DivAssign:
                    {
                        // The helper chooses the exact division encoding from op and tc.
                        AppendInstruction(MakeDataProcessing2Source(op, tc, reg1, reg2, regDest));
                        return;
                    }
                case Operator.Mod:
                    {
                        var labelDivisorValid = Adapter.MakeUniqueLabel("__MOD_LABEL_");

                        // Jumps to labelDivisorValid when reg2 is nonzero; falling through means
                        // division by zero.
                        this.CodeJump(reg2, labelDivisorValid, false /*CC*/, false, is64Bit);

                        // result is set to 0 if rhs operand is zero
                        this.CodeLoadConstant(0, tc, regDest);

                        var labelModEnd = Adapter.MakeUniqueLabel("__MOD_LABEL_END");

                        this.CodeJump(labelModEnd);

                        // Remainder as a - (a / b) * b. Example: 7 mod 3 gives 7 / 3 = 2, 2 * 3 =
                        // 6, 7 - 6 = 1. The quotient goes into regTemp1 rather than regDest, so
                        // reg1 and reg2 survive until the final subtract even if one of them is
                        // regDest.
                        this.DefineLabel(labelDivisorValid);

                        // since reg1 might contain a value equal regDest, another temp register is needed
                        var regTemp1 = this.AllocateGPRegister();

                        // regTemp1 = reg1/reg2
                        this.CodeOperator(Operator.Div, tc, reg1, reg2, ref regTemp1);

                        // regTemp1 = regTemp1 * reg2
                        this.CodeOperator(Operator.Mul, tc, regTemp1, reg2, ref regTemp1);
                        // regres = reg1 - regTemp1
                        this.CodeOperator(Operator.Sub, tc, reg1, regTemp1, ref regDest);

                        this.FreeRegister(regTemp1);

                        this.DefineLabel(labelModEnd);

                        return;
                    }
                case Operator.And:
                case Operator.BitAnd:
                case Operator.Or:
                case Operator.BitOr:
                case Operator.Xor:
                case Operator.BitXor:
                    {
                        // The logical and bitwise form of each operator produce the same
                        // instruction and act on the whole register.
                        AppendInstruction(MakeLogicalShiftedRegister(op, reg1, reg2, regDest, is64Bit));
                        return;
                    }
                case Operator.Not:
                    {
                        // Integer types get a bitwise complement; BOOL and BIT only flip bit 0.
                        if (tc != TypeClass.BOOL && tc != TypeClass.BIT)
                        {
                            instruction = 0x2A20_0000; // orn Rd, ZR, Rm (mvn)
                            if (is64Bit)
                            {
                                SetBit(ref instruction, 31, true);
                            }

                            // In this encoding register number 31 is the zero register, so ORN Rd,
                            // ZR, Rm yields NOT Rm.
                            SetRn(ref instruction, 31u);
                            SetRm(ref instruction, reg1);
                            SetRd(ref instruction, regDest);
                            AppendInstruction(instruction, 0);

                            // Clears the bits above the type's width that the complement set.
                            // Example: BYTE 0x0F becomes 0xFFFFFFF0 after MVN and 0xF0 after UXTB.
                            // This applies to signed narrow types too.
                            this.CodeZeroExtendTo32Bit(regDest, tc);
                        }
                        else  // tc == TypeClass.BOOL || tc == TypeClass.BIT
                        {
                            // BOOL/BIT: invert the lowest bit
                            if (this.CodeOperatorConst(Operator.Xor, tc, reg1, 1, ref regDest, false))
                            {
                                // CodeOperatorConst emitted an XOR with immediate 1, so 1 becomes
                                // 0 and 0 becomes 1.
                                return;
                            }
                            // Reached only when CodeOperatorConst declines the immediate; nothing
                            // is emitted for Not then.
                            Assert(false, "Xor immediate not implemented!");
                        }
                        return;
                    }

                case Operator.Abs:
                    {
                        // A separate temporary is needed because the second instruction reads reg1
                        // again, and regDest may alias reg1.
                        IRegister temp1 = this.AllocateGPRegister();

                        // Branch-free absolute value: m = x asr (size - 1) is 0 for x >= 0 and all
                        // ones for x < 0; the two instructions compute (x XOR m) - m.
                        instruction = 0x4A00_0000; // eor temp1, reg1, reg1, asr #(size - 1)
                        // Bits 22 and 23 hold the shift type; value 2 selects ASR.
                        SetBits(ref instruction, 22, 2, 2); // shift type ASR
                        if (is64Bit)
                        {
                            SetBit(ref instruction, 31, true);
                            // Bits 10 to 15 hold the shift amount: 63 for 64-bit, 31 for 32-bit,
                            // so the shift spreads the sign bit over the whole register.
                            SetBits(ref instruction, 10, 6, 63);
                        }
                        else
                        {
                            SetBits(ref instruction, 10, 6, 31);
                        }
                        SetRn(ref instruction, reg1);
                        SetRm(ref instruction, reg1);
                        SetRd(ref instruction, temp1);
                        AppendInstruction(instruction, 0);

                        // Example for 32-bit x = -5: m = -1, x XOR m = 4, then 4 - (-1) = 5. For x
                        // = 5: m = 0, giving 5 - 0 = 5.
                        instruction = 0x4B00_0000; // sub regDest, temp1, reg1, asr #(size - 1)
                        SetBits(ref instruction, 22, 2, 2); // shift type ASR
                        if (is64Bit)
                        {
                            SetBit(ref instruction, 31, true);
                            SetBits(ref instruction, 10, 6, 63);
                        }
                        else
                        {
                            SetBits(ref instruction, 10, 6, 31);
                        }
                        SetRn(ref instruction, temp1);
                        SetRm(ref instruction, reg1);
                        SetRd(ref instruction, regDest);
                        AppendInstruction(instruction, 0);

                        this.FreeRegister(temp1);

                        return;
                    }
                case Operator.Sll:
                case Operator.Srl:
                    {
                        AppendInstruction(MakeDataProcessing2Source(op, tc, reg1, reg2, regDest));

                        // A left shift can move a bit into the sign position of a narrow signed
                        // type, so the register is re-extended. Example: SINT 0x40 << 1 = 0x80,
                        // and SXTB makes it -128. Srl results are left as emitted.
                        if (this.IsSigned(tc) && op == Operator.Sll)
                        {
                            this.CodeSignExtendTo32Bit(regDest, tc);
                        }
                        return;
                    }
                case Operator.Ror:
                    {
                        int size = this.GetTypeSize(tc);
                        // For types under 4 bytes, reg1 is first passed through CodeMaskRegister
                        // into regDest with the type size.
                        if (size < 4)
                        {
                            this.CodeMaskRegister(reg1, regDest, size);
                            // The rotate then reads the prepared copy in regDest, and the caller's
                            // reg1 is left untouched.
                            reg1 = regDest;
                        }

                        this.AppendInstruction(MakeDataProcessing2Source(op, tc, reg1, reg2, regDest));
                        // Re-normalises the rotated value to the type's width, extending by sign
                        // or by zero depending on signedness.
                        if (this.IsSigned(tc))
                        {
                            this.CodeSignExtendTo32Bit(regDest, tc);
                        }
                        else
                        {
                            this.CodeZeroExtendTo32Bit(regDest, tc);
                        }

                        return;
                    }
                case Operator.Rol:
                    {
                        IRegister regConstant = this.AllocateGPRegister(); // rol(reg1, reg2) = ror(reg1, size - reg2)
                        // The rotation width is 64 for L types and 32 for every other type.
                        if (is64Bit)
                        {
                            CodeLoadConstant(64, TypeClass.DINT, regConstant);
                        }
                        else
                        {
                            CodeLoadConstant(32, TypeClass.DINT, regConstant);
                        }

                        // Example: a 32-bit rotate left by 8 becomes a rotate right by 32 - 8 =
                        // 24.
                        CodeOperator(Operator.Sub, TypeClass.DINT, regConstant, reg2, ref regConstant); //  regConstant = size - reg2

                        CodeOperator(Operator.Ror, tc, reg1, regConstant, ref regDest);
                        FreeRegister(regConstant);
                        return;
                    }
                // arithmetic comparisons -> use flags
                case Operator.Less:
                case Operator.Greater:
                case Operator.LessEqual:
                case Operator.GreaterEqual:
                case Operator.Equal:
                case Operator.Unequal:
                case Operator.Less0:
                case Operator.Greater0:
                case Operator.LessEqual0:
                case Operator.GreaterEqual0:
                case Operator.Equal0:
                case Operator.Unequal0:
                    {
                        // The front end generates string comparisons itself and writes the result
                        // into regDest.
                        if (this.IsString(tc))
                        {
                            this.FrontEnd.CodeStringCompare(op, tc, reg1, reg2, ref regDest);
                        }
                        else
                        {
                            // CMP sets the flags from reg1 - reg2; CSET then writes 1 into regDest
                            // when the condition holds and 0 otherwise. The twelve comparison
                            // operators, including the ...0 forms, all take this same path.
                            AppendInstruction(MakeCMP(reg1, reg2, is64Bit));

                            // Signedness picks a signed or unsigned condition code; the third
                            // argument false marks integer flags.
                            var cond = TranslateCondition(op, this.IsSigned(tc), false);

                            AppendInstruction(MakeCSET(regDest, cond));
                        }

                        return;
                    }
                case Operator.Min:
                case Operator.Max:
                    {
                        if (this.IsString(tc))
                        {
                            // The front end updates reg1 in place, which is why it must already be
                            // the destination.
                            Assert(reg1 == regDest, "Wrong destination register");

                            this.FrontEnd.CodeMinMax(op, tc, reg1, reg2);
                        }
                        else
                        {
                            AppendInstruction(MakeCMP(reg1, reg2, is64Bit));

                            var cond = Condition.None;
                            // Unsigned types use CC/HI because they compare without the sign.
                            // Example: 0xFFFFFFFE against 3 is higher when unsigned but less (-2)
                            // when signed.
                            if (op == Operator.Min)
                            {
                                if (!IsSigned(tc))
                                {
                                    cond = Condition.CC;  // CC: unsigned lower
                                }
                                else
                                {
                                    cond = Condition.LT;
                                }
                            }
                            else
                            {
                                if (!IsSigned(tc))
                                {
                                    cond = Condition.HI; // HI: unsigned higher
                                }
                                else
                                {
                                    cond = Condition.GT;
                                }
                            }

                            // CSEL picks between reg1 and reg2 on cond without a branch; cond
                            // holds exactly when reg1 is the lower (Min) or higher (Max) operand.
                            AppendInstruction(MakeCSEL(reg1, reg2, regDest, cond, is64Bit));
                        }
                        return;
                    }
                case Operator.__GETADR:
                    // *reg1 = *reg1 + reg2 (64 bit)
                    {
                        var tmp = this.AllocateGPRegister();

                        // Reads the 64-bit value at address reg1, adds reg2 and writes it back;
                        // reg1 itself and regDest are left unchanged.
                        CodeLoad(TypeClass.LINT, reg1, null, 0, tmp, -1);
                        CodeOperator(Operator.Add, TypeClass.LINT, tmp, reg2, ref tmp);
                        CodeStore(TypeClass.LINT, reg1, null, 0, tmp, -1);

                        FreeRegister(tmp);
                        return;
                    }
                default:
                    {
                        // Any integer operator not listed above only raises the assertion and
                        // emits nothing.
                        Assert(false, "Operator not defined");
                        return;
                    }
            }
        }

        /// <summary>
        /// Reached from CodeOperator for REAL/LREAL types and for Trunc; regDest is taken by value
        /// and written in place.
        /// </summary>
        private void CodeFPUOperator(Operator op, TypeClass tc, IRegister reg1, IRegister reg2, IRegister regDest)
        {
            if (op == Operator.Trunc)
            {
                Assert(reg1.Type == RegisterType.C, "Wrong register type");
                // Trunc converts from a floating-point register (C) into a general-purpose
                // register (R).
                Assert(regDest.Type == RegisterType.R, "Wrong register type");

                // 2.3.19 Floating-point convert to integer or fixed-point
                uint instruction = 0x1e38_0000; // fcvtzs Wd/Xd, (S|D)n
                // Here tc is the integer result type, not the source type.
                if (this.IsLType(tc)) // i.e. result is 64-bit integer
                {
                    SetBit(ref instruction, 31, true); // change to sf = 1 to set the destination width to 64 bits
                    // FCVTZS rounds toward zero, for example -2.7 becomes -2.
                    SetBits(ref instruction, 22, 2, 0b01); // set ftype to 64-bit floating point
                }
                else
                {
                    SetBit(ref instruction, 31, false);
                    // Both branches write ftype 0b01, so the source register is always read as
                    // double precision whatever tc is; only the destination width changes.
                    SetBits(ref instruction, 22, 2, 0b01); // set ftype to 64-bit floating point
                }

                SetRn(ref instruction, reg1);
                SetRd(ref instruction, regDest);
                AppendInstruction(instruction, 0);

                return;
            }

            Assert(this.IsReal(tc), "REAL/LREAL expected!");
            Assert(reg1.Type == RegisterType.C, "Wrong register type");
            // Unary operators such as Neg and Abs pass no second operand.
            if (reg2 != null)
            {
                Assert(reg2.Type == RegisterType.C, "Wrong register type");
            }

            switch (op)
            {
                case Operator.Min:
                case Operator.Max:
                case Operator.Add:
                case Operator.Sub:
                case Operator.Mul:
                case Operator.Div:
                case Operator.AddAssign:
                case Operator.SubAssign:
                case Operator.MulAssign:
                case Operator.DivAssign:
                    {
                        // LREAL selects double-precision encodings; REAL selects single precision.
                        AppendInstruction(MakeFloatingPointDataProcessing2Source(op, reg1, reg2, regDest, tc == TypeClass.LREAL));
                        return;
                    }
                case Operator.Neg:
                case Operator.Abs:
                    {
                        AppendInstruction(MakeFloatingPointDataProcessing1Source(op, reg1, regDest, tc == TypeClass.LREAL));
                        return;
                    }
                case Operator.Less:
                case Operator.Greater:
                case Operator.LessEqual:
                case Operator.GreaterEqual:
                case Operator.Equal:
                case Operator.Unequal:
                case Operator.Less0:
                case Operator.Greater0:
                case Operator.LessEqual0:
                case Operator.GreaterEqual0:
                case Operator.Equal0:
                case Operator.Unequal0:
                    {
                        AppendInstruction(MakeFCMP(reg1, reg2, tc == TypeClass.LREAL));

                        // The FPU flag makes TranslateCondition choose condition codes that match
                        // the flags FCMP sets.
                        var cond = TranslateCondition(op, true /* signed */, true /* FPU : unsigned = false */);
                        AppendInstruction(MakeCSET(regDest, cond));

                        return;
                    }
                default:
                    {
                        Assert(false, "Operator not defined");
                        return;
                    }
            }
        }

        /// <summary>
        /// Writing a W register clears bits 32 to 63. A 32-bit move of the register onto itself
        /// therefore zero-extends its low word.
        /// </summary>
        private void CodeZeroExtendTo64Bit(IRegister reg, TypeClass tc)
        {
            // Nothing is emitted for a 64-bit type once CompilerVersionGreaterEq passes, because
            // the value already fills the register. Otherwise the move is emitted, which for a
            // 64-bit value also clears the upper half.
            if (GetTypeSize(tc) * 8 < 64 ||
                !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 14, 1))
            {
                // 2.3.38 Logical (shifted register) (page 184)
                uint instruction = 0x2A00_0000; // mov Wd, Wn = orr Wd, WZR, Wm
                // Register number 31 is WZR here, turning ORR into MOV.
                SetRn(ref instruction, 31u);
                SetRm(ref instruction, reg);
                SetRd(ref instruction, reg);
                AppendInstruction(instruction, 0);
            }
        }

        /// <summary>
        /// Zero-extends an 8- or 16-bit value to 32 bits in place with UBFM (immr 0, imms = width -
        /// 1). Example: 0xFFFFFF80 with UXTB becomes 0x80.
        /// </summary>
        private void CodeZeroExtendTo32Bit(IRegister reg, TypeClass tc)
        {
            var typesize = GetTypeSize(tc) * 8;
            if (typesize == 8)
            {
                // 2.3.12 Bitfield (page 16)
                uint instruction = 0x5300_0000; // uxtb Wd, Wn
                SetBits(ref instruction, 10, 6, 7);
                SetRn(ref instruction, reg);
                SetRd(ref instruction, reg);
                AppendInstruction(instruction, 0);
                return;
            }
            if (typesize == 16)
            {
                // 2.3.12 Bitfield (page 16)
                uint instruction = 0x5300_0000; // uxth Wd, Wn
                SetBits(ref instruction, 10, 6, 15);
                SetRn(ref instruction, reg);
                SetRd(ref instruction, reg);
                AppendInstruction(instruction, 0);
                return;
            }
            // 32- and 64-bit values need no extension.
            if (typesize == 32)
            {
                return;
            }
            if (typesize == 64)
            {
                return;
            }

            // Any other size only raises the assertion, and the register is not changed.
            Assert(false, "Invalid type for zero extension");
        }

        /// <summary>
        /// SBFM in its 64-bit form with imms 31 is SXTW, which copies bit 31 into bits 32 to 63.
        /// Example: W value 0xFFFFFFFF becomes X value -1.
        /// </summary>
        private void CodeSignExtendTo64Bit(IRegister reg)
        {
            // 2.3.12 Bitfield (page 16)
            uint instruction = 0x9340_0000; // sxtw Xd, Wn
            SetBits(ref instruction, 10, 6, 31);
            SetRn(ref instruction, reg);
            SetRd(ref instruction, reg);
            AppendInstruction(instruction, 0);
        }

        /// <summary>
        /// The base word 0x9340_0000 has the sf and N bits set, so these SXTB/SXTH forms are the
        /// 64-bit ones and copy the type's sign bit up through bit 63. Example: byte 0x80 becomes
        /// all ones above bit 7, i.e. -128.
        /// </summary>
        private void CodeSignExtendTo32Bit(IRegister reg, TypeClass tc)
        {
            var typesize = GetTypeSize(tc) * 8;
            if (typesize == 8)
            {
                // 2.3.12 Bitfield (page 16)
                uint instruction = 0x9340_0000; // sxtb
                SetBits(ref instruction, 10, 6, 7);
                SetRn(ref instruction, reg);
                SetRd(ref instruction, reg);
                AppendInstruction(instruction, 0);
                return;
            }
            if (typesize == 16)
            {
                // 2.3.12 Bitfield (page 16)
                uint instruction = 0x9340_0000; // sxth
                SetBits(ref instruction, 10, 6, 15);
                SetRn(ref instruction, reg);
                SetRd(ref instruction, reg);
                AppendInstruction(instruction, 0);
                return;
            }
            // Values of 32 or 64 bits are left as they are.
            if (typesize == 32 || typesize == 64)
            {
                return;
            }

            Assert(false, "Invalid type for zero extension");
        }

        /// <summary>
        /// Tries to generate code for a const / reg operation. Returns false if the requested operation
        /// cannot be implemented using the supplied constant.
        /// </summary>
        /// <param name="op">the operator name</param>
        /// <param name="tc">the operand type class</param>
        /// <param name="reg">the register containing the value</param>
        /// <param name="union">the constant value, per type class</param>
        /// <param name="regDest">the destination register</param>
        /// <param name="bOp1IsConst">if true, union contains the first (left) operand of the expression</param>
        /// <returns>true if sucessful; false otherwise</returns>
        public bool CodeFPUOperatorConst(Operator op, TypeClass tc, IRegister reg, Int64Union union, IRegister regDest, bool bOp1IsConst)
        {
            // Only a constant of 0.0 is handled; any other value returns false without emitting
            // code, so the caller must use a register operand instead.
            Assert(this.IsReal(tc), "Real expected");

            // REAL reads the single-precision member, anything else the double member. Negative
            // zero also compares equal to 0.0 and is accepted.
            if (tc == TypeClass.REAL)
            {
                if (union.m_float != 0.0)
                {
                    return false;
                }
            }
            else
            {
                if (union.m_double != 0.0)
                {
                    return false;
                }
            }

            switch (op)
            {
                case Operator.Less:
                case Operator.Greater:
                case Operator.LessEqual:
                case Operator.GreaterEqual:
                case Operator.Equal:
                case Operator.Unequal:
                case Operator.Less0:
                case Operator.Greater0:
                case Operator.LessEqual0:
                case Operator.GreaterEqual0:
                case Operator.Equal0:
                case Operator.Unequal0:
                    Assert(reg.Type == RegisterType.C, "Wrong register type");
                    Assert(regDest.Type == RegisterType.R, "Wrong register type");
                    // FCMP against zero only puts zero on the right, so a constant left operand
                    // would need the reversed condition and is rejected.
                    Assert(!bOp1IsConst, "Changed operands!");

                    // Compares reg with 0.0 at the precision given by tc; CSET below writes 1 or 0
                    // into the general-purpose regDest.
                    AppendInstruction(MakeFCMPWithZero(reg, TypeClass.LREAL == tc));

                    var cond = TranslateCondition(op, true /* signed */, true /* FPU : unsigned = false */);
                    AppendInstruction(MakeCSET(regDest, cond));

                    return true;
                default:
                    // Arithmetic with the zero constant is not handled here; false tells the
                    // caller nothing was emitted.
                    return false;
            }
        }
    }
}
