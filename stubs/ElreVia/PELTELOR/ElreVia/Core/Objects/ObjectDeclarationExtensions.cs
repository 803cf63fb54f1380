// Stand-in of the host (IDE core) type ObjectDeclarationExtensions: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>The declaration text of an object that has one (a POU's interface), as 219 reads it.</summary>
    public static class ObjectDeclarationExtensions
    {
        extension(IObject obj)
        {
            /// <summary>The declaration text of the object; null when it has none.</summary>
            public string GetDeclarationSnippet()
            {
                PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelSnippetProvider provider = obj as PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelSnippetProvider;
                if (provider != null)
                    return provider.GetDeclarationSnippet();
                PELTELOR.ElreVia.VarDeclObject.IVarDeclObject varDecl = obj as PELTELOR.ElreVia.VarDeclObject.IVarDeclObject;
                return varDecl != null ? varDecl.GetDeclarationSnippet() : null;
            }
        }
    }
}
