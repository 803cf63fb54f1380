// Stand-in of the host (IDE core) type IVariableDeclarationStatement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The declaration of one variable.</summary>
    public interface IVariableDeclarationStatement : IStatement
    {

        /// <summary>The names declared (a, b : INT declares two).</summary>
        IExpression[] VariableNames { get; }

        /// <summary>The declared type, as written.</summary>
        ICompiledType DeclaredType { get; }

        /// <summary>The initial value; null without one.</summary>
        IExpression InitializationExpression { get; }

        /// <summary>The direct address (AT %I...); null without one.</summary>
        IExpression AddressLocation { get; }
    }
}
