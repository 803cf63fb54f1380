// Stand-in of the host (IDE core) type IEnumDeclarationStatement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The declaration of an enumeration value (the stand-in's parser makes none).</summary>
    public interface IEnumDeclarationStatement : IStatement
    {
    }
}
