// Stand-in of the host (IDE core) type LiteralExpression: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A literal as written (e.g. 16#FF, 'abc', TRUE).</summary>
    internal class LiteralExpression : ExpressionNode, ILiteralExpression
    {
        readonly string _stText;

        public LiteralExpression(string stText, LiteralValue value, TypeClass constantType)
        {
            _stText = stText;
            LiteralValue = value;
            ConstantType = constantType;
        }

        public ILiteralValue LiteralValue { get; }

        public TypeClass ConstantType { get; }

        /// <summary>The value of an integer literal (an unsigned one as its bits); 0 for a literal of another kind.</summary>
        public long LongValue
        {
            get
            {
                switch (LiteralValue.KindOf)
                {
                    case KindOfLiteral.LT_SIGNED_INT:
                        return LiteralValue.SignedLong;
                    case KindOfLiteral.LT_UNSIGNED_INT:
                        return unchecked((long)LiteralValue.UnsignedLong);
                    default:
                        return 0;
                }
            }
        }

        public override bool IsLiteral
        {
            get { return true; }
        }

        public override ILiteralValue Literal(IScope scope)
        {
            return LiteralValue;
        }

        public override void AcceptVisitor(IExprVisitor visitor)
        {
            visitor.visit(this);
        }

        public override string ToString()
        {
            return _stText;
        }
    }
}
