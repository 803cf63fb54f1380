// Stand-in of the host (IDE core) type VariableExpression: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A name (of a variable, a POU instance or a function).</summary>
    internal class VariableExpression : ExpressionNode, IVariableExpression
    {
        readonly string _stName;

        public VariableExpression(string stName)
        {
            _stName = stName;
        }

        /// <summary>Set by the typifier when a variable list declares the name.</summary>
        public int SignatureId { get; internal set; } = -1;

        public override void AcceptVisitor(IExprVisitor visitor)
        {
            visitor.visit(this);
        }

        public override string ToString()
        {
            return _stName;
        }

        public string Name
        {
            get { return _stName; }
        }

        /// <summary>The stand-in's variables are the compiled application's (no declared IVariable): null.</summary>
        public IVariable GetVariable(IScope scope)
        {
            return null;
        }
    }
}
