// Stand-in of the host (IDE core) type IExpression6: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Newer face of an expression.</summary>
    public interface IExpression6 : IExpression
    {
        /// <summary>The variable the expression names in the scope, or null.</summary>
        IVariable GetVariable(IScope5 scope);
    }
}
