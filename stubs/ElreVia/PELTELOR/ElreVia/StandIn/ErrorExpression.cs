// Stand-in of the host (IDE core) type ErrorExpression: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>Where the parser found no valid expression: the text from there on.</summary>
    internal class ErrorExpression : ExpressionNode, IErrorExpression
    {
        readonly string _stText;

        public ErrorExpression(string stText)
        {
            _stText = stText;
        }

        /// <summary>Visitors have no method for errors: nothing is visited.</summary>
        public override void AcceptVisitor(IExprVisitor visitor)
        {
        }

        public override string ToString()
        {
            return _stText;
        }
    }
}
