// Stand-in of the host (IDE core) type CodeAdapter: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The compiler's side of code generation in the stand-in host: it initializes a code generator (a plug-in
    /// the caller created, e.g. by its type guid), walks the nodes of a typified expression or of a POU's body
    /// and hands each to the generator's method for its kind. Nodes the stand-in compiler does not generate
    /// (calls, variables without a memory layout, ...) are refused. The errors a generator reports are kept.
    /// </summary>
    public class CodeAdapter : ICodeAdapter6
    {
        readonly ICodegenerator _generator;
        readonly IScope _scope;
        readonly List<string> _errors = new List<string>();
        readonly Dictionary<IExprement, ICodeGeneratorAttributes> _cgAttributes = new Dictionary<IExprement, ICodeGeneratorAttributes>();
        int _nLabels;

        /// <summary>
        /// Initializes the generator with the adapter. A RISC front end must be set up with its target settings
        /// before (it creates its back end there).
        /// </summary>
        public CodeAdapter(ICodegenerator generator, IScope scope)
        {
            _generator = generator;
            _scope = scope;
            generator.Initialize(this, scope);
        }

        /// <summary>Generates the code of a typified expression and returns the generator's machine code.</summary>
        public byte[] GenerateCode(IExpression expr)
        {
            var generator = _generator as IExpressionCodegenerator;
            if (generator == null)
                throw new NotSupportedException("The code generator generates POUs, not single expressions.");
            generator.StartGeneration();
            generator.GenerateExpression(expr);
            generator.EndGeneration();
            return generator.Code;
        }

        /// <summary>
        /// Generates the code of the POU through a RISC front end (its prolog, body and epilog) and returns the
        /// compiled code the generator set on it.
        /// </summary>
        public ICompiledCode GenerateCode(ICompiledPOU cpou)
        {
            var frontEnd = _generator as IRiscFrontEnd;
            if (frontEnd == null)
                throw new NotSupportedException("The code generator generates single expressions, not POUs.");
            frontEnd.StartGeneration();
            CurrentPOU = cpou;
            try
            {
                frontEnd.Generate(cpou, true);
            }
            finally
            {
                CurrentPOU = null;
            }
            frontEnd.EndGeneration();
            return cpou.CompiledCode;
        }

        /// <summary>The errors the generator reported (internal errors of the generation), in order.</summary>
        public IList<string> Errors
        {
            get { return _errors.AsReadOnly(); }
        }

        public void Generate(IExprement node)
        {
            IExprement outer = CurrentExpression;
            CurrentExpression = node;
            try
            {
                Dispatch(node);
            }
            finally
            {
                CurrentExpression = outer;
            }
        }

        void Dispatch(IExprement node)
        {
            bool bDone;
            var frontEnd = _generator as IRiscFrontEnd;
            switch (node)
            {
                case IOperatorExpression op:
                    bDone = _generator.Generate(op, op.Operands.Select(NestingDepth).ToArray(), op.Type);
                    break;
                case ILiteralExpression literal:
                    _generator.GenerateLiteral(literal);
                    bDone = true;
                    break;
                case IConversionExpression conv when _generator is ICodegenerator2:
                    bDone = ((ICodegenerator2)_generator).Generate(conv);
                    break;
                case ICaseStatement casest when _generator is ICodegenerator2:
                    bDone = ((ICodegenerator2)_generator).Generate(casest);
                    break;
                case ICaseLabelStatement caselabel when _generator is ICodegenerator2:
                    bDone = ((ICodegenerator2)_generator).Generate(caselabel);
                    break;
                case ICaseRangeExpression caserange when _generator is ICodegenerator2:
                    bDone = ((ICodegenerator2)_generator).Generate(caserange);
                    break;
                case ISequenceStatement seq when frontEnd != null:
                    frontEnd.Generate(seq);
                    bDone = true;
                    break;
                case IExpressionStatement expstat when frontEnd != null:
                    bDone = frontEnd.Generate(expstat);
                    break;
                default:
                    throw new NotSupportedException("The stand-in compiler does not generate code for " + node + ".");
            }
            if (!bDone)
                throw new InvalidOperationException("The code generator did not generate " + node + ".");
        }

        /// <summary>0 for a leaf; one more than the deepest operand for an operator or a conversion.</summary>
        static int NestingDepth(IExpression expr)
        {
            if (expr is IOperatorExpression op)
                return 1 + op.Operands.Select(NestingDepth).DefaultIfEmpty(0).Max();
            if (expr is IConversionExpression conv)
                return 1 + NestingDepth(conv.Exp);
            return 0;
        }

        public string MakeUniqueLabel(string stBase)
        {
            return stBase + "__" + (++_nLabels);
        }

        public bool IsReal(TypeClass tc)
        {
            return TypeNames.IsFloat(tc);
        }

        public bool IsSigned(TypeClass tc)
        {
            return TypeNames.IsSigned(tc) || TypeNames.IsFloat(tc);
        }

        public bool IsLInteger(TypeClass tc)
        {
            return TypeNames.IntegerBits(tc) == 64;
        }

        public bool IsLType(TypeClass tc)
        {
            return IsLInteger(tc) || tc == TypeClass.LREAL || tc == TypeClass.LTime || tc == TypeClass.LDATE
                || tc == TypeClass.LDATEANDTIME || tc == TypeClass.LTIMEOFDAY;
        }

        public bool IsString(TypeClass tc)
        {
            return TypeNames.IsString(tc);
        }

        public bool IsScalar(TypeClass tc)
        {
            return GetTypeSize(tc) > 0;
        }

        /// <summary>0 for the classes that are no scalar (strings, user types, unknown).</summary>
        public int GetTypeSize(TypeClass tc)
        {
            return TypeNames.Size(tc);
        }

        static readonly Operator[] s_commutative =
        {
            Operator.Plus, Operator.Times, Operator.And, Operator.Or, Operator.Xor, Operator.BitAnd, Operator.BitOr, Operator.BitXor,
            Operator.Equal, Operator.NotEqual, Operator.MIN, Operator.MAX, Operator.ADD, Operator.MUL, Operator.EQ, Operator.NE,
        };

        public bool IsCommutative(Operator op)
        {
            return Array.IndexOf(s_commutative, op) >= 0;
        }

        static readonly Operator[] s_comparisons =
        {
            Operator.Equal, Operator.NotEqual, Operator.Less, Operator.Greater, Operator.LessEqual, Operator.GreaterEqual,
            Operator.EQ, Operator.NE, Operator.LT, Operator.GT, Operator.LE, Operator.GE, Operator.E, Operator.L, Operator.G,
        };

        public bool IsComparison(Operator op)
        {
            return Array.IndexOf(s_comparisons, op) >= 0;
        }

        /// <summary>Each comparison with its negation, under each name the code generators use.</summary>
        static readonly Operator[,] s_negations =
        {
            { Operator.Equal, Operator.NotEqual }, { Operator.Less, Operator.GreaterEqual }, { Operator.Greater, Operator.LessEqual },
            { Operator.EQ, Operator.NE }, { Operator.LT, Operator.GE }, { Operator.GT, Operator.LE },
            { Operator.eqU, Operator.neU }, { Operator.ltU, Operator.geU }, { Operator.gtU, Operator.leU },
            { Operator.JumpIfEqual, Operator.JumpIfUnequal }, { Operator.SmartJumpIfTrue, Operator.JumpIfFalse }, { Operator.JumpIfTrue, Operator.SmartJumpIfFalse },
        };

        public Operator NegateCondition(Operator op)
        {
            for (int i = 0; i < s_negations.GetLength(0); i++)
            {
                if (s_negations[i, 0] == op)
                    return s_negations[i, 1];
                if (s_negations[i, 1] == op)
                    return s_negations[i, 0];
            }
            throw new ArgumentException("No comparison: " + op, "op");
        }

        public string GetOperatorText(Operator op)
        {
            switch (op)
            {
                case Operator.kwCASE: return "CASE";
                case Operator.kwOF: return "OF";
                case Operator.kwELSE: return "ELSE";
                case Operator.kwEND_CASE: return "END_CASE";
                case Operator.While: return "WHILE";
                case Operator.Repeat: return "REPEAT";
                case Operator.Until: return "UNTIL";
                case Operator.For: return "FOR";
                case Operator.EndWhile: return "END_WHILE";
                case Operator.EndRepeat: return "END_REPEAT";
                case Operator.EndFor: return "END_FOR";
                default: return op.ToString();
            }
        }

        /// <summary>Runs of consecutive literal case values (each value once), of at least nMinEntryCount values.</summary>
        public IJumpTable[] MakeJumpTables(ICaseStatement casest, int nMinEntryCount)
        {
            var values = new SortedDictionary<long, IExpression>();
            foreach (ICase curcase in casest.Cases)
            {
                foreach (IExpression value in curcase.Label.cases)
                {
                    ILiteralValue literal = value.IsLiteral ? value.Literal(null) : null;
                    if (literal == null || (literal.KindOf != KindOfLiteral.LT_SIGNED_INT && literal.KindOf != KindOfLiteral.LT_UNSIGNED_INT))
                        continue;
                    long lValue = literal.KindOf == KindOfLiteral.LT_SIGNED_INT ? literal.SignedLong : unchecked((long)literal.UnsignedLong);
                    if (!values.ContainsKey(lValue))
                        values.Add(lValue, value);
                }
            }
            var tables = new List<IJumpTable>();
            var run = new List<KeyValuePair<long, IExpression>>();
            foreach (KeyValuePair<long, IExpression> value in values.Concat(new[] { new KeyValuePair<long, IExpression>(long.MinValue, null) }))
            {
                if (run.Count > 0 && (value.Value == null || value.Key != run[run.Count - 1].Key + 1))
                {
                    if (run.Count >= nMinEntryCount)
                        tables.Add(new CaseJumpTable(run[0].Key, run[run.Count - 1].Key, run.Select(v => v.Value).ToArray()));
                    run.Clear();
                }
                run.Add(value);
            }
            return tables.ToArray();
        }

        public ISignature FindSignature(int nSignatureId)
        {
            return _scope == null ? null : _scope[nSignatureId];
        }

        /// <summary>The stand-in lays the instance pointer at the start of a POU's frame: offset 0.</summary>
        public int GetInstancePtrOffset(ISignature signature)
        {
            return 0;
        }

        /// <summary>The memory areas of the application the scope belongs to (the stand-in's application is its own scope).</summary>
        public IDataManager DataManager
        {
            get { return _scope as IDataManager; }
        }

        public ICompiledPOU CurrentPOU { get; private set; }

        public IExprement CurrentExpression { get; private set; }

        /// <summary>Keeps the error (with the node it was reported at) and takes it.</summary>
        public bool AddError(string stError)
        {
            _errors.Add(CurrentExpression == null ? stError : stError + " (at " + CurrentExpression + ")");
            return true;
        }

        public ICodeGeneratorAttributes GetCGAttributes(IExprement expr)
        {
            ICodeGeneratorAttributes attributes;
            return _cgAttributes.TryGetValue(expr, out attributes) ? attributes : null;
        }

        public void SetCGAttributes(IExprement expr, ICodeGeneratorAttributes attributes)
        {
            _cgAttributes[expr] = attributes;
        }

        /// <summary>The stand-in lays out no user types: none is handled like a scalar.</summary>
        public bool IsLikeScalar(ICompiledType type)
        {
            return false;
        }

        public byte[] GetStringBytes(string st, TypeClass tc, bool bMotorolaByteOrder, int nAlignment)
        {
            var bytes = new List<byte>();
            if (tc == TypeClass.WSTRING)
            {
                foreach (char c in st + "\0")
                {
                    byte[] ch = BitConverter.GetBytes((ushort)c);
                    if (bMotorolaByteOrder)
                        Array.Reverse(ch);
                    bytes.AddRange(ch);
                }
            }
            else
            {
                bytes.AddRange(Encoding.GetEncoding(1252).GetBytes(st));
                bytes.Add(0);
            }
            while (nAlignment > 1 && bytes.Count % nAlignment != 0)
                bytes.Add(0);
            return bytes.ToArray();
        }

        /// <summary>IsIntermediateResult: true for a value the generator computed (an operator or a conversion).</summary>
        public object GetExpressionProperty(ExpressionProperties property, IExpression expr)
        {
            switch (property)
            {
                case ExpressionProperties.IsIntermediateResult:
                    return expr is IOperatorExpression || expr is IConversionExpression;
                default:
                    return null;
            }
        }

        /// <summary>The stand-in compiler notes no exception information.</summary>
        public bool GenerateExceptionInfo(ISignature signature)
        {
            return false;
        }
    }
}
