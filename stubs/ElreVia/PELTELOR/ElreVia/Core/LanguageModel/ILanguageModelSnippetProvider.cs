// Stand-in of the host (IDE core) type ILanguageModelSnippetProvider: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>An object whose language model is written as structured text: its declarations and its implementation.</summary>
    public interface ILanguageModelSnippetProvider
    {
        string GetDeclarationSnippet();

        string GetImplementationSnippet();
    }
}
