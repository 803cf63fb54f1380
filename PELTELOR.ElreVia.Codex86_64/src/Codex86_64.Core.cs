// Written for this build: the core of 133's x86-64 code generator (its plug-in identity, the attribute
// stack, the leaves, and the helpers its shipped pieces call), which was not shipped with the part's pieces.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Codex86_64
{
    /// <summary>
    /// The x86-64 code generator. The compiler creates it by its type guid, initializes it with its code
    /// adapter and hands it the nodes; every node's result is left in the register of the attribute frame
    /// that the caller pushed (TopOfStack).
    /// </summary>
    [TypeGuid("{8CF55C3A-1400-439F-AF9C-2D2B20F195B5}")]
    public partial class Codex86_64 : IExpressionCodegenerator
    {
        readonly Stack<Attributes> m_stackAttributes = new Stack<Attributes>();
        readonly List<KeyValuePair<int, string>> m_comments = new List<KeyValuePair<int, string>>();
        ICodeAdapter m_codeadapter;
        IScope m_scope;
        Cpu m_cpu;
        byte[] m_code = new byte[0];
        bool m_bDisassemble;
        bool bVersionGreaterEqualV35340;
        bool bVersionGreaterEqualV35700;

        /// <summary>Every x86-64 processor has SSE2, so reals are computed in SSE registers.</summary>
        readonly bool m_bSSE2 = true;

        /// <summary>__GETLTICK reads the time stamp counter (RDTSC), which every x86-64 processor has.</summary>
        readonly bool m_bLTick = true;

        bool bSSE2
        {
            get { return m_bSSE2; }
        }

        ICodeAdapter Adapter
        {
            get { return m_codeadapter; }
        }

        IScope Scope
        {
            get { return m_scope; }
        }

        Attributes TopOfStack
        {
            get { return m_stackAttributes.Count == 0 ? null : m_stackAttributes.Peek(); }
        }

        void PushAttributes()
        {
            m_stackAttributes.Push(Attributes.Empty);
        }

        void PopAttributes()
        {
            m_stackAttributes.Pop();
        }

        /// <summary>An internal error of the generation.</summary>
        static void Assert(bool bCondition, string stMessage)
        {
            if (!bCondition)
                throw new InvalidOperationException("Codex86_64: " + stMessage);
        }

        #region ICodegenerator Members

        public void Initialize(ICodeAdapter codeadapter, IScope scope)
        {
            m_codeadapter = codeadapter;
            m_scope = scope;
            bVersionGreaterEqualV35340 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 40);
            bVersionGreaterEqualV35700 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0);
        }

        public void StartGeneration()
        {
            m_stackAttributes.Clear();
            m_comments.Clear();
            m_cpu = new Cpu(Adapter);
        }

        public void EndGeneration()
        {
            m_code = m_cpu.Finish();
        }

        public byte[] Code
        {
            get { return m_code; }
        }

        /// <summary>The value of the expression is left in a register (an SSE register for a real).</summary>
        public void GenerateExpression(IExpression expr)
        {
            PushAttributes();
            Adapter.Generate(expr);
            Register reg = TopOfStack.Register;
            PopAttributes();
            m_cpu.FreeRegister(reg);
        }

        public void GenerateLiteral(ILiteralExpression literalexp)
        {
            TypeClass tc = literalexp.Type != null ? literalexp.Type.Class : literalexp.ConstantType;
            ILiteralValue value = literalexp.Literal(m_scope);
            Assert(Adapter.IsScalar(tc) && value != null && value.KindOf != KindOfLiteral.LT_STRING, "Literal of an unsupported type");
            Assert(!Adapter.IsReal(tc) || bSSE2, "Real literal without SSE2");
            ulong ulBits;
            if (value.KindOf == KindOfLiteral.LT_FLOAT || Adapter.IsReal(tc))
            {
                double dValue = value.KindOf == KindOfLiteral.LT_FLOAT ? value.Float : value.KindOf == KindOfLiteral.LT_UNSIGNED_INT ? value.UnsignedLong : (double)GetLiteral(value);
                ulBits = Adapter.GetTypeSize(tc) == 8 ? (ulong)BitConverter.DoubleToInt64Bits(dValue) : BitConverter.ToUInt32(BitConverter.GetBytes((float)dValue), 0);
            }
            else
            {
                ulBits = GetLiteral(value);
            }
            Register reg = m_cpu.AllocateRegister(Adapter.IsReal(tc));
            m_cpu.CodeLoadConstant(ulBits, tc, reg);
            TopOfStack.Register = reg;
        }

        #endregion

        private bool UseSSE(TypeClass tc)
        {
            return m_bSSE2 && Adapter.IsReal(tc);
        }

        /// <summary>
        /// True for a value the generator computed (an operator or a conversion): its register may hold
        /// bits above the width of its type, where a loaded value is extended.
        /// </summary>
        public bool IsIntermediateResult(IExpression expr)
        {
            return expr is IOperatorExpression || expr is IConversionExpression;
        }

        /// <summary>
        /// The operators that have no instruction (EXPT, MOD of reals) are done by a library function,
        /// whose name and type the compiler gets for its call.
        /// </summary>
        public bool NeedsExternalFunctionCall(IOperatorExpression op, ICompiledType type, ref string stFunctionName, ref TypeClass tcWithType)
        {
            TypeClass tc = op.Operands.Length > 0 && op.Operands[0].Type != null ? op.Operands[0].Type.DeRefType.Class : type.Class;
            if (op.Code == Operator.EXPT || (op.Code == Operator.Mod && Adapter.IsReal(tc)))
            {
                stFunctionName = op.Code == Operator.EXPT ? "EXPT" : "MOD";
                tcWithType = tc;
                return true;
            }
            return false;
        }

        /// <summary>Conversions from and to strings are done by a library function (e.g. DINT_TO_STRING).</summary>
        public bool NeedsExternalFunctionCall(IConversionExpression conv, ref string stFunctionName, ref TypeClass tcWithType)
        {
            if (conv.From == TypeClass.STRING || conv.From == TypeClass.WSTRING || conv.To == TypeClass.STRING || conv.To == TypeClass.WSTRING)
            {
                stFunctionName = conv.From + "_TO_" + conv.To;
                tcWithType = conv.To;
                return true;
            }
            return false;
        }

        /// <summary>
        /// OR_ELSE (SHORTCIRCUIT_OR) and AND_THEN (SHORTCIRCUIT_XOR): the second operand is evaluated
        /// only when the first does not decide the result (TRUE for OR_ELSE, FALSE for AND_THEN).
        /// </summary>
        private void GenerateShortCircuit(IOperatorExpression op, ICompiledType type)
        {
            Assert(op.Operands.Length == 2, "2 operands expected");
            PushAttributes();
            Adapter.Generate(op.Operands[0]);
            Register regResult = TopOfStack.Register;
            PopAttributes();

            string stEnd = Adapter.MakeUniqueLabel("ShortCircuit");
            m_cpu.CodeJump(op.Code == Operator.SHORTCIRCUIT_OR ? Operator.NotEqual : Operator.Equal, TypeClass.BOOL, regResult, 0, stEnd);

            PushAttributes();
            Adapter.Generate(op.Operands[1]);
            Register regSecond = TopOfStack.Register;
            PopAttributes();

            m_cpu.CodeMove(regSecond, regResult, TypeClass.BOOL);
            m_cpu.FreeRegister(regSecond);
            m_cpu.DefineLabel(stEnd);
            TopOfStack.Register = regResult;
        }

        /// <summary>
        /// The literal as an immediate operand of the type: a value of up to 32 bits cut to the width of
        /// the type, a 64-bit value only when it is one sign-extended from 32 bits. False for anything
        /// else (reals, strings, bigger values), which is then loaded into a register.
        /// </summary>
        private bool GetLiteral(ILiteralValue value, TypeClass tc, out uint uLiteral)
        {
            uLiteral = 0;
            if (value == null || Adapter.IsReal(tc) || !Adapter.IsScalar(tc)
                || (value.KindOf != KindOfLiteral.LT_SIGNED_INT && value.KindOf != KindOfLiteral.LT_UNSIGNED_INT && value.KindOf != KindOfLiteral.LT_BOOL))
                return false;
            ulong ulValue = GetLiteral(value);
            if (Adapter.GetTypeSize(tc) == 8 && (long)ulValue != (int)ulValue)
                return false;
            uLiteral = (uint)ulValue;
            return true;
        }

        /// <summary>The bits of an integer or BOOL literal (a negative value sign-extended to 64 bits).</summary>
        private ulong GetLiteral(ILiteralValue value)
        {
            switch (value.KindOf)
            {
                case KindOfLiteral.LT_BOOL:
                    return value.Bool ? 1UL : 0UL;
                case KindOfLiteral.LT_UNSIGNED_INT:
                    return value.UnsignedLong;
                case KindOfLiteral.LT_SIGNED_INT:
                    return unchecked((ulong)value.SignedLong);
                default:
                    Assert(false, "Integer literal expected");
                    return 0;
            }
        }

        /// <summary>Notes a line of the listing at the current code offset.</summary>
        private void AppendComment(string stComment)
        {
            m_comments.Add(new KeyValuePair<int, string>(m_cpu.Position, stComment));
        }

        #region Attributes of the nodes

        private ICodeGeneratorAttributes GetCGAttributes(IExprement node)
        {
            return node.CGAttributes;
        }

        private void SetCGAttributes(IExprement node, ICodeGeneratorAttributes attributes)
        {
            node.CGAttributes = attributes;
        }

        private static ExpressionAttribures NodeAttributes(IExprement node)
        {
            ExpressionAttribures attributes = node.CGAttributes as ExpressionAttribures;
            if (attributes == null)
            {
                attributes = new ExpressionAttribures();
                node.CGAttributes = attributes;
            }
            return attributes;
        }

        /// <summary>The label the node's code jumps to (e.g. of a case value), or null.</summary>
        private string GetLabel(IExprement node)
        {
            ExpressionAttribures attributes = node.CGAttributes as ExpressionAttribures;
            return attributes == null ? null : attributes.Label;
        }

        private void SetLabel(IExprement node, string stLabel)
        {
            NodeAttributes(node).Label = stLabel;
        }

        /// <summary>The register that holds the switch value of the CASE statement the node belongs to, or null.</summary>
        private Register GetRegSwitch(IExprement node)
        {
            ExpressionAttribures attributes = node.CGAttributes as ExpressionAttribures;
            return attributes == null ? null : attributes.RegSwitch;
        }

        private void SetRegSwitch(IExprement node, Register reg)
        {
            NodeAttributes(node).RegSwitch = reg;
        }

        #endregion
    }
}
