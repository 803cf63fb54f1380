// Stand-in of the host (IDE core) type IExprement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A node of the language model: an expression or a statement.</summary>
    public interface IExprement
    {
        /// <summary>The value of the node folded to a constant in the scope, or null when it is no constant.</summary>
        ILiteralValue Literal(IScope scope);

        /// <summary>Calls the visit method of the node's kind.</summary>
        void AcceptVisitor(IExprVisitor visitor);
    }
}
