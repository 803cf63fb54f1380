// Stand-in of the host (IDE core) type IDeclarationKeywordsInputAssistantCategory: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>The category of the keywords of declarations.</summary>
    public interface IDeclarationKeywordsInputAssistantCategory : IInputAssistantCategory2
    {
    }
}
