// Stand-in of the host (IDE core) type ICrossRefCollection: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    /// <summary>The cross references of a symbol (a reference may occur more than once).</summary>
    public interface ICrossRefCollection : IEnumerable<ICrossReferenceNode>
    {
    }
}
