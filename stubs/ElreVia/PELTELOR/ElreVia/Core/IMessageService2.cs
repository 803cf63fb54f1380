// Stand-in of the host (IDE core) type IMessageService2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    /// <summary>Adds prompts whose answer the user may have stored.</summary>
    public interface IMessageService2 : IMessageService
    {
        PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey);

        void ResetStoredResult(string stStoredResultKey);
    }
}
