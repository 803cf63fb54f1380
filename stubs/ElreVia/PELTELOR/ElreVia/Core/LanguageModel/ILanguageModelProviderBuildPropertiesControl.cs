// Stand-in of the host (IDE core) type ILanguageModelProviderBuildPropertiesControl: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A language model provider that controls whether its object gets build properties.</summary>
    public interface ILanguageModelProviderBuildPropertiesControl : ILanguageModelProvider
    {
    }
}
