// Stand-in of the host (IDE core) type IEnumDeclarationListStatement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The declaration of an enumeration (its values) (the stand-in's parser makes none).</summary>
    public interface IEnumDeclarationListStatement : IStatement
    {
    }
}
