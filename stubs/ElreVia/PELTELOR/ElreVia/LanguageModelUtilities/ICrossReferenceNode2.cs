// Stand-in of the host (IDE core) type ICrossReferenceNode2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface ICrossReferenceNode2 : ICrossReferenceNode
    {
        /// <summary>Whether the name is shadowed there (another text stands for it).</summary>
        bool Shadowed { get; }

        string ShadowedOldText { get; }

        string ShadowedNewText { get; }
    }
}
