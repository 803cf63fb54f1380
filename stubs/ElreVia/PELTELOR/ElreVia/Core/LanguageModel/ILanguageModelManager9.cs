// Stand-in of the host (IDE core) type ILanguageModelManager9: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The language model manager, ninth version: the queue of library contexts still to load.</summary>
    public interface ILanguageModelManager9 : ILanguageModelManager
    {
        int PendingLibrariesInLoadQueue { get; }

        void ProcessQueuedLibraryPreCompileContexts(bool asyncOnly);
    }
}
