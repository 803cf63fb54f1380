// Stand-in of the host (IDE core) type CompilerVersionsProvider: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The compiler plug-in of the stand-in host (there is no compiler; this marks the plug-in that would hold it).</summary>
    [TypeGuid("{5E0C2B7A-3F41-4D8E-9A6B-1C7D2E8F4A30}")]
    public class CompilerVersionsProvider : _ICompilerVersionsProvider
    {
    }
}
