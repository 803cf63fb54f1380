// Stand-in of the host (IDE core) type ISTImplementationKeywordsInputAssistantCategory: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>The category of the keywords of structured text.</summary>
    public interface ISTImplementationKeywordsInputAssistantCategory : IInputAssistantCategory2
    {
    }
}
