// Stand-in of the host (IDE core) type IPrecompileCrossReferenceNode2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IPrecompileCrossReferenceNode2 : IPrecompileCrossReferenceNode
    {
        /// <summary>The signature the node refers to.</summary>
        PELTELOR.ElreVia.Core.LanguageModel.ISignature ReferencedSignature { get; }
    }
}
