// Stand-in of the host (IDE core) type IImplicitDeclarationSnippetProvider: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IImplicitDeclarationSnippetProvider
    {
        /// <summary>Declarations an object adds to the list it is part of (null when none).</summary>
        string GetImplicitDeclarationSnippet();
    }
}
