/*
 * Emits code for operator expressions in three specialised forms: real operations, a register
 * combined with a memory operand at a fixed address, and an integer operation with a literal
 * operand. Each method evaluates its operands through Adapter.Generate, bracketed by
 * PushAttributes/PopAttributes, and reads the operand's register from TopOfStack before the pop.
 * It then emits the operation through m_cpu and stores the result register in the parent's
 * TopOfStack entry. Comparisons either jump to TopOfStack.Label when OptimizeJump is set, clearing
 * register and label afterwards, or produce a value with a set-on-condition instruction. The flags
 * bVersionGreaterEqualV35700 and bVersionGreaterEqualV35340 switch between alternative code
 * shapes.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using _3S.Library.Utilities;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Codex86_64
{
    public partial class Codex86_64 : ICodegenerator, ICodegenerator2, ICodegenerator3, ICodegenerator4, ICodegenerator5, ICodegenerator6, ICodegenerator7, ICodegenerator8, ICodegenerator9, ICodegenerator10, IDisassembler, IDisassembler2
    {
        /// <summary>
        /// Emits a real-typed comparison, unary, multiply-add or binary arithmetic operation;
        /// returns false only for an unsupported operator, and in that case nothing has been
        /// generated.
        /// </summary>
        private bool GenerateFPUOp(IOperatorExpression op, int[] anNestingDepths, TypeClass tcOperator)
        {
            // Only the first operand's type is checked, so the second and third operands are
            // assumed to share its real class.
            Assert(Adapter.IsReal(op.Operands[0].Type.DeRefType.Class), "Real type expected");
            int count = op.Operands.Length;
            switch (op.Code)
            {
                case Operator.Less:
                case Operator.Greater:
                case Operator.LessEqual:
                case Operator.GreaterEqual:
                case Operator.Equal:
                case Operator.Unequal:
                case Operator.JumpIfFalse:
                case Operator.JumpIfTrue:
                case Operator.SmartJumpIfFalse:
                case Operator.SmartJumpIfTrue:
                case Operator.JumpIfEqual:
                case Operator.JumpIfUnequal:
                    Assert(count == 2, "2 operands expected");
                    // Read before the operands are generated, because generating them pushes and
                    // pops attribute entries and TopOfStack must again be this expression's entry
                    // when the flag is used.
                    bool optimize = TopOfStack.OptimizeJump;
                    Operator curOp = op.Code;

                    // By default the more deeply nested operand decides the order: with depths
                    // [3,1] swap is true and operand 0 is generated first.
                    bool swap = (anNestingDepths[0] > anNestingDepths[1]);
                    // Under this flag the ordered comparisons get a fixed order instead; Equal,
                    // Unequal, JumpIfEqual and JumpIfUnequal keep the nesting-depth choice.
                    if (bVersionGreaterEqualV35700)
                    {
                        switch (op.Code)
                        {
                            case Operator.Less:
                            case Operator.LessEqual:
                            case Operator.SmartJumpIfFalse:
                            case Operator.SmartJumpIfTrue:
                                swap = true; break;
                            case Operator.Greater:
                            case Operator.GreaterEqual:
                            case Operator.JumpIfTrue:
                            case Operator.JumpIfFalse:
                                swap = false; break;
                        }
                    }

                    // Swapped means source order (operand 0 first), so the condition is mirrored;
                    // for example Less becomes Greater and GreaterEqual becomes LessEqual, which
                    // keeps the meaning of a < b while the operands trade places.
                    if (swap)
                    {
                        PushAttributes();
                        Adapter.Generate(op.Operands[0]);
                        PopAttributes();

                        PushAttributes();
                        Adapter.Generate(op.Operands[1]);
                        PopAttributes();

                        // The Smart and plain jump operators are mirrored as if they were the
                        // ordered comparisons paired with them in each case label; Equal and
                        // Unequal variants need no mirroring.
                        switch (op.Code)
                        {
                            case Operator.Less: case Operator.SmartJumpIfTrue: curOp = Operator.Greater; break;
                            case Operator.LessEqual: case Operator.SmartJumpIfFalse: curOp = Operator.GreaterEqual; break;
                            case Operator.Greater: case Operator.JumpIfTrue: curOp = Operator.Less; break;
                            case Operator.GreaterEqual: case Operator.JumpIfFalse: curOp = Operator.LessEqual; break;
                        }
                    }
                    else
                    {
                        // The default order generates operand 1 first and then operand 0, with
                        // curOp left as the source operator.
                        PushAttributes();
                        Adapter.Generate(op.Operands[1]);
                        PopAttributes();

                        PushAttributes();
                        Adapter.Generate(op.Operands[0]);
                        PopAttributes();
                    }

                    // The fused compare-and-jump path is used only when the flag is clear; with
                    // bVersionGreaterEqualV35700 set, a real comparison is always turned into a
                    // register value below.
                    if (optimize && !bVersionGreaterEqualV35700)
                    {
                        Assert(TopOfStack.Label != null, "Label not known");
                        if (TopOfStack.JumpIfFalse)
                            curOp = Adapter.NegateCondition(curOp);
                        // The comparison itself is emitted with the original op.Code, while the
                        // jump uses curOp, which may be mirrored and negated.
                        m_cpu.CodeFPUOp(op.Code, false);
                        m_cpu.CodeJump(curOp, false, TopOfStack.Label);
                        // Clearing Register and Label tells the enclosing code that the result was
                        // consumed by the jump and that the label has been used.
                        TopOfStack.Register = null;
                        TopOfStack.Label = null;
                        return true;
                    }

                    // Non-jump path: compare, then allocate a fresh register and set it from the
                    // condition flags, because the FPU result is not in a general register.
                    m_cpu.CodeFPUOp(op.Code, false);

                    Register reg = m_cpu.AllocateRegister(false);
                    // Real comparisons are translated with signed set to false.
                    Condition cond = m_cpu.TranslateCondition(curOp, false);
                    // The version flag is passed on so CodeSetcc can choose its variant for this
                    // case.
                    m_cpu.CodeSetcc(cond, reg, bVersionGreaterEqualV35700);
                    TopOfStack.Register = reg;
                    break;
                case Operator.Abs:
                case Operator.Sqrt:
                case Operator.Neg:
                case Operator.Trunc:
                    // Unary real operations leave their result where CodeFPUOp puts it and do not
                    // set TopOfStack.Register.
                    Assert(count == 1, "Only 1 operand expected");
                    PushAttributes();
                    Adapter.Generate(op.Operands[0]);
                    PopAttributes();

                    m_cpu.CodeFPUOp(op.Code, false);
                    break;
                // Computes operand0 * operand1 + operand2 in that order; there is no count check,
                // so at least three operands must be present.
                case Operator.MultAdd:
                    PushAttributes();
                    Adapter.Generate(op.Operands[0]);
                    PopAttributes();

                    PushAttributes();
                    Adapter.Generate(op.Operands[1]);
                    PopAttributes();

                    // The product is formed before the third operand is generated, so only two FPU
                    // values are pending at any time.
                    m_cpu.CodeFPUOp(Operator.Mult, false);

                    PushAttributes();
                    Adapter.Generate(op.Operands[2]);
                    PopAttributes();

                    m_cpu.CodeFPUOp(Operator.Add, false);
                    break;
                case Operator.Mult:
                case Operator.Plus:
                case Operator.Minus:
                case Operator.Times:
                case Operator.Divide:
                case Operator.LongPlus:
                case Operator.LongMinus:
                case Operator.LongTimes:
                case Operator.LongDivide:
                    {
                        // The operand that is nested at least as deeply is generated first; on a
                        // tie, source order is kept.
                        Assert(count == 2, "2 operands expected");
                        bool reverse = false;
                        // Example: depths [2,2] gives source order with reverse false, and [1,4]
                        // generates operand 1 first with reverse true.
                        if (anNestingDepths[0] >= anNestingDepths[1])
                        {
                            PushAttributes();
                            Adapter.Generate(op.Operands[0]);
                            PopAttributes();

                            PushAttributes();
                            Adapter.Generate(op.Operands[1]);
                            PopAttributes();
                        }
                        else
                        {
                            PushAttributes();
                            Adapter.Generate(op.Operands[1]);
                            PopAttributes();

                            PushAttributes();
                            Adapter.Generate(op.Operands[0]);
                            PopAttributes();

                            // reverse tells CodeFPUOp that the operands arrived in the opposite
                            // order, which matters for Minus and Divide.
                            reverse = true;
                        }

                        m_cpu.CodeFPUOp(op.Code, reverse);
                    }
                    break;
                // The assert fires for any real operator not listed, and false is returned with no
                // code emitted.
                default:
                    Assert(false, "Unsupported real operation");
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Emits a two-operand operation in which one operand is read directly from a fixed memory
        /// location. Every false return comes before any operand is generated, so nothing has been
        /// emitted when false comes back.
        /// </summary>
        private bool GenerateRegMemOp(IOperatorExpression op, TypeClass tcOperator)
        {
            if (op.Operands.Length != 2)
            {
                return false;
            }

            // An explicit operator class takes precedence; TypeClass.Undefined falls back to the
            // left operand's type.
            TypeClass cls = tcOperator;
            if (cls == TypeClass.Undefined)
            {
                cls = op.Operands[0].Type.DeRefType.Class;
            }

            // Literal operands are rejected here, so this path never handles a constant operand.
            if (op.Operands[0].IsLiteral || op.Operands[1].IsLiteral)
            {
                return false;
            }

            // Only scalar classes of at least 4 bytes are handled, so byte and 16-bit operands
            // return false.
            if (Adapter.GetTypeSize(cls) < 4 || !Adapter.IsScalar(cls))
            {
                return false;
            }

            bool isInteger = Adapter.IsLInteger(cls);
            bool isReal = Adapter.IsReal(cls);

            IExpression expr = null;
            bool reverse = false;

            IDataLocation location;

            // Preferred shape: operand 1 sits at an absolute (non-relative) location and operand 0
            // is evaluated into a register.
            location = op.Operands[1].DataLocation(Scope);
            if (location != null && !location.IsRelativ)
            {
                expr = op.Operands[0];
            }

            // Fallback: operand 0 is the memory operand, operand 1 is evaluated, and reverse
            // records that memory is now on the left.
            if (expr == null)
            {
                location = op.Operands[0].DataLocation(Scope);
                if (location != null && !location.IsRelativ)
                {
                    expr = op.Operands[1];
                    reverse = true;
                }
            }

            if (expr == null)
            {
                return false;
            }

            switch (op.Code)
            {
                case Operator.Minus:
                case Operator.LongMinus:
                    {
                        // Real subtraction passes reverse on, because mem - value and value - mem
                        // differ; the result stays with the FPU, so Register is null.
                        if (isReal)
                        {
                            PushAttributes();
                            Adapter.Generate(expr);
                            PopAttributes();

                            m_cpu.CodeRegMemOp(op.Code, cls, null, location.Area, location.Offset, reverse);
                            TopOfStack.Register = null;
                        }
                        else
                        {
                            // Integer subtraction has no reversed register-memory form here, so
                            // memory - register is declined before any code is emitted.
                            if (reverse)
                            {
                                return false;
                            }

                            PushAttributes();
                            Adapter.Generate(expr);
                            // The evaluated operand's register is read before PopAttributes, while
                            // TopOfStack is still that operand's entry.
                            Register reg = TopOfStack.Register;
                            PopAttributes();
                            TypeClass loperator = cls;
                            // Subtracting two pointers is emitted with the Integer class when
                            // bVersionGreaterEqualV35340 is set; otherwise the pointer class is
                            // kept.
                            if ((op.Operands[0].Type.DeRefType.Class == TypeClass.ptr) && (op.Operands[1].Type.DeRefType.Class == TypeClass.ptr) && bVersionGreaterEqualV35340)
                            {
                                loperator = TypeClass.Integer;
                            }
                            m_cpu.CodeRegMemOp(op.Code, loperator, reg, location.Area, location.Offset, false);
                            TopOfStack.Register = reg;
                        }
                        return true;
                    }
                case Operator.Times:
                case Operator.LongTimes:
                    {
                        // Real multiplication is commutative, so reverse is not passed; integer
                        // multiplication is left to other paths.
                        if (isReal)
                        {
                            PushAttributes();
                            Adapter.Generate(expr);
                            PopAttributes();

                            m_cpu.CodeRegMemOp(op.Code, cls, null, location.Area, location.Offset, false);
                            TopOfStack.Register = null;
                            return true;
                        }
                        return false;
                    }
                case Operator.Divide:
                case Operator.LongDivide:
                    {
                        // Real division, like subtraction, passes reverse because operand order
                        // changes the result.
                        if (isReal)
                        {
                            PushAttributes();
                            Adapter.Generate(expr);
                            PopAttributes();

                            m_cpu.CodeRegMemOp(op.Code, cls, null, location.Area, location.Offset, reverse);
                            TopOfStack.Register = null;
                            return true;
                        }
                        return false;
                    }
                // These operators are commutative, so the memory operand's side does not matter
                // and reverse is always false.
                case Operator.Plus:
                case Operator.And:
                case Operator.Or:
                case Operator.Xor:
                case Operator.BitAnd:
                case Operator.BitOr:
                case Operator.BitXor:
                case Operator.LongPlus:
                    {
                        PushAttributes();
                        Adapter.Generate(expr);
                        Register reg = TopOfStack.Register;
                        PopAttributes();
                        // A real operand is evaluated onto the FPU, so no general register may be
                        // returned for it.
                        if (isReal)
                        {
                            Assert(reg == null, "Invalid operator");
                        }

                        m_cpu.CodeRegMemOp(op.Code, cls, reg, location.Area, location.Offset, false);
                        TopOfStack.Register = reg;
                        return true;
                    }
                case Operator.Less:
                case Operator.Greater:
                case Operator.LessEqual:
                case Operator.GreaterEqual:
                case Operator.Equal:
                case Operator.Unequal:
                case Operator.JumpIfFalse:
                case Operator.JumpIfTrue:
                case Operator.SmartJumpIfFalse:
                case Operator.SmartJumpIfTrue:
                case Operator.JumpIfEqual:
                case Operator.JumpIfUnequal:
                    {
                        // With bVersionGreaterEqualV35700 set, real comparisons against memory are
                        // used only when m_bSSE2 is set.
                        if (bVersionGreaterEqualV35700 && Adapter.IsReal(cls) && (!m_bSSE2))
                        {
                            return false;
                        }

                        bool optimize = TopOfStack.OptimizeJump;
                        // Signedness affects only integer condition codes; real comparisons are
                        // always translated as unsigned.
                        bool signed = Adapter.IsSigned(cls) && !Adapter.IsReal(cls);

                        PushAttributes();
                        Adapter.Generate(expr);
                        Register reg = TopOfStack.Register;
                        PopAttributes();

                        Operator curOp = op.Code;
                        // When memory is on the left, the condition is mirrored: for mem < x, Less
                        // becomes Greater, giving x > mem.
                        if (reverse)
                        {
                            switch (op.Code)
                            {
                                case Operator.Less: case Operator.SmartJumpIfTrue: curOp = Operator.Greater; break;
                                case Operator.LessEqual: case Operator.SmartJumpIfFalse: curOp = Operator.GreaterEqual; break;
                                case Operator.Greater: case Operator.JumpIfTrue: curOp = Operator.Less; break;
                                case Operator.GreaterEqual: case Operator.JumpIfFalse: curOp = Operator.LessEqual; break;
                            }
                        }

                        // Fused path: compare against memory, then jump to the pending label,
                        // negated when the context jumps on false.
                        if (optimize)
                        {
                            Assert(TopOfStack.Label != null, "Label not known");
                            if (TopOfStack.JumpIfFalse)
                                curOp = Adapter.NegateCondition(curOp);
                            m_cpu.CodeRegMemOp(curOp, cls, reg, location.Area, location.Offset, false);
                            m_cpu.CodeJump(curOp, signed, TopOfStack.Label);
                            TopOfStack.Register = null;
                            TopOfStack.Label = null;
                            // An integer compare-and-jump leaves no value, so the operand's
                            // register is released; a real operand never had one.
                            if (!Adapter.IsReal(cls))
                            {
                                m_cpu.FreeRegister(reg);
                            }
                            else
                            {
                                Assert(reg == null, "Invalid register usage");
                            }

                            return true;
                        }
                        // The compare uses op.Code while the flags are read through curOp, which
                        // carries any mirroring.
                        m_cpu.CodeRegMemOp(op.Code, cls, reg, location.Area, location.Offset, false);
                        Condition cond = m_cpu.TranslateCondition(curOp, signed);
                        // An integer result reuses the operand's register; a real comparison first
                        // needs a register allocated for the setcc.
                        if (Adapter.IsReal(cls))
                        {
                            Assert(reg == null, "Invalid register usage");
                            reg = m_cpu.AllocateRegister(false);
                        }
                        m_cpu.CodeSetcc(cond, reg);

                        TopOfStack.Register = reg;
                        return true;
                    }
                default:
                    return false;
            }
        }

        /// <summary>
        /// Emits an integer operation in which one operand is a literal that GetLiteral can convert
        /// for the left operand's class; it returns false before emitting anything when no usable
        /// literal is in an allowed position.
        /// </summary>
        private bool GenerateConstOp(IOperatorExpression op, ICompiledType type)
        {
            // The class always comes from operand 0, even when operand 0 is the literal.
            TypeClass iClass = op.Operands[0].Type.DeRefType.Class;
            if (Adapter.IsReal(iClass) || !Adapter.IsScalar(iClass))
            {
                return false;
            }

            switch (op.Code)
            {
                case Operator.Shl:
                case Operator.Shr:
                case Operator.Rol:
                case Operator.Extend:
                case Operator.Minus:
                case Operator.LongMinus:
                    {
                        uint constant = 0;

                        // These operators are not commutative, so the constant must be the right
                        // operand; a left literal or a failed conversion returns false.
                        if (!(op.Operands[1].IsLiteral && GetLiteral(op.Operands[1].Literal(m_scope), iClass, out constant)))
                        {
                            return false;
                        }

                        PushAttributes();
                        Adapter.Generate(op.Operands[0]);
                        Register reg = TopOfStack.Register;
                        PopAttributes();
                        
                        // An Extend whose operand is an intermediate result first has its register
                        // extended for iClass, before the constant operation.
                        if (op.Code == Operator.Extend && IsIntermediateResult(op.Operands[0]))
                        {
                            m_cpu.CodeExtendRegister(iClass, reg);
                        }

                        m_cpu.CodeOperatorConst(op.Code, iClass, reg, constant);
                        TopOfStack.Register = reg;
                        return true;
                    }
                case Operator.Plus:
                case Operator.And:
                case Operator.Or:
                case Operator.Xor:
                case Operator.BitAnd:
                case Operator.BitOr:
                case Operator.BitXor:
                case Operator.LongPlus:
                    {
                        uint constant = 0;
                        Register reg;
                        // A left literal is tried first, so when both operands are literals
                        // operand 0 becomes the constant and operand 1 is generated.
                        if (op.Operands[0].IsLiteral && GetLiteral(op.Operands[0].Literal(m_scope), iClass, out constant))
                        {
                            PushAttributes();
                            Adapter.Generate(op.Operands[1]);
                            reg = TopOfStack.Register;
                            PopAttributes();
                            m_cpu.CodeOperatorConst(op.Code, iClass, reg, constant);
                            TopOfStack.Register = reg;
                            return true;
                        }
                        if (op.Operands[1].IsLiteral && GetLiteral(op.Operands[1].Literal(m_scope), iClass, out constant))
                        {
                            PushAttributes();
                            Adapter.Generate(op.Operands[0]);
                            reg = TopOfStack.Register;
                            PopAttributes();
                            m_cpu.CodeOperatorConst(op.Code, iClass, reg, constant);
                            TopOfStack.Register = reg;
                            return true;
                        }
                        return false;
                    }
                case Operator.Less:
                case Operator.Greater:
                case Operator.LessEqual:
                case Operator.GreaterEqual:
                case Operator.Equal:
                case Operator.Unequal:
                case Operator.JumpIfFalse:
                case Operator.JumpIfTrue:
                case Operator.SmartJumpIfFalse:
                case Operator.SmartJumpIfTrue:
                case Operator.JumpIfEqual:
                case Operator.JumpIfUnequal:
                    {
                        // The flag is read before operand generation, which changes TopOfStack
                        // until PopAttributes runs.
                        bool optimize = TopOfStack.OptimizeJump;
                        uint constant = 0;
                        bool signed = false;
                        bool reverse = false;
                        Register reg = null;
                        // A literal on the left makes the other operand the register side and sets
                        // reverse so the condition is mirrored; for example 5 < x becomes x > 5.
                        if (op.Operands[0].IsLiteral && GetLiteral(op.Operands[0].Literal(m_scope), iClass, out constant))
                        {
                            PushAttributes();
                            Adapter.Generate(op.Operands[1]);
                            reg = TopOfStack.Register;
                            PopAttributes();
                            signed = Adapter.IsSigned(iClass);
                            reverse = true;
                        }
                        else if (op.Operands[1].IsLiteral && GetLiteral(op.Operands[1].Literal(m_scope), iClass, out constant))
                        {
                            PushAttributes();
                            Adapter.Generate(op.Operands[0]);
                            reg = TopOfStack.Register;
                            PopAttributes();
                            signed = Adapter.IsSigned(iClass);
                        }
                        else
                        {
                            return false;
                        }

                        // The mirroring table is the same as in the other two methods, and Equal
                        // and Unequal forms pass through unchanged.
                        Operator curOp = op.Code;
                        if (reverse)
                        {
                            switch (op.Code)
                            {
                                case Operator.Less: case Operator.SmartJumpIfTrue: curOp = Operator.Greater; break;
                                case Operator.LessEqual: case Operator.SmartJumpIfFalse: curOp = Operator.GreaterEqual; break;
                                case Operator.Greater: case Operator.JumpIfTrue: curOp = Operator.Less; break;
                                case Operator.GreaterEqual: case Operator.JumpIfFalse: curOp = Operator.LessEqual; break;
                            }
                        }

                        if (optimize)
                        {
                            Assert(TopOfStack.Label != null, "Label not known");
                            if (TopOfStack.JumpIfFalse)
                                curOp = Adapter.NegateCondition(curOp);
                            // This CodeJump overload takes the class, register and constant, so
                            // the compare against the constant and the branch are emitted
                            // together.
                            m_cpu.CodeJump(curOp, iClass, reg, constant, TopOfStack.Label);
                            TopOfStack.Register = null;
                            TopOfStack.Label = null;
                            // After a fused jump no value remains, so the operand's register is
                            // freed.
                            m_cpu.FreeRegister(reg);
                            return true;
                        }

                        // Non-jump path: compare the register with the constant, then overwrite
                        // the same register with the condition result.
                        m_cpu.CodeOperatorConst(op.Code, iClass, reg, constant);

                        // Signedness is taken from iClass, so signed and unsigned integers map to
                        // different condition codes.
                        Condition cond = m_cpu.TranslateCondition(curOp, signed);

                        m_cpu.CodeSetcc(cond, reg);

                        TopOfStack.Register = reg;

                        return true;
                    }
                default:
                    return false;
            }
        }
    }
}
