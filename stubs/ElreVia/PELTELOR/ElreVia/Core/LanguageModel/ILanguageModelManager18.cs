// Stand-in of the host (IDE core) type ILanguageModelManager18: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A later version of the language model manager interface (261 is given the manager by it); the later ones extend it.</summary>
    public interface ILanguageModelManager18 : ILanguageModelManager17
    {
    }
}
