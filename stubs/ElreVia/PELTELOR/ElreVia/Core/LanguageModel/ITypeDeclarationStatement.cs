// Stand-in of the host (IDE core) type ITypeDeclarationStatement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The declaration of a data type (the stand-in's parser makes none).</summary>
    public interface ITypeDeclarationStatement : IStatement
    {
    }
}
