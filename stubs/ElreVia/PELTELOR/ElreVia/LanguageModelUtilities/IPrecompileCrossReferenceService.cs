// Stand-in of the host (IDE core) type IPrecompileCrossReferenceService: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    /// <summary>Finds the uses of a symbol of the precompiled model (the signature or variable by its precompile number).</summary>
    public interface IPrecompileCrossReferenceService
    {
        /// <summary>The declaration and the uses of the signature.</summary>
        IList<ICrossReferenceNode> GetSignatureCrossReferences(int nSignaturePrecompileId);

        /// <summary>The declaration and the uses of the variable of the signature.</summary>
        IList<ICrossReferenceNode> GetVariableCrossReferences(int nSignaturePrecompileId, int nVariablePrecompileId);
    }
}
