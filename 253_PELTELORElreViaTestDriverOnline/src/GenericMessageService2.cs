/*
 * Adds the IMessageService2 prompt that can store its answer, matching it like the other prompts,
 * and passes stored-result resets straight to the next service in the chain.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.MessageService;

namespace PELTELOR.ElreVia.TestDriverOnline
{
    public class GenericMessageService2 : GenericMessageService, IMessageService2
    {
        // Don't use this constructor as baseclass-based factory of ElreVia
        public GenericMessageService2(IEngine engine) : base(engine) {}


        /// <summary>
        /// Hides the base property rather than overriding it, and casts the successor to
        /// IMessageService2, which throws InvalidCastException if the successor lacks that
        /// interface.
        /// </summary>
        private IMessageService2 OriginalService
        {
            get
            {
                return (IMessageService2)base.OriginalService;
            }
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey)
        {
            IMessagePattern result = CheckMessage(MessageType.Prompt, stMessage, "", defaultResult);
            // The store text and key reach the successor only when the prompt is forwarded; an
            // answer taken from a pattern is not stored.
            if (result.Forward)
                return OriginalService.Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey);
            else
                return result.Result;
        }

        public void ResetStoredResult(string stStoredResultKey)
        {
            // Always forwarded, whether or not the service is active.
            OriginalService.ResetStoredResult(stStoredResultKey);
        }
    }
}
