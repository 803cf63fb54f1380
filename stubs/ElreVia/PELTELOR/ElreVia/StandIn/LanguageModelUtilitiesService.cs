// Stand-in of the host (IDE core) type LanguageModelUtilitiesService: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The host's language model utilities: its precompile utilities (<see cref="PreCompileUtilities"/>); its compile
    /// utilities offer nothing (there is no compiler).
    /// </summary>
    [TypeGuid("{1C9DCA7D-434A-4a1f-8DDC-0180B852AAE9}")]
    public class LanguageModelUtilitiesService : ILanguageModelUtilities2
    {
        readonly PreCompileUtilities _preCompileUtils = new PreCompileUtilities();

        public object PreCompileUtils
        {
            get { return _preCompileUtils; }
        }

        public ICompileUtilities CompileUtils { get; } = new CompileUtilities();

        sealed class CompileUtilities : ICompileUtilities
        {
        }
    }
}
