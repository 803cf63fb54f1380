// Stand-in of the host (IDE core) type LMConfigurationService: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The language model's configuration: its compile options, kept in memory (ASCII identifiers unless switched on).</summary>
    public class LMConfigurationService : ILMConfigurationService
    {
        class Options : ICompileOptions
        {
            public bool UnicodeIdentifiers { get; set; }
        }

        public ICompileOptions CompileOptions { get; } = new Options();
    }
}
