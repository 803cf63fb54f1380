// Stand-in of the host (IDE core) type IExprement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A node of the language model: an expression or a statement.</summary>
    public interface IExprement
    {
        /// <summary>The value of the node folded to a constant in the scope, or null when it is no constant.</summary>
        ILiteralValue Literal(IScope scope);

        /// <summary>True for a literal as written (not for an expression that only folds to a constant).</summary>
        bool IsLiteral { get; }

        /// <summary>Where the node's data lies in memory, or null when it has no fixed place (e.g. a computed value).</summary>
        IDataLocation DataLocation(IScope scope);

        /// <summary>What a code generator notes on the node while it generates code (null until it sets it).</summary>
        ICodeGeneratorAttributes CGAttributes { get; set; }

        /// <summary>Calls the visit method of the node's kind.</summary>
        void AcceptVisitor(IExprVisitor visitor);

        ISourcePosition Position { get; }
    }
}
