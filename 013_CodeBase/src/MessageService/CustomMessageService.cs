/*
 * Implements IMessageService5 by forwarding each member, with its arguments and return value
 * unchanged, to the frame's message service captured in the constructor. Every member is virtual,
 * so a subclass can override single messages or prompts and inherit the plain forwarding for the
 * rest. The CODE_ANALYSIS define keeps the SuppressMessage attributes in the compiled assembly,
 * because that attribute is conditional on this symbol.
 */
#define CODE_ANALYSIS

using PELTELOR.ElreVia.Core;
using System;
using System.Diagnostics.CodeAnalysis;

namespace CodeBase.MessageService
{
    public class CustomMessageService : IMessageService5
    {
        public CustomMessageService()
        {
            // The frame's service is read and cast once. The cast throws InvalidCastException if
            // the service doesn't implement IMessageService5, and a service set on the frame later
            // is not picked up.
            DefaultMessageService = (IMessageService5)AP.Engine.Frame.MessageService;
        }

        /// <summary>
        /// The private setter leaves assignment to this class's constructor; subclasses can read
        /// the target but not replace it.
        /// </summary>
        public IMessageService5 DefaultMessageService { get; private set; }

        /// <summary>
        /// The name Error is fixed by the interface, so the keyword-name warning is suppressed
        /// instead of renaming the member.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", Justification = "I can't change that.")]
        public virtual void Error(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            // messageArguments is passed as the array itself, not wrapped in a new one, so the
            // default service sees exactly the arguments the caller gave.
            DefaultMessageService.Error(stMessage, stMessageKey, messageArguments);
        }

        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", Justification = "I can't change that.")]
        public virtual void Error(string stMessage) => DefaultMessageService.Error(stMessage);

        /// <summary>
        /// The details click handler and its event args reach the default service untouched.
        /// </summary>
        public virtual void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            DefaultMessageService.ErrorWithDetails(stMessage, detailsClickHandler, detailsClickArgs);
        }

        public virtual void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            DefaultMessageService.ErrorWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
        }

        public virtual void Information(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            DefaultMessageService.Information(stMessage, stMessageKey, messageArguments);
        }

        /// <summary>
        /// Like Error(string), this calls the default service's one-argument overload rather than
        /// the keyed one, so no message key is sent.
        /// </summary>
        public virtual void Information(string stMessage) => DefaultMessageService.Information(stMessage);

        public virtual void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            DefaultMessageService.InformationWithDetails(stMessage, detailsClickHandler, detailsClickArgs);
        }

        public virtual void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            DefaultMessageService.InformationWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
        }

        /// <summary>
        /// The chosen index is returned as the default service gives it; no range check or mapping
        /// of a cancelled prompt happens here.
        /// </summary>
        public virtual int MultipleChoicePrompt(string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, params object[] messageArguments) => DefaultMessageService.MultipleChoicePrompt(stMessage, options, nInitialSelection, bCancellable, stMessageKey, messageArguments);

        public virtual int MultipleChoicePromptWithDetails(string stMessage, string[] options, int nInitialSelection, bool bCancellable, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) => DefaultMessageService.MultipleChoicePromptWithDetails(stMessage, options, nInitialSelection, bCancellable, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);

        /// <summary>
        /// The Prompt overloads differ only in which optional parts they pass on: item selection,
        /// stored-result text and key, and message key with arguments. Each returns the default
        /// service's PromptResult unchanged.
        /// </summary>
        public virtual PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) => DefaultMessageService.Prompt(stMessage, choice, defaultResult, stMessageKey, messageArguments);

        /// <summary>
        /// selection is assigned through the default service's out parameter and flows back to the
        /// caller as is.
        /// </summary>
        public virtual PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) => DefaultMessageService.Prompt(stMessage, items, choice, defaultResult, out selection, stMessageKey, messageArguments);

        /// <summary>
        /// The same stStoredResultKey value is what ResetStoredResult forwards, so both reach the
        /// same default service.
        /// </summary>
        public virtual PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) => DefaultMessageService.Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, stMessageKey, messageArguments);

        public virtual PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey) => DefaultMessageService.Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey);

        public virtual PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult) => DefaultMessageService.Prompt(stMessage, choice, defaultResult);

        public virtual PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection) => DefaultMessageService.Prompt(stMessage, items, choice, defaultResult, out selection);

        /// <summary>
        /// The PromptWithDetails overloads mirror the Prompt ones with a details click handler and
        /// its args added, forwarded in the same order.
        /// </summary>
        public virtual PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs) => DefaultMessageService.PromptWithDetails(stMessage, choice, defaultResult, detailsClickHandler, detailsClickArgs);

        /// <summary>
        /// As in the item-selection Prompt, selection is filled only by the default service.
        /// </summary>
        public virtual PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs) => DefaultMessageService.PromptWithDetails(stMessage, items, choice, defaultResult, out selection, detailsClickHandler, detailsClickArgs);

        public virtual PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs) => DefaultMessageService.PromptWithDetails(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, detailsClickHandler, detailsClickArgs);

        public virtual PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) => DefaultMessageService.PromptWithDetails(stMessage, choice, defaultResult, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);

        public virtual PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) => DefaultMessageService.PromptWithDetails(stMessage, items, choice, defaultResult, out selection, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);

        public virtual PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) => DefaultMessageService.PromptWithDetails(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);

        /// <summary>
        /// Forwards the key unchanged to the service that received the keyed Prompt calls.
        /// </summary>
        public virtual void ResetStoredResult(string stStoredResultKey)
        {
            DefaultMessageService.ResetStoredResult(stStoredResultKey);
        }

        /// <summary>
        /// Warnings follow the same pattern as Error and Information: a plain overload, a keyed
        /// overload with arguments, and two WithDetails variants.
        /// </summary>
        public virtual void Warning(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            DefaultMessageService.Warning(stMessage, stMessageKey, messageArguments);
        }

        public virtual void Warning(string stMessage) => DefaultMessageService.Warning(stMessage);

        public virtual void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            DefaultMessageService.WarningWithDetails(stMessage, detailsClickHandler, detailsClickArgs);
        }

        public virtual void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            DefaultMessageService.WarningWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
        }
    }
}
