// Stand-in of the host (IDE core) type ILanguageModelProvider: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>An object that gives the compiler its language model as XML.</summary>
    public interface ILanguageModelProvider
    {
        string GetLanguageModel();
    }
}
