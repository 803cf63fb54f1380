// Stand-in of the host (IDE core) type RightMostDeclaringSignatureFinder: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;

namespace PELTELOR.ElreVia.BrowserCommands
{
    /// <summary>
    /// Finds the rightmost variable of an expression, the one whose declaration the browse
    /// commands go to. The stand-in has no signatures, so it gives the variable expression.
    /// </summary>
    public class RightMostDeclaringSignatureFinder : AbstractExprVisitor
    {
        public IExpression RightMost { get; private set; }

        public override void visit(IVariableExpression variable)
        {
            RightMost = variable;
        }

        public override void visit(ICompoAccessExpression compo)
        {
            compo.Left.AcceptVisitor(this);
            compo.Right.AcceptVisitor(this);
        }

        public override void visit(IIndexAccessExpression indexaccess)
        {
            indexaccess.Var.AcceptVisitor(this);
            foreach (IExpression access in indexaccess.Accesses)
                access.AcceptVisitor(this);
        }
    }
}
