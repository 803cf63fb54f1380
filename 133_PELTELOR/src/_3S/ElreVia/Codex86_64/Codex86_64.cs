/*
 * Emits x86-64 instructions for one operator expression as part of the partial Codex86_64 code
 * generator. Generate first handles operators with fixed handling: the tick read, the memory
 * barrier, pass-through, bit negation, add-assign, short-circuit, MUX and SEL. It then hands
 * SSE-eligible, register/memory, x87 and constant forms to specialised generators, and finally
 * emits plain integer register code. Each operand is generated recursively through
 * Adapter.Generate inside a PushAttributes/PopAttributes pair, and its result register is read
 * from TopOfStack before the pop. The operator's result is passed back by setting
 * TopOfStack.Register, while m_cpu allocates, reserves and frees the registers involved.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Codex86_64
{
    public partial class Codex86_64 :
        ICodegenerator10,
        ICodegenerator9,
        ICodegenerator8,
        ICodegenerator7,
        ICodegenerator6,
        ICodegenerator5,
        ICodegenerator4,
        ICodegenerator3,
        ICodegenerator2,
        ICodegenerator,
        IDisassembler2,
        IDisassembler
    {

        #region ICodegenerator Members

        /// <summary>
        /// Returns true when code was emitted; the only false return follows the assertion for an
        /// unknown operator. anNestingDepths holds one depth per operand and decides which of two
        /// operands is generated first. type supplies the result class, while cEnum below is the
        /// class of the first operand.
        /// </summary>
        public bool Generate(IOperatorExpression op, int[] anNestingDepths, ICompiledType type)
        {
            // These two locals only receive the outputs of NeedsExternalFunctionCall and are not
            // read afterwards; the assertion requires that the operator can be emitted inline
            // without a library call.
            string sLibFunction = "";
            TypeClass cFillForType = TypeClass.INT64;
            Assert(!NeedsExternalFunctionCall(op, op.Type, ref sLibFunction, ref cFillForType), 
                "Operator needs external function call");

            switch (op.Code)
            {
                case Operator.__GETLTICK:
                    // Is the standard LibraryFunc present?
                    Assert(m_bLTick, "__GetLTick not supported");
                    // The tick value comes back in a register chosen by the CPU model and becomes
                    // the expression result.
                    TopOfStack.Register = m_cpu.CodeGetLTick();
                    return true;
                case Operator.__MEMORYBARRIER:
                    // Whatever CodeMemoryBarrier returns is stored as the result register, just as
                    // for an operator that produces a value.
                    TopOfStack.Register = m_cpu.CodeMemoryBarrier();
                    return true;

                default:
                    // cEnum is the dereferenced class of operand 0, not the result class.
                    // Comparisons, ABS and the SSE/FPU choice test it, so a comparison yielding
                    // BOOL is still routed by its operands' class.
                    TypeClass cEnum = ((IType)op.Operands[0].Type.DeRefType).Class;
                    int cOpCount = op.Operands.Length;

                    switch (op.Code)
                    {
                        case Operator.UNARYPLUS:
                        case Operator.ADR:
                            {
                                // unary plus/adr is a noop
                                PushAttributes();
                                // The operand's register is read before PopAttributes and set
                                // again after it, so the result survives the pop and reaches the
                                // caller's frame; no instruction is emitted for the operator
                                // itself.
                                Adapter.Generate(op.Operands[0]);
                                Register rReg = TopOfStack.Register;
                                PopAttributes();
                                TopOfStack.Register = rReg;
                                return true;
                            }
                        case Operator.BITNEG:
                            {
                                PushAttributes();
                                Adapter.Generate(op.Operands[0]);
                                Register rdest = TopOfStack.Register;
                                PopAttributes();
                                // Negation is applied in place on the operand's register, using
                                // the result class from type rather than the operand class.
                                m_cpu.CodeOperator(op.Code, ((IType)type).Class, rdest, null);
                                TopOfStack.Register = rdest;
                                return true;
                            }
                        case Operator.ADD_ASSIGN:
                            {
                                // The address operand is generated first, and its register stays
                                // live while the addend is generated.
                                PushAttributes();
                                Adapter.Generate(op.Operands[0]);
                                Register rdest = TopOfStack.Register;
                                PopAttributes();
                                PushAttributes();
                                Adapter.Generate(op.Operands[1]);
                                Register rsrc = TopOfStack.Register;
                                PopAttributes();
                                // The left operand yields an address, not a value: the addition is
                                // done as a 64-bit read-modify-write at the address in rdest (no
                                // index, offset 0), and the address register is returned as the result.
                                Register rWork = m_cpu.AllocateRegister(false);
                                m_cpu.CodeLoad(TypeClass.LWORD, rdest, null, 2, rWork, 0);
                                m_cpu.CodeOperator(Operator.ADD, TypeClass.LWORD, rWork, rsrc);
                                m_cpu.CodeStore(TypeClass.LWORD, rdest, null, 2, rWork, 0);
                                m_cpu.FreeRegister(rWork);
                                m_cpu.FreeRegister(rsrc);
                                TopOfStack.Register = rdest;
                                return true;
                            }
                        case Operator.SHORTCIRCUIT_OR:
                        case Operator.SHORTCIRCUIT_XOR:
                            GenerateShortCircuit(op, type);
                            return true;
                        case Operator.MUX:
                            {
                                // The selector is evaluated once and stays in rSelector for every
                                // comparison until it is freed at the end label.
                                PushAttributes();
                                Adapter.Generate(op.Operands[0]);
                                Register rSelector = TopOfStack.Register;
                                PopAttributes();

                                // Labels are made unique per use so that nested or repeated MUX
                                // expressions do not collide; each NEXT label also gets its input
                                // index appended before it is made unique.
                                string sEndLabel = Operator.MUX.ToString() + "_END";
                                sEndLabel = Adapter.MakeUniqueLabel(sEndLabel);
                                string sNextLabelBase = Operator.MUX.ToString() + "_NEXT";
                                string sNextLabel = "";

                                TypeClass cMuxOp = ((IType)op.Operands[1].Type).Class;
                                bool bReal = Adapter.IsReal(cMuxOp);
                                Register rResult = null;
                                // A result register is allocated only for integer inputs, or for
                                // reals when SSE2 is used; for x87 reals rResult stays null and so
                                // does TopOfStack.Register at the end.
                                if (!bReal || bSSE2)
                                    rResult = m_cpu.AllocateRegister(bReal);

                                // The FPU entry count from before any input is generated is
                                // restored at the start of each branch, because only one branch
                                // runs and each must start from the same count.
                                int fpuEntries = m_cpu.FPUEntries;
                                // Inputs are operands 1 to n-1, each chosen by selector value i-1.
                                // For MUX(k, a, b, c) there are four operands: a is taken for k =
                                // 0 and b for k = 1. c has no comparison and is reached for any
                                // other k, with no jump after it since END follows directly.
                                for (int i = 1; i < cOpCount; i++)
                                {
                                    // Each branch after the first starts at the NEXT label that
                                    // the previous comparison jumps to on a mismatch.
                                    if (i > 1)
                                        m_cpu.DefineLabel(sNextLabel);

                                    if (i < cOpCount - 1)
                                    {
                                        sNextLabel = Adapter.MakeUniqueLabel(sNextLabelBase + i.ToString());
                                        // The selector is compared as DINT against the unsigned
                                        // input index; a mismatch skips over this input's code.
                                        m_cpu.CodeJump(Operator.NOT_EQUAL, TypeClass.DINT, rSelector, (uint)(i - 1), sNextLabel);
                                    }

                                    m_cpu.FPUEntries = fpuEntries;
                                    PushAttributes();
                                    Adapter.Generate(op.Operands[i]);
                                    Register rInput = TopOfStack.Register;
                                    PopAttributes();

                                    if (!bReal || bSSE2)
                                    {
                                        // Every branch copies its value into the same rResult, so
                                        // the value sits in one register at the END label
                                        // whichever path ran.
                                        m_cpu.CodeMove(rInput, rResult, cMuxOp);
                                        m_cpu.FreeRegister(rInput);
                                    }

                                    if (i < cOpCount - 1)
                                        m_cpu.CodeJump(sEndLabel);
                                }

                                m_cpu.DefineLabel(sEndLabel);
                                m_cpu.FreeRegister(rSelector);
                                TopOfStack.Register = rResult;
                                return true;
                            }
                        case Operator.SEL:
                            {
                                // The class of operand 1, the first input, decides between
                                // register copies and x87 handling, as it does in MUX.
                                TypeClass cSelOp = ((IType)op.Operands[1].Type).Class;
                                bool bl = Adapter.IsReal(cSelOp);

                                PushAttributes();
                                Adapter.Generate(op.Operands[0]);
                                Register rdest = TopOfStack.Register;
                                PopAttributes();

                                string sElseLabel = Adapter.MakeUniqueLabel(Operator.SEL.ToString() + "_END");
                                string sAdrLabel = Adapter.MakeUniqueLabel(Operator.SEL.ToString() + "_NEXT");

                                // A nonzero condition jumps to the code for operand 2, and zero
                                // falls through into operand 1. For SEL(g, a, b), g = FALSE yields
                                // a and g = TRUE yields b.
                                m_cpu.CodeJump(Operator.NOT_EQUAL, TypeClass.BOOL, rdest, 0, sAdrLabel);
                                // The condition register is freed before either input is
                                // generated, so that register is available to them.
                                m_cpu.FreeRegister(rdest);

                                // Both branches start from the same FPU entry count, since only
                                // one of them runs.
                                int fpuEntries = m_cpu.FPUEntries;
                                PushAttributes();
                                Adapter.Generate(op.Operands[1]);
                                Register rThen = TopOfStack.Register;
                                // rThen is kept live across the else branch so that it can serve
                                // as the common result register.
                                PopAttributes();

                                m_cpu.CodeJump(sElseLabel);
                                m_cpu.DefineLabel(sAdrLabel);

                                m_cpu.FPUEntries = fpuEntries;
                                PushAttributes();
                                Adapter.Generate(op.Operands[2]);
                                Register rElse = TopOfStack.Register;
                                PopAttributes();
                                
                                if (!bl || bSSE2)
                                    m_cpu.CodeMove(rElse, rThen, cSelOp);

                                m_cpu.DefineLabel(sElseLabel);

                                // For x87 reals without SSE2, neither register is freed here and
                                // TopOfStack.Register is not set by this case.
                                if (!bl || bSSE2)
                                {
                                    m_cpu.FreeRegister(rElse);
                                    TopOfStack.Register = rThen;
                                }
                                return true;
                            }
                    }

                    // Fallbacks are tried in order: SSE2 for classes UseSSE accepts, then a
                    // register/memory form, then x87 for the remaining reals, then a constant
                    // form. When GenerateRegMemOp or GenerateConstOp returns false, the next
                    // option is tried, and only plain integer register code reaches the switch
                    // below.
                    if (UseSSE(cEnum))
                        return GenerateSSE2Op(op, anNestingDepths, ((IType)type).Class);
                    if (GenerateRegMemOp(op, ((IType)type).Class))
                        return true;
                    if (Adapter.IsReal(cEnum))
                        return GenerateFPUOp(op, anNestingDepths, ((IType)type).Class);
                    if (GenerateConstOp(op, type))
                        return true;

                    switch (op.Code)
                    {
                        // These two-operand integer operators share one pattern: generate both
                        // operands, apply the operator in place on operand 0's register, then free
                        // operand 1's register.
                        case Operator.MIN:
                        case Operator.MAX:
                        case Operator.EXPT:
                        case Operator.ADD:
                        case Operator.SUB:
                        case Operator.AND:
                        case Operator.OR:
                        case Operator.XOR:
                        case Operator.ANDN:
                        case Operator.ORN:
                        case Operator.XORN:
                        case Operator.PLUS:
                        case Operator.MINUS:
                            {
                                Assert(op.Operands.Length == 2, "Only 2 operands exptected!");
                                Register rDest = null;
                                Register rSrc = null;

                                // The operand with the greater nesting depth is generated first,
                                // so only one result register is held while the deeper expression
                                // is emitted; on equal depths the left operand goes first. rDest
                                // always holds operand 0, whichever order is used.
                                if (anNestingDepths[0] >= anNestingDepths[1])
                                {
                                    PushAttributes();
                                    Adapter.Generate(op.Operands[0]);
                                    rDest = TopOfStack.Register;
                                    PopAttributes();
                                    PushAttributes();
                                    Adapter.Generate(op.Operands[1]);
                                    rSrc = TopOfStack.Register;
                                    PopAttributes();
                                }
                                else
                                {
                                    PushAttributes();
                                    Adapter.Generate(op.Operands[1]);
                                    rSrc = TopOfStack.Register;
                                    PopAttributes();
                                    PushAttributes();
                                    Adapter.Generate(op.Operands[0]);
                                    rDest = TopOfStack.Register;
                                    PopAttributes();
                                }

                                TypeClass cResult = ((IType)type).Class;
                                // When both operands are pointers and bVersionGreaterEqualV35340
                                // is set, the subtraction uses LWORD as its class; otherwise the
                                // result class from type is used.
                                if (op.Code == Operator.SUB || op.Code == Operator.MINUS)
                                {
                                    if (((IType)op.Operands[0].Type.DeRefType).Class == TypeClass.POINTER &&
                                        ((IType)op.Operands[1].Type.DeRefType).Class == TypeClass.POINTER &&
                                        bVersionGreaterEqualV35340)
                                        cResult = TypeClass.LWORD;
                                }

                                // The result overwrites rDest, which becomes the expression's
                                // register.
                                m_cpu.CodeOperator(op.Code, cResult, rDest, rSrc);
                                m_cpu.FreeRegister(rSrc);
                                TopOfStack.Register = rDest;
                                break;
                            }
                        case Operator.DIV:
                        case Operator.MOD:
                        case Operator.DIVIDE:
                            {
                                // Division has the same operand ordering as the cases above, but
                                // the dividend is routed through RAX.
                                Assert(op.Operands.Length == 2, "Only 2 operands exptected!");
                                Register rDest = null;
                                Register rSrc = null;
                                // fMovedToRax records that the dividend was copied into RAX, so
                                // the result must later be copied back to rDest and RAX released.
                                bool fMovedToRax = false;

                                if (anNestingDepths[0] >= anNestingDepths[1])
                                {
                                    PushAttributes();
                                    Adapter.Generate(op.Operands[0]);
                                    rDest = TopOfStack.Register;
                                    PopAttributes();

                                    // The dividend must be in RAX
                                    if (rDest.Name != Registername.RAX)
                                    {
                                        // RAX is marked in use while it holds the dividend, before
                                        // the divisor is generated.
                                        m_cpu.R_RAX.Use();
                                        m_cpu.CodeMove(rDest, m_cpu.R_RAX, ((IType)type).Class);
                                        fMovedToRax = true;
                                    }

                                    PushAttributes();
                                    Adapter.Generate(op.Operands[1]);
                                    rSrc = TopOfStack.Register;
                                    PopAttributes();
                                }
                                else
                                {
                                    PushAttributes();
                                    Adapter.Generate(op.Operands[1]);
                                    rSrc = TopOfStack.Register;
                                    PopAttributes();
                                    PushAttributes();
                                    Adapter.Generate(op.Operands[0]);
                                    rDest = TopOfStack.Register;
                                    PopAttributes();

                                    // The dividend must be in RAX
                                    if (rDest.Name != Registername.RAX)
                                    {
                                        if (rSrc.Name == Registername.RAX)
                                        {
                                            // When the divisor already occupies RAX, the two
                                            // registers swap contents and the variables swap too,
                                            // so rDest names RAX and fMovedToRax stays false.
                                            m_cpu.CodeExchange(rDest, rSrc, Adapter.IsLInteger(((IType)type).Class));
                                            Register rTemp = rSrc;
                                            rSrc = rDest;
                                            rDest = rTemp;
                                        }
                                        else
                                        {
                                            // Neither operand is in RAX, so it is reserved and the
                                            // dividend is copied there, as in the other ordering.
                                            m_cpu.R_RAX.Use();
                                            m_cpu.CodeMove(rDest, m_cpu.R_RAX, ((IType)type).Class);
                                            fMovedToRax = true;
                                        }
                                    }
                                }

                                // RDX is overwritten by the division
                                if (rSrc.Name == Registername.RDX)
                                {
                                    // A divisor in RDX is moved to a freshly allocated register
                                    // and RDX is freed, so the divisor keeps its value when the
                                    // division runs.
                                    Register rTemp = m_cpu.AllocateRegister(false);
                                    m_cpu.CodeMove(rSrc, rTemp, ((IType)type).Class);
                                    m_cpu.FreeRegister(rSrc);
                                    rSrc = rTemp;
                                }

                                // The operation always works on RAX; DIV, MOD and DIVIDE differ
                                // only in the operator code passed to the CPU model.
                                m_cpu.CodeOperator(op.Code, ((IType)type).Class, m_cpu.R_RAX, rSrc);
                                m_cpu.FreeRegister(rSrc);

                                if (fMovedToRax)
                                {
                                    // The value left in RAX is copied back into the dividend's
                                    // original register, which stays the expression result.
                                    m_cpu.CodeMove(m_cpu.R_RAX, rDest, ((IType)type).Class);
                                    m_cpu.R_RAX.Free();
                                }
                                TopOfStack.Register = rDest;
                                break;
                            }
                        case Operator.MUL:
                        case Operator.TIMES:
                            {
                                Assert(op.Operands.Length == 2, "Only 2 operands exptected!");
                                Register rDest = null;
                                Register rSrc = null;

                                if (anNestingDepths[0] >= anNestingDepths[1])
                                {
                                    PushAttributes();
                                    Adapter.Generate(op.Operands[0]);
                                    rDest = TopOfStack.Register;
                                    PopAttributes();
                                    PushAttributes();
                                    Adapter.Generate(op.Operands[1]);
                                    rSrc = TopOfStack.Register;
                                    PopAttributes();
                                }
                                else
                                {
                                    PushAttributes();
                                    Adapter.Generate(op.Operands[1]);
                                    rSrc = TopOfStack.Register;
                                    PopAttributes();
                                    PushAttributes();
                                    Adapter.Generate(op.Operands[0]);
                                    rDest = TopOfStack.Register;
                                    PopAttributes();
                                }

                                // rFirst is the factor in RAX and becomes the result; rSecond is
                                // the other factor and is freed after the multiply.
                                Register rFirst = rDest;
                                Register rSecond = rSrc;
                                bool fMovedToRax = false;

                                // One factor must be in RAX
                                if (rSrc.Name == Registername.RAX)
                                {
                                    // With the right factor in RAX, the roles swap: the product
                                    // stays in rSrc's register, and rDest is the register freed.
                                    rFirst = rSrc;
                                    rSecond = rDest;
                                }
                                else if (rDest.Name != Registername.RAX && rSrc.Name != Registername.RAX)
                                {
                                    // If neither factor is in RAX, the left factor is copied there
                                    // and the product is copied back to rDest afterwards. When
                                    // rDest is already RAX, nothing moves.
                                    m_cpu.R_RAX.Use();
                                    m_cpu.CodeMove(rDest, m_cpu.R_RAX, ((IType)type).Class);
                                    rFirst = m_cpu.R_RAX;
                                    rSecond = rSrc;
                                    fMovedToRax = true;
                                }

                                m_cpu.CodeOperator(op.Code, ((IType)type).Class, rFirst, rSecond);

                                if (fMovedToRax)
                                {
                                    m_cpu.CodeMove(m_cpu.R_RAX, rDest, ((IType)type).Class);
                                    rFirst = rDest;
                                    m_cpu.R_RAX.Free();
                                }
                                m_cpu.FreeRegister(rSecond);
                                TopOfStack.Register = rFirst;
                                break;
                            }
                        case Operator.SHL:
                        case Operator.SHR:
                        case Operator.ROL:
                        case Operator.ROR:
                            {
                                // Operand 0 is the value and operand 1 is the shift or rotate
                                // count, which must end up in RCX.
                                Assert(op.Operands.Length == 2, "Only 2 operands exptected!");
                                Register rDest = null;
                                Register rSrc = null;

                                if (anNestingDepths[0] >= anNestingDepths[1])
                                {
                                    PushAttributes();
                                    Adapter.Generate(op.Operands[0]);
                                    rDest = TopOfStack.Register;
                                    PopAttributes();

                                    // When operand 0 is an intermediate result, its register is
                                    // extended to the result class before a right rotation; shifts
                                    // and left rotations use the register as it is.
                                    if (op.Code == Operator.ROR && IsIntermediateResult(op.Operands[0]))
                                        m_cpu.CodeExtendRegister(((IType)type).Class, rDest);
                                    PushAttributes();
                                    Adapter.Generate(op.Operands[1]);
                                    rSrc = TopOfStack.Register;
                                    PopAttributes();

                                    // It must be in RCX
                                    if (rSrc.Name != Registername.RCX)
                                    {
                                        // If the value sits in RCX, the registers swap contents
                                        // and names, putting the count in RCX and the value in the
                                        // count's old register.
                                        if (rDest.Name == Registername.RCX)
                                        {
                                            m_cpu.CodeExchange(rDest, rSrc, Adapter.IsLInteger(((IType)type).Class));
                                            Register rTemp = rSrc;
                                            rSrc = rDest;
                                            rDest = rTemp;
                                        }
                                        else
                                        {
                                            // Otherwise RCX is reserved, the count is copied into
                                            // it, and the count's original register is freed.
                                            m_cpu.R_RCX.Use();
                                            m_cpu.CodeMove(rSrc, m_cpu.R_RCX, ((IType)type).Class);
                                            m_cpu.FreeRegister(rSrc);
                                            rSrc = m_cpu.R_RCX;
                                        }
                                    }
                                }
                                else
                                {
                                    PushAttributes();
                                    Adapter.Generate(op.Operands[1]);
                                    rSrc = TopOfStack.Register;
                                    PopAttributes();

                                    // It must be in RCX
                                    if (rSrc.Name != Registername.RCX)
                                    {
                                        // Here the count is generated first and moved into RCX,
                                        // which stays reserved while the value operand is
                                        // generated.
                                        m_cpu.R_RCX.Use();
                                        m_cpu.CodeMove(rSrc, m_cpu.R_RCX, ((IType)type).Class);
                                        m_cpu.FreeRegister(rSrc);
                                        rSrc = m_cpu.R_RCX;
                                    }


                                    PushAttributes();
                                    Adapter.Generate(op.Operands[0]);
                                    rDest = TopOfStack.Register;
                                    PopAttributes();

                                    if (op.Code == Operator.ROR && IsIntermediateResult(op.Operands[0]))
                                        m_cpu.CodeExtendRegister(((IType)type).Class, rDest);
                                }

                                m_cpu.CodeOperator(op.Code, ((IType)type).Class, rDest, rSrc);
                                // On every path rSrc names RCX by now, and RCX is released once
                                // the operation is emitted.
                                rSrc.Free();
                                TopOfStack.Register = rDest;
                                break;
                            }
                        case Operator.INVERT:
                            {
                                PushAttributes();
                                Adapter.Generate(op.Operands[0]);
                                Register rVal = TopOfStack.Register;
                                PopAttributes();


                                m_cpu.CodeOperator(op.Code, ((IType)type).Class, rVal, null);
                                // For BOOL and BIT only bit 0 is kept after the bitwise inversion:
                                // TRUE as 1 inverts to all ones except bit 0, and AND 1 gives 0.
                                // Other classes go through CodeExtend, so the register again
                                // matches the width of the result class.
                                if (((IType)type).Class == TypeClass.BOOL || ((IType)type).Class == TypeClass.BIT)
                                    m_cpu.CodeOperatorConst(Operator.AND, ((IType)type).Class, rVal, 1);
                                else
                                    m_cpu.CodeExtend(rVal, ((IType)type).Class, false);
                                TopOfStack.Register = rVal;
                                break;
                            }
                        case Operator.EQUAL:
                        case Operator.NOT_EQUAL:
                        case Operator.LESS:
                        case Operator.GREATER:
                        case Operator.LESS_OR_EQUAL:
                        case Operator.GREATER_OR_EQUAL:
                        case Operator.EQ:
                        case Operator.NE:
                        case Operator.LT:
                        case Operator.GT:
                        case Operator.LE:
                        case Operator.GE:

                            {
                                // When OptimizeJump is set on the top frame, a conditional jump to
                                // TopOfStack.Label is emitted instead of a value.
                                bool fJumpIfFalse = TopOfStack.OptimizeJump;
                                Register rDest = null;
                                Register rSrc = null;

                                if (anNestingDepths[0] >= anNestingDepths[1])
                                {
                                    PushAttributes();
                                    Adapter.Generate(op.Operands[0]);
                                    rDest = TopOfStack.Register;
                                    PopAttributes();
                                    PushAttributes();
                                    Adapter.Generate(op.Operands[1]);
                                    rSrc = TopOfStack.Register;
                                    PopAttributes();
                                }
                                else
                                {
                                    PushAttributes();
                                    Adapter.Generate(op.Operands[1]);
                                    rSrc = TopOfStack.Register;
                                    PopAttributes();
                                    PushAttributes();
                                    Adapter.Generate(op.Operands[0]);
                                    rDest = TopOfStack.Register;
                                    PopAttributes();
                                }

                                if (fJumpIfFalse)
                                {
                                    Assert(TopOfStack.Label != null, "Label not known");

                                    bool fReverse = TopOfStack.JumpIfFalse;
                                    Operator cOp = op.Code;
                                    // With JumpIfFalse set the condition is negated, so for a LESS
                                    // test control jumps when a < b does not hold.
                                    if (fReverse) cOp = Adapter.NegateCondition(cOp);

                                    m_cpu.CodeJump(cOp, cEnum, rDest, rSrc, TopOfStack.Label);
                                    // A jump produces no value, so the frame's register and label
                                    // are cleared and both operand registers are freed.
                                    TopOfStack.Register = null;
                                    TopOfStack.Label = null;
                                    m_cpu.FreeRegister(rDest);
                                    m_cpu.FreeRegister(rSrc);
                                }
                                else
                                {
                                    // Otherwise the comparison is turned into a value in rDest
                                    // with setcc. Signedness comes from the operand class, so the
                                    // same operator selects different conditions for signed and
                                    // unsigned operands.
                                    m_cpu.CodeOperator(op.Code, cEnum, rDest, rSrc);
                                    Condition cond = m_cpu.TranslateCondition(op.Code, Adapter.IsSigned(cEnum));
                                    m_cpu.CodeSetcc(cond, rDest);
                                    m_cpu.FreeRegister(rSrc);
                                    TopOfStack.Register = rDest;
                                }
                                break;
                            }
                        case Operator.ABS:
                            {
                                PushAttributes();
                                Adapter.Generate(op.Operands[0]);
                                Register rVal = TopOfStack.Register;
                                PopAttributes();
                                TopOfStack.Register = rVal;
                                // Only signed classes emit an ABS instruction; an unsigned value
                                // is already its own absolute value, and its register is passed
                                // through.
                                if (Adapter.IsSigned(cEnum))
                                    m_cpu.CodeOperator(op.Code, cEnum, rVal, null);
                                break;
                            }
                        case Operator.LIMIT:
                            {
                                // LIMIT(mn, in, mx) is built in rSrc1 as MIN(MAX(mn, in), mx). For
                                // mn = 0, in = 15 and mx = 10, MAX gives 15 and MIN gives 10.
                                PushAttributes();
                                Adapter.Generate(op.Operands[0]);
                                Register rSrc1 = TopOfStack.Register;
                                PopAttributes();

                                PushAttributes();
                                Adapter.Generate(op.Operands[1]);
                                Register rSrc2 = TopOfStack.Register;
                                PopAttributes();


                                m_cpu.CodeOperator(Operator.MAX, ((IType)type).Class, rSrc1, rSrc2);
                                // rSrc2 is freed before the upper bound is generated, so at most
                                // two of this operator's operand registers are live at once.
                                m_cpu.FreeRegister(rSrc2);

                                PushAttributes();
                                Adapter.Generate(op.Operands[2]);
                                Register rSrc3 = TopOfStack.Register;
                                PopAttributes();

                                m_cpu.CodeOperator(Operator.MIN, ((IType)type).Class, rSrc1, rSrc3);
                                m_cpu.FreeRegister(rSrc3);
                                TopOfStack.Register = rSrc1;
                            }
                            break;
                        default:
                            Assert(false, "Code386: Unknown operator");
                            return false;
                    }
                    // The integer cases break out of the switch to this shared return after
                    // setting TopOfStack.Register.
                    return true;
            }
        }
        #endregion
    }
}
