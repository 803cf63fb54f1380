// Stand-in of the host (IDE core) type ILMConfigurationService: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The configuration of the language model (its compile options).</summary>
    public interface ILMConfigurationService
    {
        ICompileOptions CompileOptions { get; }
    }
}
