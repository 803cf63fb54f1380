// Stand-in of the host (IDE core) type IStructuredLanguageModelProvider: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Gives its language model as built objects instead of as text.</summary>
    public interface IStructuredLanguageModelProvider : ILanguageModelProvider
    {
        ILanguageModel GetStructuredLanguageModel(ILanguageModelBuilder lmbuilder);
    }
}
