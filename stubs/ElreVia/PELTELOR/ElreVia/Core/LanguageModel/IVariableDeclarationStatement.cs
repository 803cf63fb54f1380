// Stand-in of the host (IDE core) type IVariableDeclarationStatement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The declaration of one variable.</summary>
    public interface IVariableDeclarationStatement : IStatement
    {
    }
}
