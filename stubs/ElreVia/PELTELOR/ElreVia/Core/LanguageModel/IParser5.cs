// Stand-in of the host (IDE core) type IParser5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IParser5 : IParser3
    {

        /// <summary>Parses a declaration (POU header and variable lists) into statements: a sequence of them.</summary>
        IStatement ParseVariableDeclarationList();

        /// <summary>Parses an initial value (an expression, or a structure/array initialisation).</summary>
        IExpression ParseInitialisation();
    }
}
