// Stand-in of the host (IDE core) type ILanguageModelManager2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The language model manager that gives the compile context of an application's last compile.</summary>
    public interface ILanguageModelManager2 : ILanguageModelManager
    {
        /// <summary>The compile context of the application's last compile (its reference), or null when there is none.</summary>
        ICompileContext GetReferenceContextIfAvailable(System.Guid applicationGuid);
    }
}
