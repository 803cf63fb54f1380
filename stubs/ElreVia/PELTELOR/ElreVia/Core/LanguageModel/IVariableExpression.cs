// Stand-in of the host (IDE core) type IVariableExpression: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>An expression naming a variable.</summary>
    public interface IVariableExpression : IExpression
    {
        /// <summary>The id of the signature (e.g. the variable list) that declares the variable; -1 when not typified or not found.</summary>
        int SignatureId { get; }

        /// <summary>The declared variable the expression names, or null.</summary>
        IVariable GetVariable(IScope scope);

        /// <summary>The name of the variable as written.</summary>
        string Name { get; }
    }
}
