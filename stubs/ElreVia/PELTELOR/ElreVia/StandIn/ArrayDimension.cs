// Stand-in of the host (IDE core): a dimension of a declared array type of the stand-in's precompiler; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The bounds of one dimension of an array type, as expressions.</summary>
    internal class ArrayDimension : IArrayDimension, PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces._IArrayDimension
    {
        public ArrayDimension(IExpression lower, IExpression upper)
        {
            LowerBorder = lower;
            UpperBorder = upper;
        }

        public IExpression LowerBorder { get; }

        public IExpression UpperBorder { get; }

        /// <summary>The lower border when it is an integer literal (the stand-in evaluates no constants).</summary>
        public int LowerBorderInt(out bool bEvaluated, IPrecompileScope scope)
        {
            return Evaluate(LowerBorder, out bEvaluated);
        }

        public int UpperBorderInt(out bool bEvaluated, IPrecompileScope scope)
        {
            return Evaluate(UpperBorder, out bEvaluated);
        }

        static int Evaluate(IExpression border, out bool bEvaluated)
        {
            ILiteralExpression literal = border as ILiteralExpression;
            bEvaluated = literal != null && literal.LiteralValue != null
                && (literal.LiteralValue.KindOf == KindOfLiteral.Signed || literal.LiteralValue.KindOf == KindOfLiteral.Unsigned);
            if (!bEvaluated)
                return 0;
            return literal.LiteralValue.KindOf == KindOfLiteral.Signed ? (int)literal.LiteralValue.SignedLong : (int)literal.LiteralValue.UnsignedLong;
        }
    }
}
