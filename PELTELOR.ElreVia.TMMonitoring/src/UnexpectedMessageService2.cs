// Missing code of part 265 (the older monitoring test driver; not shipped with it), written for this build: the
// same message interceptor as the newer driver 251 has, in this driver's namespace.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TestManager.MessageService;

namespace PELTELOR.ElreVia.TMMonitoring
{
    /// <summary>
    /// Adds the IMessageService2 prompt, which is recorded and answered like the others.
    /// </summary>
    internal class UnexpectedMessageService2 : UnexpectedMessageService, IMessageService2
    {
        public UnexpectedMessageService2(IEngine engine) : base(engine) { }

        #region IMessageService2 Members

        /// <summary>
        /// Stored results are ignored; the default answer is always returned.
        /// </summary>
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey)
        {
            _errors.Add("Unexpected prompt: " + stMessage);
            return defaultResult;
        }

        public void ResetStoredResult(string stStoredResultKey)
        {
        }

        #endregion
    }
}
