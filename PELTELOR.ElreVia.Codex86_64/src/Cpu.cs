// Written for this build: part of 133's x86-64 back end (not shipped with the part's pieces).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Codex86_64
{
    /// <summary>
    /// The x86-64 back end of the code generator: it owns the registers and emits the machine code of
    /// the operations the generator asks for (encodings as the Intel/AMD manuals give them). Integer
    /// operations work at the width of their type (8, 16, 32 or 64 bits), reals in SSE2 registers
    /// (the x87 forms are kept for a generator without SSE2). Jumps take a label; the distances are
    /// filled in by <see cref="Finish"/>. A data area operand is addressed by its offset only
    /// (absolute [disp32]); adding the area's base is the linker's work.
    /// </summary>
    internal class Cpu
    {
        /// <summary>The kinds of operation, whatever name the generator gives the operator.</summary>
        enum Op { None, Add, Sub, Mul, Div, Mod, And, Or, Xor, AndN, OrN, XorN, Shl, Shr, Rol, Ror, Min, Max, Not, Neg, Abs, Sqrt, Trunc, Move, Extend, Eq, Ne, Lt, Gt, Le, Ge }

        struct Fixup
        {
            public int Position;
            public string Label;
            /// <summary>The position the distance is counted from.</summary>
            public int Origin;
        }

        /// <summary>
        /// RAX, RCX and RDX are handed out last: division and multiplication need RAX (and RDX), shifts
        /// RCX. RSP and RBP keep the frame; R12..R15 are left to the caller.
        /// </summary>
        static readonly Registername[] s_integerOrder =
        {
            Registername.RBX, Registername.RSI, Registername.RDI, Registername.R8, Registername.R9,
            Registername.R10, Registername.R11, Registername.RDX, Registername.RCX, Registername.RAX
        };

        readonly ICodeAdapter m_adapter;
        readonly List<byte> m_code = new List<byte>();
        readonly Dictionary<string, int> m_labels = new Dictionary<string, int>();
        readonly List<Fixup> m_fixups = new List<Fixup>();
        readonly List<KeyValuePair<int, IExprement>> m_breakpoints = new List<KeyValuePair<int, IExprement>>();
        readonly Register[] m_registers = new Register[32];

        public Cpu(ICodeAdapter adapter)
        {
            m_adapter = adapter;
            for (int i = 0; i < m_registers.Length; i++)
                m_registers[i] = new Register((Registername)i);
        }

        /// <summary>The number of values on the x87 stack.</summary>
        public int FPUEntries { get; set; }

        public Register R_RAX
        {
            get { return m_registers[(int)Registername.RAX]; }
        }

        public Register R_RCX
        {
            get { return m_registers[(int)Registername.RCX]; }
        }

        Register R_RDX
        {
            get { return m_registers[(int)Registername.RDX]; }
        }

        /// <summary>The offset of the next instruction.</summary>
        public int Position
        {
            get { return m_code.Count; }
        }

        #region Registers

        /// <summary>A free register (an SSE register for a real); fails when every one holds a value.</summary>
        public Register AllocateRegister(bool bReal)
        {
            if (bReal)
            {
                for (int i = (int)Registername.XMM0; i <= (int)Registername.XMM15; i++)
                {
                    if (!m_registers[i].InUse)
                        return Take(m_registers[i]);
                }
            }
            else
            {
                foreach (Registername name in s_integerOrder)
                {
                    if (!m_registers[(int)name].InUse)
                        return Take(m_registers[(int)name]);
                }
            }
            throw new InvalidOperationException("Codex86_64: no free register");
        }

        static Register Take(Register reg)
        {
            reg.Use();
            return reg;
        }

        /// <summary>Frees the register; null (a value on the x87 stack or a jump) is allowed.</summary>
        public void FreeRegister(Register reg)
        {
            if (reg != null)
                reg.Free();
        }

        #endregion

        #region Labels, breakpoints, result

        public void DefineLabel(string stLabel)
        {
            if (m_labels.ContainsKey(stLabel))
                throw new InvalidOperationException("Codex86_64: label defined twice: " + stLabel);
            m_labels.Add(stLabel, Position);
        }

        /// <summary>Notes where the code of the statement starts (a breakpoint is set there).</summary>
        public void DefineBreakpoint(IExprement statement)
        {
            m_breakpoints.Add(new KeyValuePair<int, IExprement>(Position, statement));
        }

        /// <summary>The machine code with every jump distance filled in.</summary>
        public byte[] Finish()
        {
            byte[] code = m_code.ToArray();
            foreach (Fixup fixup in m_fixups)
            {
                int nTarget;
                if (!m_labels.TryGetValue(fixup.Label, out nTarget))
                    throw new InvalidOperationException("Codex86_64: label not defined: " + fixup.Label);
                BitConverter.GetBytes(nTarget - fixup.Origin).CopyTo(code, fixup.Position);
            }
            return code;
        }

        #endregion

        #region Operators

        static Op Kind(Operator op)
        {
            switch (op)
            {
                case Operator.Plus: case Operator.ADD: case Operator.LongPlus: case Operator.addAssign:
                    return Op.Add;
                case Operator.Minus: case Operator.SUB: case Operator.LongMinus: case Operator.subAssign:
                    return Op.Sub;
                case Operator.Times: case Operator.MUL: case Operator.Mult: case Operator.LongTimes: case Operator.mulAssign:
                    return Op.Mul;
                case Operator.Divide: case Operator.DIV: case Operator.LongDivide: case Operator.divAssign:
                    return Op.Div;
                case Operator.Mod:
                    return Op.Mod;
                case Operator.And: case Operator.BitAnd:
                    return Op.And;
                case Operator.Or: case Operator.BitOr:
                    return Op.Or;
                case Operator.Xor: case Operator.BitXor:
                    return Op.Xor;
                case Operator.ANDN:
                    return Op.AndN;
                case Operator.ORN:
                    return Op.OrN;
                case Operator.XORN:
                    return Op.XorN;
                case Operator.Shl:
                    return Op.Shl;
                case Operator.Shr:
                    return Op.Shr;
                case Operator.Rol:
                    return Op.Rol;
                case Operator.ROR:
                    return Op.Ror;
                case Operator.MIN:
                    return Op.Min;
                case Operator.MAX:
                    return Op.Max;
                case Operator.Not: case Operator.BITNEG:
                    return Op.Not;
                case Operator.Negate:
                    return Op.Neg;
                case Operator.Abs:
                    return Op.Abs;
                case Operator.Sqrt:
                    return Op.Sqrt;
                case Operator.Trunc:
                    return Op.Trunc;
                case Operator.assign:
                    return Op.Move;
                case Operator.Extend:
                    return Op.Extend;
                case Operator.Equal: case Operator.EQ: case Operator.eqU: case Operator.JumpIfEqual:
                    return Op.Eq;
                case Operator.NotEqual: case Operator.NE: case Operator.neU: case Operator.JumpIfUnequal:
                    return Op.Ne;
                case Operator.Less: case Operator.LT: case Operator.ltU: case Operator.SmartJumpIfTrue:
                    return Op.Lt;
                case Operator.Greater: case Operator.GT: case Operator.gtU: case Operator.JumpIfTrue:
                    return Op.Gt;
                case Operator.LessEqual: case Operator.LE: case Operator.leU: case Operator.SmartJumpIfFalse:
                    return Op.Le;
                case Operator.GreaterEqual: case Operator.GE: case Operator.geU: case Operator.JumpIfFalse:
                    return Op.Ge;
                default:
                    return Op.None;
            }
        }

        static bool IsCompare(Op kind)
        {
            return kind >= Op.Eq;
        }

        /// <summary>The condition under which the comparison holds after CMP (or a real compare: unsigned).</summary>
        public Condition TranslateCondition(Operator op, bool bSigned)
        {
            switch (Kind(op))
            {
                case Op.Eq: return Condition.E;
                case Op.Ne: return Condition.NE;
                case Op.Lt: return bSigned ? Condition.L : Condition.B;
                case Op.Gt: return bSigned ? Condition.G : Condition.A;
                case Op.Le: return bSigned ? Condition.LE : Condition.BE;
                case Op.Ge: return bSigned ? Condition.GE : Condition.AE;
                default: throw Unsupported(op);
            }
        }

        static Exception Unsupported(object what)
        {
            return new NotSupportedException("Codex86_64: no code for " + what);
        }

        int SizeOf(TypeClass tc)
        {
            int nSize = m_adapter.GetTypeSize(tc);
            if (nSize != 1 && nSize != 2 && nSize != 4 && nSize != 8)
                throw Unsupported(tc);
            return nSize;
        }

        /// <summary>The /digit of the ALU group (80/81) and the base opcode of its register forms.</summary>
        static int AluDigit(Op kind)
        {
            switch (kind)
            {
                case Op.Add: return 0;
                case Op.Or: case Op.OrN: return 1;
                case Op.And: case Op.AndN: return 4;
                case Op.Sub: return 5;
                case Op.Xor: case Op.XorN: return 6;
                default: return 7; // CMP
            }
        }

        /// <summary>dest := dest op src (integer registers); a comparison sets the flags for dest ? src.</summary>
        public void CodeOperator(Operator op, TypeClass tc, Register dest, Register src)
        {
            Op kind = Kind(op);
            int nSize = SizeOf(tc);
            bool bSigned = m_adapter.IsSigned(tc);
            switch (kind)
            {
                case Op.Add: case Op.Sub: case Op.And: case Op.Or: case Op.Xor:
                case Op.Eq: case Op.Ne: case Op.Lt: case Op.Gt: case Op.Le: case Op.Ge:
                    Alu(nSize, AluDigit(kind), dest, src);
                    break;
                case Op.AndN: case Op.OrN: case Op.XorN:
                    Group3(nSize, 2, src); // NOT src (src is freed after the operation)
                    Alu(nSize, AluDigit(kind), dest, src);
                    break;
                case Op.Mul:
                    // IMUL r, r/m gives the low half for signed and unsigned alike; bytes use the 32-bit form.
                    RR(nSize == 1 ? 4 : nSize, new byte[] { 0x0F, 0xAF }, dest.Number, src.Number, false);
                    break;
                case Op.Div: case Op.Mod:
                    DivMod(kind, nSize, bSigned, dest, src);
                    break;
                case Op.Shl: case Op.Shr: case Op.Rol: case Op.Ror:
                    if (src.Name != Registername.RCX)
                        throw new InvalidOperationException("Codex86_64: the shift count must be in RCX");
                    RD(nSize, new[] { nSize == 1 ? (byte)0xD2 : (byte)0xD3 }, ShiftDigit(kind), dest.Number, nSize == 1);
                    break;
                case Op.Min: case Op.Max:
                    // dest := src when dest > src (MIN) or dest < src (MAX)
                    Alu(nSize, 7, dest, src);
                    Condition cc = kind == Op.Min ? (bSigned ? Condition.G : Condition.A) : (bSigned ? Condition.L : Condition.B);
                    RR(nSize == 1 ? 4 : nSize, new byte[] { 0x0F, (byte)(0x40 + (int)cc) }, dest.Number, src.Number, false);
                    break;
                case Op.Not:
                    Group3(nSize, 2, dest);
                    break;
                case Op.Abs:
                    {
                        // TEST dest,dest; JNS over; NEG dest
                        RR(nSize, new[] { nSize == 1 ? (byte)0x84 : (byte)0x85 }, dest.Number, dest.Number, nSize == 1);
                        int nJump = Position;
                        Emit(0x79, 0);
                        Group3(nSize, 3, dest);
                        m_code[nJump + 1] = (byte)(Position - nJump - 2);
                        break;
                    }
                default:
                    throw Unsupported(op);
            }
        }

        /// <summary>reg := reg op constant; a comparison sets the flags for reg ? constant. A 64-bit constant is sign-extended.</summary>
        public void CodeOperatorConst(Operator op, TypeClass tc, Register reg, uint uConst)
        {
            Op kind = Kind(op);
            int nSize = SizeOf(tc);
            switch (kind)
            {
                case Op.Add: case Op.Sub: case Op.And: case Op.Or: case Op.Xor:
                case Op.Eq: case Op.Ne: case Op.Lt: case Op.Gt: case Op.Le: case Op.Ge:
                    RD(nSize, new[] { nSize == 1 ? (byte)0x80 : (byte)0x81 }, AluDigit(kind), reg.Number, nSize == 1);
                    EmitImmediate(uConst, nSize == 8 ? 4 : nSize);
                    break;
                case Op.Shl: case Op.Shr: case Op.Rol: case Op.Ror:
                    ShiftConst(nSize, ShiftDigit(kind), reg, (byte)uConst);
                    break;
                case Op.Extend:
                    {
                        // Sign-extends the value from its low uConst bits to the width of the type.
                        int nShift = nSize * 8 - (int)uConst;
                        if (uConst > 0 && nShift > 0)
                        {
                            ShiftConst(nSize, 4, reg, (byte)nShift);
                            ShiftConst(nSize, 7, reg, (byte)nShift);
                        }
                        break;
                    }
                default:
                    throw Unsupported(op);
            }
        }

        static int ShiftDigit(Op kind)
        {
            switch (kind)
            {
                case Op.Rol: return 0;
                case Op.Ror: return 1;
                case Op.Shl: return 4;
                default: return 5; // SHR (logical: IEC shifts bit strings)
            }
        }

        void ShiftConst(int nSize, int nDigit, Register reg, byte byCount)
        {
            RD(nSize, new[] { nSize == 1 ? (byte)0xC0 : (byte)0xC1 }, nDigit, reg.Number, nSize == 1);
            Emit(byCount);
        }

        /// <summary>The dividend is in RAX (it gets the quotient or the remainder); RDX is saved when it holds a value.</summary>
        void DivMod(Op kind, int nSize, bool bSigned, Register dest, Register src)
        {
            if (dest.Name != Registername.RAX)
                throw new InvalidOperationException("Codex86_64: the dividend must be in RAX");
            bool bSaveRdx = R_RDX.InUse && src.Name != Registername.RDX;
            if (bSaveRdx)
                Emit(0x52); // PUSH RDX
            if (nSize < 4)
            {
                Extend(dest, nSize, bSigned, false);
                Extend(src, nSize, bSigned, false);
                nSize = 4;
            }
            if (bSigned)
            {
                if (nSize == 8)
                    Emit(0x48);
                Emit(0x99); // CDQ / CQO
            }
            else
            {
                Emit(0x31, 0xD2); // XOR EDX,EDX
            }
            Group3(nSize, bSigned ? 7 : 6, src); // IDIV / DIV src
            if (kind == Op.Mod)
                RR(nSize, new byte[] { 0x89 }, (int)Registername.RDX, (int)Registername.RAX, false); // MOV RAX,RDX
            if (bSaveRdx)
                Emit(0x5A); // POP RDX
        }

        void Alu(int nSize, int nDigit, Register dest, Register src)
        {
            RR(nSize, new[] { (byte)(nDigit * 8 + (nSize == 1 ? 0 : 1)) }, src.Number, dest.Number, nSize == 1);
        }

        /// <summary>The F6/F7 group (2 NOT, 3 NEG, 6 DIV, 7 IDIV) on a register.</summary>
        void Group3(int nSize, int nDigit, Register reg)
        {
            RD(nSize, new[] { nSize == 1 ? (byte)0xF6 : (byte)0xF7 }, nDigit, reg.Number, nSize == 1);
        }

        #endregion

        #region Moves, loads, stores, conversions

        /// <summary>dst := src (both integer or both SSE registers).</summary>
        public void CodeMove(Register src, Register dst, TypeClass tc)
        {
            if (src == dst)
                return;
            if (src.IsReal)
                RR(4, new byte[] { 0x0F, 0x28 }, dst.Number, src.Number, false); // MOVAPS
            else
                RR(SizeOf(tc) == 8 ? 8 : 4, new byte[] { 0x89 }, src.Number, dst.Number, false);
        }

        public void CodeExchange(Register reg1, Register reg2, bool b64)
        {
            RR(b64 ? 8 : 4, new byte[] { 0x87 }, reg2.Number, reg1.Number, false);
        }

        /// <summary>Loads a constant (the bits of a REAL or LREAL for an SSE register).</summary>
        public void CodeLoadConstant(ulong ulValue, TypeClass tc, Register dest)
        {
            if (dest.IsReal)
            {
                Register temp = AllocateRegister(false);
                bool b64 = SizeOf(tc) == 8;
                LoadConstant(b64 ? ulValue : (uint)ulValue, temp);
                Sse(0x66, b64, 0x6E, dest.Number, temp.Number); // MOVD/MOVQ xmm, r
                FreeRegister(temp);
                return;
            }
            LoadConstant(SizeOf(tc) == 8 ? ulValue : (uint)ulValue, dest);
        }

        void LoadConstant(ulong ulValue, Register dest)
        {
            int nReg = dest.Number;
            if (ulValue <= uint.MaxValue)
            {
                Rex(false, 0, 0, nReg, false, false);
                Emit((byte)(0xB8 + (nReg & 7)));
                EmitImmediate(ulValue, 4);
            }
            else if ((long)ulValue >= int.MinValue && (long)ulValue < 0)
            {
                RD(8, new byte[] { 0xC7 }, 0, nReg, false);
                EmitImmediate(ulValue, 4);
            }
            else
            {
                Rex(true, 0, 0, nReg, false, false);
                Emit((byte)(0xB8 + (nReg & 7)));
                EmitImmediate(ulValue, 8);
            }
        }

        /// <summary>Extends the value of the type in the register to 32 bits (or to 64 with b64) by its sign.</summary>
        public void CodeExtend(Register reg, TypeClass tc, bool b64)
        {
            Extend(reg, SizeOf(tc), m_adapter.IsSigned(tc), b64);
        }

        public void CodeExtendRegister(TypeClass tc, Register reg)
        {
            CodeExtend(reg, tc, false);
        }

        void Extend(Register reg, int nSize, bool bSigned, bool b64)
        {
            switch (nSize)
            {
                case 1:
                case 2:
                    RR(bSigned && b64 ? 8 : 4, new byte[] { 0x0F, (byte)((bSigned ? 0xBE : 0xB6) + (nSize == 2 ? 1 : 0)) }, reg.Number, reg.Number, nSize == 1);
                    break;
                case 4:
                    if (b64)
                        RR(bSigned ? 8 : 4, new[] { bSigned ? (byte)0x63 : (byte)0x89 }, reg.Number, reg.Number, false);
                    break;
            }
        }

        /// <summary>dest := [base + index * scale + offset].</summary>
        public void CodeLoad(TypeClass tc, Register regBase, Register regIndex, int nScale, Register dest, int nOffset)
        {
            int nSize = SizeOf(tc);
            if (dest.IsReal)
                Mem(nSize == 8 ? (byte)0xF2 : (byte)0xF3, false, new byte[] { 0x0F, 0x10 }, dest.Number, regBase, regIndex, nScale, nOffset, false);
            else if (nSize >= 4)
                Mem(0, nSize == 8, new byte[] { 0x8B }, dest.Number, regBase, regIndex, nScale, nOffset, false);
            else
                Mem(0, false, new byte[] { 0x0F, (byte)((m_adapter.IsSigned(tc) ? 0xBE : 0xB6) + (nSize == 2 ? 1 : 0)) }, dest.Number, regBase, regIndex, nScale, nOffset, false);
        }

        /// <summary>[base + index * scale + offset] := src.</summary>
        public void CodeStore(TypeClass tc, Register regBase, Register regIndex, int nScale, Register src, int nOffset)
        {
            int nSize = SizeOf(tc);
            if (src.IsReal)
                Mem(nSize == 8 ? (byte)0xF2 : (byte)0xF3, false, new byte[] { 0x0F, 0x11 }, src.Number, regBase, regIndex, nScale, nOffset, false);
            else
                Mem(nSize == 2 ? (byte)0x66 : (byte)0, nSize == 8, new[] { nSize == 1 ? (byte)0x88 : (byte)0x89 }, src.Number, regBase, regIndex, nScale, nOffset, nSize == 1);
        }

        /// <summary>
        /// Converts the value in the register; returns the register of the result (a new one when it
        /// changes between integer and SSE registers; the old one is freed). Integers are extended to 64
        /// bits by the sign of their type (a narrower target uses the low bits); a real becomes an integer
        /// rounded to the nearest; to BOOL a value becomes 1 when it is not zero. An implicit conversion
        /// gives the same code.
        /// </summary>
        public Register CodeConvert(Register reg, TypeClass tcFrom, TypeClass tcTo, bool bImplicit)
        {
            if (tcFrom == tcTo)
                return reg;
            bool bFromReal = m_adapter.IsReal(tcFrom);
            bool bToReal = m_adapter.IsReal(tcTo);
            if (tcTo == TypeClass.BOOL)
            {
                Register result = reg;
                if (bFromReal)
                {
                    // The bits without the sign are not 0 (-0.0 is FALSE too).
                    result = AllocateRegister(false);
                    bool b64 = SizeOf(tcFrom) == 8;
                    Sse(0x66, b64, 0x7E, reg.Number, result.Number); // MOVD/MOVQ r, xmm
                    RD(b64 ? 8 : 4, new byte[] { 0xD1 }, 4, result.Number, false); // SHL r,1
                    FreeRegister(reg);
                }
                else
                {
                    int nSize = SizeOf(tcFrom);
                    RR(nSize, new[] { nSize == 1 ? (byte)0x84 : (byte)0x85 }, reg.Number, reg.Number, nSize == 1); // TEST
                }
                CodeSetcc(Condition.NE, result);
                return result;
            }
            if (!bFromReal && !bToReal)
            {
                Extend(reg, SizeOf(tcFrom), m_adapter.IsSigned(tcFrom), true);
                return reg;
            }
            if (!bFromReal)
            {
                Extend(reg, SizeOf(tcFrom), m_adapter.IsSigned(tcFrom), true);
                Register xmm = AllocateRegister(true);
                Sse(SizeOf(tcTo) == 8 ? (byte)0xF2 : (byte)0xF3, true, 0x2A, xmm.Number, reg.Number); // CVTSI2SD/SS xmm, r64
                FreeRegister(reg);
                return xmm;
            }
            if (!bToReal)
            {
                Register gpr = AllocateRegister(false);
                Sse(SizeOf(tcFrom) == 8 ? (byte)0xF2 : (byte)0xF3, true, 0x2D, gpr.Number, reg.Number); // CVTSD/SS2SI r64, xmm
                FreeRegister(reg);
                return gpr;
            }
            Sse(SizeOf(tcFrom) == 8 ? (byte)0xF2 : (byte)0xF3, false, 0x5A, reg.Number, reg.Number); // CVTSD2SS / CVTSS2SD
            return reg;
        }

        #endregion

        #region Conditions and jumps

        /// <summary>reg := 1 when the condition holds, else 0. With bOrdered a real (in)equality also looks at the parity flag, so that NaN is unequal to everything.</summary>
        public void CodeSetcc(Condition cond, Register reg, bool bOrdered)
        {
            if (bOrdered && (cond == Condition.E || cond == Condition.NE))
            {
                Register temp = AllocateRegister(false);
                Setcc(cond, reg);
                Setcc(cond == Condition.E ? Condition.NP : Condition.P, temp);
                RR(1, new[] { cond == Condition.E ? (byte)0x20 : (byte)0x08 }, temp.Number, reg.Number, true); // AND / OR r8, r8
                FreeRegister(temp);
            }
            else
            {
                Setcc(cond, reg);
            }
            RR(4, new byte[] { 0x0F, 0xB6 }, reg.Number, reg.Number, true); // MOVZX r32, r8
        }

        public void CodeSetcc(Condition cond, Register reg)
        {
            CodeSetcc(cond, reg, false);
        }

        void Setcc(Condition cond, Register reg)
        {
            RD(4, new byte[] { 0x0F, (byte)(0x90 + (int)cond) }, 0, reg.Number, true);
        }

        public void CodeJump(string stLabel)
        {
            Emit(0xE9);
            EmitFixup(stLabel);
        }

        /// <summary>Jumps when the comparison holds for the flags already set.</summary>
        public void CodeJump(Operator op, bool bSigned, string stLabel)
        {
            Jcc(TranslateCondition(op, bSigned), stLabel);
        }

        public void CodeJump(Operator op, TypeClass tc, Register reg1, Register reg2, string stLabel)
        {
            if (m_adapter.IsReal(tc))
            {
                Ucomis(tc, reg1, reg2);
                Jcc(TranslateCondition(op, false), stLabel);
                return;
            }
            Alu(SizeOf(tc), 7, reg1, reg2);
            Jcc(TranslateCondition(op, m_adapter.IsSigned(tc)), stLabel);
        }

        public void CodeJump(Operator op, TypeClass tc, Register reg, uint uConst, string stLabel)
        {
            CodeOperatorConst(Operator.Equal, tc, reg, uConst); // CMP reg, constant
            Jcc(TranslateCondition(op, m_adapter.IsSigned(tc)), stLabel);
        }

        void Jcc(Condition cond, string stLabel)
        {
            Emit(0x0F, (byte)(0x80 + (int)cond));
            EmitFixup(stLabel);
        }

        /// <summary>
        /// Jumps through a table of 32-bit distances when Start &lt;= value &lt;= End and the value has a
        /// label; any other value goes on after the table. Two registers are used for the time of the jump.
        /// </summary>
        public void CodeJumpTable(Register regSwitch, JumpTable jt)
        {
            int nSize = SizeOf(jt.TypeClass);
            bool bSigned = m_adapter.IsSigned(jt.TypeClass);
            long lRange = jt.End - jt.Start;
            if (lRange < 0 || lRange > int.MaxValue / 4)
                throw Unsupported("a jump table of " + lRange + " entries");
            string stTable = m_adapter.MakeUniqueLabel("JumpTable");
            string stAfter = m_adapter.MakeUniqueLabel("JumpTableEnd");
            Register index = AllocateRegister(false);
            Register table = AllocateRegister(false);

            // index := value - Start (64 bits)
            if (nSize == 8)
                CodeMove(regSwitch, index, TypeClass.LWORD);
            else if (nSize == 4)
                RR(bSigned ? 8 : 4, new[] { bSigned ? (byte)0x63 : (byte)0x89 }, bSigned ? index.Number : regSwitch.Number, bSigned ? regSwitch.Number : index.Number, false);
            else
                RR(bSigned ? 8 : 4, new byte[] { 0x0F, (byte)((bSigned ? 0xBE : 0xB6) + (nSize == 2 ? 1 : 0)) }, index.Number, regSwitch.Number, nSize == 1);
            if (jt.Start != 0)
            {
                if (jt.Start >= int.MinValue && jt.Start <= int.MaxValue)
                {
                    RD(8, new byte[] { 0x81 }, 5, index.Number, false); // SUB index, imm32
                    EmitImmediate((ulong)jt.Start, 4);
                }
                else
                {
                    LoadConstant((ulong)jt.Start, table);
                    RR(8, new byte[] { 0x29 }, table.Number, index.Number, false); // SUB index, table
                }
            }
            RD(8, new byte[] { 0x81 }, 7, index.Number, false); // CMP index, range
            EmitImmediate((ulong)lRange, 4);
            Jcc(Condition.A, stAfter);
            // LEA table, [RIP + table]
            Rex(true, table.Number, 0, 0, false, false);
            Emit(0x8D, ModRM(0, table.Number, 5));
            EmitFixup(stTable);
            // MOVSXD index, [table + index * 4]; ADD index, table; JMP index
            Mem(0, true, new byte[] { 0x63 }, index.Number, table, index, 4, 0, false);
            RR(8, new byte[] { 0x01 }, table.Number, index.Number, false);
            RD(4, new byte[] { 0xFF }, 4, index.Number, false);
            DefineLabel(stTable);
            int nTable = Position;
            for (long lValue = jt.Start; lValue <= jt.End; lValue++)
            {
                m_fixups.Add(new Fixup { Position = Position, Label = jt.GetLabel(lValue) ?? stAfter, Origin = nTable });
                EmitImmediate(0, 4);
            }
            DefineLabel(stAfter);
            FreeRegister(index);
            FreeRegister(table);
        }

        #endregion

        #region Reals

        /// <summary>dst := dst op src for SSE registers (src null or dst for the one-operand operations); a comparison sets the flags for dst ? src.</summary>
        public void CodeSSE2RROp(Operator op, TypeClass tc, Register dst, Register src)
        {
            Op kind = Kind(op);
            bool b64 = SizeOf(tc) == 8;
            byte byPrefix = b64 ? (byte)0xF2 : (byte)0xF3;
            if (IsCompare(kind))
            {
                Ucomis(tc, dst, src);
                return;
            }
            switch (kind)
            {
                case Op.Add: case Op.Mul: case Op.Sub: case Op.Div:
                    Sse(byPrefix, false, SseArithmetic(kind), dst.Number, src.Number);
                    break;
                case Op.Move:
                    if (src != dst)
                        RR(4, new byte[] { 0x0F, 0x28 }, dst.Number, src.Number, false); // MOVAPS
                    break;
                case Op.Sqrt:
                    Sse(byPrefix, false, 0x51, dst.Number, dst.Number);
                    break;
                case Op.Neg:
                    SignBit(dst, b64, 7); // BTC
                    break;
                case Op.Abs:
                    SignBit(dst, b64, 6); // BTR
                    break;
                case Op.Trunc:
                    {
                        Register temp = AllocateRegister(false);
                        Sse(byPrefix, true, 0x2C, temp.Number, dst.Number); // CVTTSD/SS2SI r64, xmm
                        Sse(byPrefix, true, 0x2A, dst.Number, temp.Number); // CVTSI2SD/SS xmm, r64
                        FreeRegister(temp);
                        break;
                    }
                default:
                    throw Unsupported(op);
            }
        }

        /// <summary>reg := reg op [offset] (a negation or an assignment loads the operand); a comparison sets the flags for reg ? [offset].</summary>
        public void CodeSSE2RMemOp(Operator op, TypeClass tc, Register reg, int nArea, int nOffset)
        {
            Op kind = Kind(op);
            bool b64 = SizeOf(tc) == 8;
            byte byPrefix = b64 ? (byte)0xF2 : (byte)0xF3;
            switch (kind)
            {
                case Op.Add: case Op.Mul: case Op.Sub: case Op.Div:
                    Mem(byPrefix, false, new byte[] { 0x0F, SseArithmetic(kind) }, reg.Number, null, null, 1, nOffset, false);
                    break;
                case Op.Move: case Op.Neg:
                    Mem(byPrefix, false, new byte[] { 0x0F, 0x10 }, reg.Number, null, null, 1, nOffset, false); // MOVSD/MOVSS
                    if (kind == Op.Neg)
                        SignBit(reg, b64, 7);
                    break;
                default:
                    if (!IsCompare(kind))
                        throw Unsupported(op);
                    Mem(b64 ? (byte)0x66 : (byte)0, false, new byte[] { 0x0F, 0x2E }, reg.Number, null, null, 1, nOffset, false); // UCOMISD/SS
                    break;
            }
        }

        static byte SseArithmetic(Op kind)
        {
            switch (kind)
            {
                case Op.Add: return 0x58;
                case Op.Mul: return 0x59;
                case Op.Sub: return 0x5C;
                default: return 0x5E;
            }
        }

        void Ucomis(TypeClass tc, Register reg1, Register reg2)
        {
            if (SizeOf(tc) == 8)
                Sse(0x66, false, 0x2E, reg1.Number, reg2.Number);
            else
                RR(4, new byte[] { 0x0F, 0x2E }, reg1.Number, reg2.Number, false);
        }

        /// <summary>Changes the sign bit of the real through an integer register (7 BTC flips it, 6 BTR clears it).</summary>
        void SignBit(Register xmm, bool b64, int nDigit)
        {
            Register temp = AllocateRegister(false);
            Sse(0x66, b64, 0x7E, xmm.Number, temp.Number); // MOVD/MOVQ r, xmm
            RD(b64 ? 8 : 4, new byte[] { 0x0F, 0xBA }, nDigit, temp.Number, false);
            Emit((byte)(b64 ? 63 : 31));
            Sse(0x66, b64, 0x6E, xmm.Number, temp.Number); // MOVD/MOVQ xmm, r
            FreeRegister(temp);
        }

        /// <summary>
        /// An operation on the x87 stack: st1 op st0 with both popped and the result pushed (st0 op st1
        /// with bReverse); a comparison sets the flags for st0 ? st1 and pops both.
        /// </summary>
        public void CodeFPUOp(Operator op, bool bReverse)
        {
            Op kind = Kind(op);
            if (IsCompare(kind))
            {
                Emit(0xDF, 0xF1); // FCOMIP st, st(1)
                Emit(0xDD, 0xD8); // FSTP st(0)
                FPUEntries -= 2;
                return;
            }
            switch (kind)
            {
                case Op.Add: Emit(0xDE, 0xC1); break; // FADDP
                case Op.Mul: Emit(0xDE, 0xC9); break; // FMULP
                case Op.Sub: Emit(0xDE, bReverse ? (byte)0xE1 : (byte)0xE9); break; // FSUBRP / FSUBP
                case Op.Div: Emit(0xDE, bReverse ? (byte)0xF1 : (byte)0xF9); break; // FDIVRP / FDIVP
                case Op.Abs: Emit(0xD9, 0xE1); return; // FABS
                case Op.Neg: Emit(0xD9, 0xE0); return; // FCHS
                case Op.Sqrt: Emit(0xD9, 0xFA); return; // FSQRT
                case Op.Trunc:
                    // FISTTP / FILD through the stack: SUB RSP,8; FISTTP qword [RSP]; FILD qword [RSP]; ADD RSP,8
                    Emit(0x48, 0x83, 0xEC, 0x08);
                    Emit(0xDD, 0x0C, 0x24);
                    Emit(0xDF, 0x2C, 0x24);
                    Emit(0x48, 0x83, 0xC4, 0x08);
                    return;
                default:
                    throw Unsupported(op);
            }
            FPUEntries--;
        }

        /// <summary>
        /// reg := reg op [offset] for an integer; for a real (x87, reg null) st0 := st0 op [offset]
        /// ([offset] op st0 with bReverse). A comparison sets the flags for reg (st0) ? [offset].
        /// </summary>
        public void CodeRegMemOp(Operator op, TypeClass tc, Register reg, int nArea, int nOffset, bool bReverse)
        {
            Op kind = Kind(op);
            int nSize = SizeOf(tc);
            if (!m_adapter.IsReal(tc))
            {
                if (kind != Op.Add && kind != Op.Sub && kind != Op.And && kind != Op.Or && kind != Op.Xor && !IsCompare(kind))
                    throw Unsupported(op);
                Mem(nSize == 2 ? (byte)0x66 : (byte)0, nSize == 8, new[] { (byte)(AluDigit(kind) * 8 + (nSize == 1 ? 2 : 3)) }, reg.Number, null, null, 1, nOffset, nSize == 1);
                return;
            }
            byte byOpcode = nSize == 8 ? (byte)0xDC : (byte)0xD8;
            if (IsCompare(kind))
            {
                Mem(0, false, new[] { nSize == 8 ? (byte)0xDD : (byte)0xD9 }, 0, null, null, 1, nOffset, false); // FLD [offset]
                Emit(0xD9, 0xC9); // FXCH
                Emit(0xDF, 0xF1); // FCOMIP st, st(1)
                Emit(0xDD, 0xD8); // FSTP st(0)
                FPUEntries--;
                return;
            }
            int nDigit;
            switch (kind)
            {
                case Op.Add: nDigit = 0; break;
                case Op.Mul: nDigit = 1; break;
                case Op.Sub: nDigit = bReverse ? 5 : 4; break;
                case Op.Div: nDigit = bReverse ? 7 : 6; break;
                default: throw Unsupported(op);
            }
            Mem(0, false, new[] { byOpcode }, nDigit, null, null, 1, nOffset, false);
        }

        #endregion

        #region Special

        /// <summary>The 64-bit time stamp counter (RDTSC) in RAX; RAX and RDX must be free.</summary>
        public Register CodeGetLTick()
        {
            R_RAX.Use();
            R_RDX.Use();
            Emit(0x0F, 0x31);             // RDTSC
            Emit(0x48, 0xC1, 0xE2, 0x20); // SHL RDX,32
            Emit(0x48, 0x09, 0xD0);       // OR RAX,RDX
            R_RDX.Free();
            return R_RAX;
        }

        /// <summary>MFENCE; there is no value.</summary>
        public Register CodeMemoryBarrier()
        {
            Emit(0x0F, 0xAE, 0xF0);
            return null;
        }

        #endregion

        #region Encoding

        void Emit(params byte[] bytes)
        {
            m_code.AddRange(bytes);
        }

        void EmitImmediate(ulong ulValue, int nBytes)
        {
            for (int i = 0; i < nBytes; i++)
                m_code.Add((byte)(ulValue >> (8 * i)));
        }

        /// <summary>A 32-bit distance to the label, counted from the end of the distance.</summary>
        void EmitFixup(string stLabel)
        {
            m_fixups.Add(new Fixup { Position = Position, Label = stLabel, Origin = Position + 4 });
            EmitImmediate(0, 4);
        }

        static byte ModRM(int nMod, int nReg, int nRm)
        {
            return (byte)((nMod << 6) | ((nReg & 7) << 3) | (nRm & 7));
        }

        /// <summary>The REX prefix when it is needed (a byte operation on SPL..DIL needs a plain one).</summary>
        void Rex(bool bW, int nReg, int nIndex, int nRm, bool bByteReg, bool bByteRm)
        {
            int nRex = (bW ? 8 : 0) | ((nReg & 8) >> 1) | ((nIndex & 8) >> 2) | ((nRm & 8) >> 3);
            if (nRex != 0 || (bByteReg && nReg >= 4 && nReg < 8) || (bByteRm && nRm >= 4 && nRm < 8))
                Emit((byte)(0x40 | nRex));
        }

        /// <summary>An instruction with two register operands at the operand size (bByteRegs: an operand is a byte register).</summary>
        void RR(int nSize, byte[] opcode, int nReg, int nRm, bool bByteRegs)
        {
            if (nSize == 2)
                Emit(0x66);
            Rex(nSize == 8, nReg, 0, nRm, bByteRegs, bByteRegs);
            Emit(opcode);
            Emit(ModRM(3, nReg, nRm));
        }

        /// <summary>An instruction with an opcode extension (/digit) and one register operand at the operand size.</summary>
        void RD(int nSize, byte[] opcode, int nDigit, int nRm, bool bByteRm)
        {
            if (nSize == 2)
                Emit(0x66);
            Rex(nSize == 8, 0, 0, nRm, false, bByteRm);
            Emit(opcode);
            Emit(ModRM(3, nDigit, nRm));
        }

        /// <summary>An SSE instruction (mandatory prefix, REX, 0F opcode) with two register operands.</summary>
        void Sse(byte byPrefix, bool bW, byte byOpcode, int nReg, int nRm)
        {
            Emit(byPrefix);
            Rex(bW, nReg, 0, nRm, false, false);
            Emit(0x0F, byOpcode, ModRM(3, nReg, nRm));
        }

        /// <summary>An instruction with a memory operand: [base + index * scale + offset], or [offset] without base and index.</summary>
        void Mem(byte byPrefix, bool bW, byte[] opcode, int nReg, Register regBase, Register regIndex, int nScale, int nOffset, bool bByteRegs)
        {
            if (byPrefix != 0)
                Emit(byPrefix);
            int nBase = regBase == null ? 0 : regBase.Number;
            int nIndex = regIndex == null ? 0 : regIndex.Number;
            Rex(bW, nReg, nIndex, nBase, bByteRegs, false);
            Emit(opcode);
            if (regBase == null)
            {
                Emit(ModRM(0, nReg, 4), 0x25); // SIB: no base, no index
                EmitImmediate((ulong)nOffset, 4);
                return;
            }
            int nMod = nOffset == 0 && (nBase & 7) != 5 ? 0 : nOffset >= sbyte.MinValue && nOffset <= sbyte.MaxValue ? 1 : 2;
            if (regIndex == null && (nBase & 7) != 4)
            {
                Emit(ModRM(nMod, nReg, nBase));
            }
            else
            {
                int nScaleBits = nScale == 8 ? 3 : nScale == 4 ? 2 : nScale == 2 ? 1 : 0;
                Emit(ModRM(nMod, nReg, 4), (byte)((nScaleBits << 6) | ((regIndex == null ? 4 : nIndex) & 7) << 3 | (nBase & 7)));
            }
            if (nMod == 1)
                Emit((byte)nOffset);
            else if (nMod == 2)
                EmitImmediate((ulong)nOffset, 4);
        }

        #endregion
    }
}
