// Stand-in of the host (IDE core) type ILanguageModelProviderWithDependencies: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A provider of a language model that depends on other objects (its model is built with theirs).</summary>
    public interface ILanguageModelProviderWithDependencies : ILanguageModelProvider
    {
    }
}
