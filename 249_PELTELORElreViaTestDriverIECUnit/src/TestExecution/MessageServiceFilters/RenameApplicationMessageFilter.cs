/*
 * Answers Yes automatically to the rename-application prompt, whether it arrives with its key or
 * only with the matching resource text, and forwards every other prompt.
 */
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.TestExecution.MessageServiceFilters
{
    internal class RenameApplicationMessageFilter : BaseMessageFilter
    {
        #region IMessageService3 overrides
        /// <summary>
        /// A keyed prompt matches on either the key or the exact text; non-matching ones go to the
        /// IMessageService3 reference, which must be present.
        /// </summary>
        public override PromptResult Prompt( string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments )
        {
            if( stMessageKey == "PromptRenameApplication"
                || stMessage == Strings.PromptRenameApplication )
            {
                return PromptResult.Yes;
            }

            return _baseMessageService3.Prompt( stMessage, choice, defaultResult, stMessageKey, messageArguments );
        }
        #endregion

        #region IMessageService overrides
        public override PromptResult Prompt( string stMessage, PromptChoice choice, PromptResult defaultResult )
        {
            // Exact, case-sensitive text match only.
            if( stMessage.Equals( Strings.PromptRenameApplication ) )
            {
                return PromptResult.Yes;
            }
            else
            {
                return _baseMessageService.Prompt( stMessage, choice, defaultResult );
            }
        }
        #endregion
    }
}
