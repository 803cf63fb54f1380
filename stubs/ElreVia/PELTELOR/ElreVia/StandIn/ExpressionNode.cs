// Stand-in of the host (IDE core) type ExpressionNode: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A node of an expression tree of the stand-in parser.</summary>
    internal abstract class ExpressionNode : IExpression, IExpression2
    {
        /// <summary>Set by the typifier.</summary>
        public ICompiledType Type { get; internal set; }

        /// <summary>A node that is no constant folds to nothing.</summary>
        public virtual ILiteralValue Literal(IScope scope)
        {
            return null;
        }

        /// <summary>The constant value in a precompile scope: the stand-in folds literals only, so no scope is needed.</summary>
        ILiteralValue IExpression2.Literal(IPrecompileScope scope)
        {
            return Literal((IScope)null);
        }

        public abstract void AcceptVisitor(IExprVisitor visitor);

        public virtual bool IsLiteral
        {
            get { return false; }
        }

        /// <summary>The stand-in has no memory layout, so no node has a fixed place.</summary>
        public IDataLocation DataLocation(IScope scope)
        {
            return null;
        }

        public ICodeGeneratorAttributes CGAttributes { get; set; }

        public override string ToString()
        {
            return ExpressionText.Write(this, null);
        }

        /// <summary>Where the node stands in the text parsed (a name: line 0, its offset and length), when the parser tells it; else null.</summary>
        public ISourcePosition Position
        {
            get { return SourcePosition; }
        }

        internal ISourcePosition SourcePosition { get; set; }
    }
}
