// Stand-in of the host (IDE core) type CodeAdapter: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The compiler's side of code generation in the stand-in host: it initializes a code generator
    /// (a plug-in the caller created, e.g. by its type guid), walks the nodes of a typified expression
    /// and hands each to the generator's method for its kind. Nodes the stand-in compiler does not
    /// generate (calls, variables without a memory layout, ...) are refused.
    /// </summary>
    public class CodeAdapter : ICodeAdapter
    {
        readonly ICodegenerator _generator;
        int _nLabels;

        public CodeAdapter(ICodegenerator generator, IScope scope)
        {
            _generator = generator;
            generator.Initialize(this, scope);
        }

        /// <summary>Generates the code of a typified expression and returns the generator's machine code.</summary>
        public byte[] GenerateCode(IExpression expr)
        {
            _generator.StartGeneration();
            _generator.GenerateExpression(expr);
            _generator.EndGeneration();
            return _generator.Code;
        }

        public void Generate(IExprement node)
        {
            bool bDone;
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

        public bool IsScalar(TypeClass tc)
        {
            return GetTypeSize(tc) > 0;
        }

        /// <summary>0 for the classes that are no scalar (strings, user types, unknown).</summary>
        public int GetTypeSize(TypeClass tc)
        {
            switch (tc)
            {
                case TypeClass.BOOL:
                case TypeClass.BIT:
                    return 1;
                case TypeClass.REAL:
                    return 4;
                case TypeClass.LREAL:
                case TypeClass.POINTER:
                    return 8;
                default:
                    return TypeNames.IntegerBits(tc) / 8;
            }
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
    }
}
