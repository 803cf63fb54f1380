// Stand-in of the host (IDE core) type LMServiceProvider: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The services of the language model in the stand-in host.</summary>
    [TypeGuid("{2C7E5A91-4D3B-4F06-8E1A-9B6D3F2C7A58}")]
    public class LMServiceProvider : ILMServiceProvider
    {
        public ILMCommandService CommandService { get; } = new LMCommandService();

        public ILMCompileService CompileService { get; } = new LMCompileService();

        public ILMPreCompileService PreCompileService { get; } = new LMPreCompileService();

        /// <summary>One configuration for the whole program (the stand-in keeps no compile options per project).</summary>
        public ILMConfigurationService ConfigurationService
        {
            get { return s_configuration; }
        }

        static readonly ILMConfigurationService s_configuration = new LMConfigurationService();

        /// <summary>The creator service: its type facts are those of the stand-in language model.</summary>
        public ILMCreatorService CreatorService { get; } = new LMCreatorService();
    }
}
