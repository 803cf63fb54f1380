// Stand-in of the host (IDE core) type IMessageService: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    /// <summary>Shows messages to the user and asks questions.</summary>
    public interface IMessageService
    {
        void Error(string stMessage);

        void Warning(string stMessage);

        void Information(string stMessage);

        PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult);

        PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection);
    }
}
