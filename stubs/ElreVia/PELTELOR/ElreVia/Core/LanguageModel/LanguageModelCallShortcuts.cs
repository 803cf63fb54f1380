// Stand-in of the host (IDE core) type LanguageModelCallShortcuts: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The short overloads of language model calls as the parts make them, as extension members: each passes on to the full call.</summary>
    public static class LanguageModelCallShortcuts
    {
        extension(ILanguageModelManager languageModelManager)
        {
            /// <summary>The reference to the variable of the expression in the application (no instance path, no object).</summary>
            public IVarRef GetVarReference(Guid applicationGuid, string stExpression)
            {
                return languageModelManager.GetVarReference(applicationGuid, null, stExpression, -1, Guid.Empty);
            }
        }
    }
}
