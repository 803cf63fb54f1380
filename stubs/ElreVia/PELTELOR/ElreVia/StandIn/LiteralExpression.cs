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
