// Stand-in of the host (IDE core) type CrossReferenceScopeType: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public enum CrossReferenceScopeType
    {
        /// <summary>In a document (a text).</summary>
        Document,
        /// <summary>In the language model.</summary>
        LanguageModel
    }
}
