// Stand-in of the host (IDE core) type IParser: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Parses the structured text that its scanner reads.</summary>
    public interface IParser
    {
        /// <summary>The type the text names (e.g. INT), or null when it names none.</summary>
        ICompiledType ParseTypeDeclaration();

        /// <summary>Parses one operand (a variable, literal or access) at the parser's position.</summary>
        IExpression ParseOperand();
    }
}
