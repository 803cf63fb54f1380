// Stand-in of the host (IDE core) type ConversionExpression: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Globalization;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A conversion FROM_TO_TO(x); folds to the converted constant.</summary>
    internal class ConversionExpression : ExpressionNode, IConversionExpression
    {
        public ConversionExpression(TypeClass from, TypeClass to, IExpression exp)
        {
            From = from;
            To = to;
            Exp = exp;
        }

        public IExpression Exp { get; }

        public TypeClass From { get; }

        public TypeClass To { get; }

        /// <summary>The stand-in parser makes only the conversions written in the source.</summary>
        public bool Implicit
        {
            get { return false; }
        }

        public override void AcceptVisitor(IExprVisitor visitor)
        {
            visitor.visit(this);
        }

        /// <summary>
        /// Integers are cut to the bits of the target type (e.g. DINT_TO_INT(70000) is 4464), floats
        /// rounded to an integer target; null when the value is no constant or cannot be converted.
        /// </summary>
        public override ILiteralValue Literal(IScope scope)
        {
            LiteralValue value = Exp.Literal(scope) as LiteralValue;
            if (value == null)
                return null;
            if (To == TypeClass.BOOL)
                return value.KindOf == KindOfLiteral.LT_STRING ? null : LiteralValue.FromBool(value.KindOf == KindOfLiteral.LT_FLOAT ? value.Float != 0 : value.AsSigned != 0);
            if (TypeNames.IsString(To))
                return LiteralValue.FromString(value.ToString());
            if (value.KindOf == KindOfLiteral.LT_STRING)
                return null;
            if (To == TypeClass.REAL)
                return LiteralValue.FromFloat((float)value.AsFloat);
            if (To == TypeClass.LREAL)
                return LiteralValue.FromFloat(value.AsFloat);
            int nBits = TypeNames.IntegerBits(To);
            if (nBits == 0)
                return null;
            long lValue = value.KindOf == KindOfLiteral.LT_FLOAT ? (long)Math.Round(value.Float, MidpointRounding.AwayFromZero) : value.AsSigned;
            if (nBits < 64)
            {
                ulong ulMask = (1UL << nBits) - 1;
                ulong ulCut = unchecked((ulong)lValue) & ulMask;
                bool bNegative = TypeNames.IsSigned(To) && (ulCut >> (nBits - 1)) != 0;
                lValue = bNegative ? unchecked((long)(ulCut | ~ulMask)) : (long)ulCut;
            }
            return TypeNames.IsSigned(To) ? LiteralValue.FromSigned(lValue) : LiteralValue.FromUnsigned(unchecked((ulong)lValue));
        }
    }
}
