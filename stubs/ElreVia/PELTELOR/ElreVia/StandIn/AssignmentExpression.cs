// Stand-in of the host (IDE core) type AssignmentExpression: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A positional input of a call: only its value.</summary>
    internal class AssignmentExpression : ExpressionNode, IAssignmentExpression
    {
        public AssignmentExpression(IExpression rValue)
        {
            RValue = rValue;
        }

        public IExpression RValue { get; }

        /// <summary>A positional input has no left side.</summary>
        public IExpression LValue
        {
            get { return null; }
        }

        public override ILiteralValue Literal(IScope scope)
        {
            return RValue.Literal(scope);
        }

        public override void AcceptVisitor(IExprVisitor visitor)
        {
            visitor.visit(this);
        }

        public override string ToString()
        {
            return RValue.ToString();
        }
    }
}
