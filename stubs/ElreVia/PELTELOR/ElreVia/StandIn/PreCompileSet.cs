// Stand-in of the host (IDE core) type PreCompileSet: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The pre-compiled state of one application as the stand-in knows it: the memory settings of its controller.</summary>
    internal class PreCompileSet : ILMPouSet
    {
        internal PreCompileSet(IMemorySettings memorySettings)
        {
            MemorySettings = memorySettings;
        }

        public IMemorySettings MemorySettings { get; }
    }
}
