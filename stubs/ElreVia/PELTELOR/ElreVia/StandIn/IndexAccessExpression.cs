// Stand-in of the host (IDE core) type IndexAccessExpression: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    internal class IndexAccessExpression : ExpressionNode, IIndexAccessExpression
    {
        public IndexAccessExpression(IExpression var, IExpression[] accesses)
        {
            Var = var;
            Accesses = accesses;
        }

        public IExpression Var { get; }

        public IExpression[] Accesses { get; }

        public override void AcceptVisitor(IExprVisitor visitor)
        {
            visitor.visit(this);
        }
    }
}
