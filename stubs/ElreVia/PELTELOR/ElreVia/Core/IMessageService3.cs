// Stand-in of the host (IDE core) type IMessageService3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    /// <summary>Adds messages with a culture-independent key and arguments.</summary>
    public interface IMessageService3 : IMessageService2
    {
        void Error(string stMessage, string stMessageKey, params object[] messageArguments);

        void Warning(string stMessage, string stMessageKey, params object[] messageArguments);

        void Information(string stMessage, string stMessageKey, params object[] messageArguments);

        PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments);

        PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments);

        PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments);
    }
}
