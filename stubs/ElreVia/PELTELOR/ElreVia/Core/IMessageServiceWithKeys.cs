// Stand-in of the host (IDE core) type IMessageServiceWithKeys: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    /// <summary>The engine's message service, taking messages with a culture-independent key.</summary>
    public interface IMessageServiceWithKeys : IMessageService
    {
        void Error(string stMessage, string stMessageKey, params object[] messageArguments);

        /// <summary>Forgets the answer stored under the key (the user is asked again).</summary>
        void ResetStoredResult(string stStoredResultKey);

        void Warning(string stMessage, string stMessageKey, params object[] messageArguments);

        void Information(string stMessage, string stMessageKey, params object[] messageArguments);

        PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments);
    }
}
