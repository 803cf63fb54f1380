using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.EngineWin;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IAdapterILCode
    {
        /// <summary>
        /// Lists the implicit variables that the IL code of the network needs.
        /// </summary>
        IList<ImplicitVariable> GetImplicitVariables(INetworkWithIL inwil);
        /// <summary>
        /// Overloads add error output and a starting line number to the IL snippet.
        /// </summary>
        string GetImplementationSnippetFromIL(INetworkWithIL inwil, bool bPositionPragmas, bool bImplicitVars);
        string GetImplementationSnippetFromIL(INetworkWithIL inwil, bool bErrors, bool bPositionPragmas, bool bImplicitVars);
        string GetImplementationSnippetFromIL(INetworkWithIL inwil, int iLineNum, bool bErrors, bool bPositionPragmas, bool bImplicitVars);
    }
}
