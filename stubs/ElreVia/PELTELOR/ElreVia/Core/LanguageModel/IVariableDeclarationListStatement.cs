// Stand-in of the host (IDE core) type IVariableDeclarationListStatement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A declaration block (VAR, VAR_GLOBAL, ...) with its declarations.</summary>
    public interface IVariableDeclarationListStatement : IStatement
    {

        /// <summary>The kind of the list (VAR_INPUT, VAR_GLOBAL, RETAIN, ...).</summary>
        VarFlag Flags { get; }
    }
}
