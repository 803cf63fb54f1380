// Stand-in of the host (IDE core) type IILImplementationKeywordsInputAssistantCategory: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>The category of the keywords and operators of instruction lists.</summary>
    public interface IILImplementationKeywordsInputAssistantCategory : IInputAssistantCategory2
    {
        string Name { get; set; }

        AcceptOperatorEventHandler CallbackOperator { set; }
    }
}
