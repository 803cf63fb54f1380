// Stand-in of the host (IDE core) type ExpressionStatement: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>An expression used as a statement (its value is not used), e.g. a line of a POU's body.</summary>
    public class ExpressionStatement : IExpressionStatement
    {
        public ExpressionStatement(IExpression expr)
        {
            Expr = expr;
        }

        public IExpression Expr { get; }

        /// <summary>A statement folds to no constant.</summary>
        public ILiteralValue Literal(IScope scope)
        {
            return null;
        }

        public bool IsLiteral
        {
            get { return false; }
        }

        /// <summary>A statement has no data.</summary>
        public IDataLocation DataLocation(IScope scope)
        {
            return null;
        }

        public ICodeGeneratorAttributes CGAttributes { get; set; }

        public void AcceptVisitor(IExprVisitor visitor)
        {
            visitor.visit(this);
        }

        /// <summary>The stand-in parser keeps no source positions.</summary>
        public ISourcePosition Position
        {
            get { return null; }
        }

        public override string ToString()
        {
            return Expr + ";";
        }
    }
}
