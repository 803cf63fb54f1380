// Stand-in of the host (IDE core) type OperatorExpression: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>An operator with its operands; folds to a constant when every operand is one.</summary>
    internal class OperatorExpression : ExpressionNode, IOperatorExpression
    {
        public OperatorExpression(Operator code, params IExpression[] operands)
        {
            Code = code;
            Operands = operands;
        }

        public Operator Code { get; }

        public IExpression[] Operands { get; }

        public override void AcceptVisitor(IExprVisitor visitor)
        {
            visitor.visit(this);
        }

        /// <summary>Null when an operand is no constant, the operand kinds do not fit the operator, or on an integer division by zero.</summary>
        public override ILiteralValue Literal(IScope scope)
        {
            LiteralValue[] values = Operands.Select(o => o.Literal(scope) as LiteralValue).ToArray();
            if (values.Any(v => v == null))
                return null;
            return values.Length == 1 ? Unary(Code, values[0]) : Binary(Code, values[0], values[1]);
        }

        static LiteralValue Unary(Operator code, LiteralValue a)
        {
            if (code == Operator.Negate && a.IsNumber)
                return a.KindOf == KindOfLiteral.LT_FLOAT ? LiteralValue.FromFloat(-a.Float) : LiteralValue.FromSigned(unchecked(-a.AsSigned));
            if (code == Operator.Not && a.KindOf == KindOfLiteral.LT_BOOL)
                return LiteralValue.FromBool(!a.Bool);
            if (code == Operator.Not && a.KindOf == KindOfLiteral.LT_UNSIGNED_INT)
                return LiteralValue.FromUnsigned(~a.UnsignedLong);
            if (code == Operator.Not && a.KindOf == KindOfLiteral.LT_SIGNED_INT)
                return LiteralValue.FromSigned(~a.SignedLong);
            return null;
        }

        static LiteralValue Binary(Operator code, LiteralValue a, LiteralValue b)
        {
            bool bFloat = a.KindOf == KindOfLiteral.LT_FLOAT || b.KindOf == KindOfLiteral.LT_FLOAT;
            bool bUnsigned = a.KindOf == KindOfLiteral.LT_UNSIGNED_INT && b.KindOf == KindOfLiteral.LT_UNSIGNED_INT;
            bool bNumbers = a.IsNumber && b.IsNumber;
            bool bIntegers = bNumbers && !bFloat;
            switch (code)
            {
                case Operator.Plus:
                case Operator.Minus:
                case Operator.Times:
                case Operator.Divide:
                case Operator.Mod:
                    if (!bNumbers)
                        return null;
                    if (bFloat)
                        return code == Operator.Mod ? null : LiteralValue.FromFloat(Arithmetic(code, a.AsFloat, b.AsFloat));
                    if ((code == Operator.Divide || code == Operator.Mod) && b.AsSigned == 0)
                        return null;
                    return bUnsigned
                        ? LiteralValue.FromUnsigned(unchecked((ulong)Arithmetic(code, a.UnsignedLong, b.UnsignedLong)))
                        : LiteralValue.FromSigned(Arithmetic(code, a.AsSigned, b.AsSigned));
                case Operator.Equal:
                case Operator.NotEqual:
                case Operator.Less:
                case Operator.Greater:
                case Operator.LessEqual:
                case Operator.GreaterEqual:
                    int nCompare;
                    if (bFloat && bNumbers)
                        nCompare = a.AsFloat.CompareTo(b.AsFloat);
                    else if (bUnsigned)
                        nCompare = a.UnsignedLong.CompareTo(b.UnsignedLong);
                    else if (bIntegers || (a.KindOf == KindOfLiteral.LT_BOOL && b.KindOf == KindOfLiteral.LT_BOOL))
                        nCompare = a.AsSigned.CompareTo(b.AsSigned);
                    else if (a.KindOf == KindOfLiteral.LT_STRING && b.KindOf == KindOfLiteral.LT_STRING)
                        nCompare = string.CompareOrdinal(a.String, b.String);
                    else
                        return null;
                    return LiteralValue.FromBool(Compare(code, nCompare));
                case Operator.And:
                case Operator.Or:
                case Operator.Xor:
                    if (a.KindOf == KindOfLiteral.LT_BOOL && b.KindOf == KindOfLiteral.LT_BOOL)
                        return LiteralValue.FromBool(code == Operator.And ? a.Bool & b.Bool : code == Operator.Or ? a.Bool | b.Bool : a.Bool ^ b.Bool);
                    if (!bIntegers)
                        return null;
                    long lResult = code == Operator.And ? a.AsSigned & b.AsSigned : code == Operator.Or ? a.AsSigned | b.AsSigned : a.AsSigned ^ b.AsSigned;
                    return bUnsigned ? LiteralValue.FromUnsigned(unchecked((ulong)lResult)) : LiteralValue.FromSigned(lResult);
                default:
                    return null;
            }
        }

        static double Arithmetic(Operator code, double a, double b)
        {
            switch (code)
            {
                case Operator.Plus: return a + b;
                case Operator.Minus: return a - b;
                case Operator.Times: return a * b;
                default: return a / b;
            }
        }

        static long Arithmetic(Operator code, long a, long b)
        {
            unchecked
            {
                switch (code)
                {
                    case Operator.Plus: return a + b;
                    case Operator.Minus: return a - b;
                    case Operator.Times: return a * b;
                    case Operator.Divide: return a / b;
                    default: return a % b;
                }
            }
        }

        static long Arithmetic(Operator code, ulong a, ulong b)
        {
            unchecked
            {
                switch (code)
                {
                    case Operator.Plus: return (long)(a + b);
                    case Operator.Minus: return (long)(a - b);
                    case Operator.Times: return (long)(a * b);
                    case Operator.Divide: return (long)(a / b);
                    default: return (long)(a % b);
                }
            }
        }

        static bool Compare(Operator code, int nCompare)
        {
            switch (code)
            {
                case Operator.Equal: return nCompare == 0;
                case Operator.NotEqual: return nCompare != 0;
                case Operator.Less: return nCompare < 0;
                case Operator.Greater: return nCompare > 0;
                case Operator.LessEqual: return nCompare <= 0;
                default: return nCompare >= 0;
            }
        }
    }
}
