// Stand-in of the host (IDE core) type _IPrecompileScope: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    /// <summary>The precompile scope as the language model sees it inside.</summary>
    public interface _IPrecompileScope : IPrecompileScope2
    {
    }
}
