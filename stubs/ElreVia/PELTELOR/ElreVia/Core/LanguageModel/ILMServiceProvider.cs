// Stand-in of the host (IDE core) type ILMServiceProvider: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILMServiceProvider
    {
        ILMCommandService CommandService { get; }

        /// <summary>The compiled code of the applications.</summary>
        ILMCompileService CompileService { get; }

        /// <summary>The signatures of the pre-compiled language model.</summary>
        ILMPreCompileService PreCompileService { get; }

        ILMConfigurationService ConfigurationService { get; }

        /// <summary>The creator service (type facts).</summary>
        ILMCreatorService CreatorService { get; }
    }
}
