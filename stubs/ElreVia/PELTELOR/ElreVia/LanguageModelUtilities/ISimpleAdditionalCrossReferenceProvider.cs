// Stand-in of the host (IDE core) type ISimpleAdditionalCrossReferenceProvider: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface ISimpleAdditionalCrossReferenceProvider
    {
        /// <summary>Cross-reference nodes that do not come from the code (e.g. a variable named in an object's settings).</summary>
        IEnumerable<ICrossReferenceNode> ProvideAdditionalCrossReferences();
    }
}
