// Stand-in of the host (IDE core) type LMCompileService: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The compiled code of the stand-in host: it has no compiler, so no application has compiled
    /// code (null) and the code never changes.
    /// </summary>
    internal class LMCompileService : ILMCompileService
    {
        public event CompileEventHandler CodeChanged { add { } remove { } }

        public ILMCompiledApplicationSet GetCompiledApplicationSet(Guid gdApplication)
        {
            return null;
        }

        public System.Collections.Generic.IEnumerable<ILMCompiledApplicationSet> CompiledApplicationSets
        {
            get { return new ILMCompiledApplicationSet[0]; }
        }

        /// <summary>No application has compiled code here, so none can be up to date: every guid is unknown.</summary>
        public bool IsUpToDate(Guid gdApplication)
        {
            throw new PELTELOR.ElreVia.Core.Objects.InvalidObjectGuidException(gdApplication);
        }
    }
}
