// Stand-in of the host (IDE core) type LMPreCompileService: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The pre-compiled signatures of the stand-in host: it has no compiler, so they never change.</summary>
    internal class LMPreCompileService : ILMPreCompileService
    {
        public event SignatureChangedEventHandler SignatureChanged { add { } remove { } }

        public event SignatureChangedEventHandler SignatureDeleted { add { } remove { } }

        public event SignatureChangedEventHandler SignatureInserted { add { } remove { } }

        public event CompiledPOUChangedEventHandler CompiledPOUChanged { add { } remove { } }

        /// <summary>The stand-in's pre-compiled project (the only language model it has) when it holds the signature; else null.</summary>
        public IPreCompileContext GetPrecompileSetOfSignature(ISignature signature)
        {
            PreCompileContext context = (Core.SystemInstances.LanguageModelMgr as LanguageModelManager)?.PrecompiledContext;
            if (context == null || signature == null)
                return null;
            return context.GetSignature(signature.ObjectGuid) != null ? context : null;
        }
    }
}
