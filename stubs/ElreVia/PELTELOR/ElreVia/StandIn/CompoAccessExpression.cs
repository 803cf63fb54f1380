// Stand-in of the host (IDE core) type CompoAccessExpression: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    internal class CompoAccessExpression : ExpressionNode, ICompoAccessExpression
    {
        public CompoAccessExpression(IExpression left, IExpression right)
        {
            Left = left;
            Right = right;
        }

        public IExpression Left { get; }

        public IExpression Right { get; }

        public override void AcceptVisitor(IExprVisitor visitor)
        {
            visitor.visit(this);
        }
    }
}
