// Stand-in of the host (IDE core) type ILanguageModelManager15: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A face of the language model manager that tells when the code of an application was generated.</summary>
    public interface ILanguageModelManager15 : ILanguageModelManager
    {
        event CompileEventHandler AfterGenerateCode;
    }
}
