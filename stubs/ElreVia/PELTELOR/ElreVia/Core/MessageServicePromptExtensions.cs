// Stand-in of the host (IDE core): the one-argument Prompt of the message service (a notice with an OK button), as an extension so that
// the implementers of IMessageService need no new member; used by 060.
namespace PELTELOR.ElreVia.Core
{
    public static class MessageServicePromptExtensions
    {
        /// <summary>Shows the message with an OK button.</summary>
        public static PromptResult Prompt(this IMessageService messageService, string stMessage)
        {
            return messageService.Prompt(stMessage, PromptChoice.OK, PromptResult.OK);
        }
    }
}
