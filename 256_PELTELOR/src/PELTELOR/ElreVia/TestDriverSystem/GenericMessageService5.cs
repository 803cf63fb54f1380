/*
 * Two test wrappers around message services, each adding one interface level on top of the last.
 * Every message call first goes to CheckMessage with the message type, text, key and default
 * result, and gets back a pattern. If the pattern's Forward is set, the call goes on unchanged to
 * the wrapped service, reached through OriginalService. Otherwise nothing is shown: void calls
 * just return, and prompts return the pattern's Result or MultipleChoiceResult. Each class casts
 * the base's OriginalService to its own richer interface, so the wrapped service must implement
 * that interface.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TestManager.MessageService;

namespace PELTELOR.ElreVia.TestDriverSystem
{
    /// <summary>
    /// Wraps an <see cref="IMessageService5"/> to enable testing components that show message boxes.
    /// It forwards the message to the original service if a pattern decides to call thru.
    /// Else the result of the pattern with the matching criteria is given back.
    /// </summary>
    public class GenericMessageService5 : GenericMessageService4, IMessageService5
    {
        /// <summary>
        /// Keeps no state of its own; the engine goes to the base class, which supplies
        /// OriginalService and CheckMessage.
        /// </summary>
        public GenericMessageService5(IEngine engine)
            : base(engine)
        {
        }

        /// <summary>
        /// Hides the base property with a typed view. Because it is private, only this class's
        /// methods use the IMessageService5 version.
        /// </summary>
        private new IMessageService5 OriginalService
        {
            // The explicit cast throws InvalidCastException when the wrapped service does not
            // implement IMessageService5, so this wrapper only works around such a service.
            get { return (IMessageService5)base.OriginalService; }
        }

        #region IMessageService5 implementation

        public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            // These IMessageService5 overloads take no message key, so patterns are checked
            // against an empty key. PromptResult.Unknown stands in for the default, because no
            // result is returned here.
            IMessagePattern pattern = this.CheckMessage(MessageType.Error, stMessage, "", PromptResult.Unknown);
            // If the pattern does not forward, the method returns without showing anything, and
            // detailsClickHandler is never passed on.
            if (pattern.Forward)
                OriginalService.ErrorWithDetails(stMessage, detailsClickHandler, detailsClickArgs);
        }

        public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            IMessagePattern pattern = this.CheckMessage(MessageType.Warning, stMessage, "", PromptResult.Unknown);
            if (pattern.Forward)
                OriginalService.WarningWithDetails(stMessage, detailsClickHandler, detailsClickArgs);
        }

        public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            IMessagePattern pattern = this.CheckMessage(MessageType.Information, stMessage, "", PromptResult.Unknown);
            if (pattern.Forward)
                OriginalService.InformationWithDetails(stMessage, detailsClickHandler, detailsClickArgs);
        }

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            // The caller's defaultResult goes to the check, so a pattern can take it into account.
            // The choice argument is only used when the call is forwarded.
            IMessagePattern pattern = this.CheckMessage(MessageType.Prompt, stMessage, "", defaultResult);
            if (pattern.Forward)
                return OriginalService.PromptWithDetails(stMessage, choice, defaultResult, detailsClickHandler, detailsClickArgs);
            else
                return pattern.Result;
        }

        public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            // This CheckMessage overload also gets the items and must assign selection, since C#
            // requires the out parameter to be set before returning. When the call is forwarded,
            // the original service overwrites selection.
            IMessagePattern pattern = this.CheckMessage(MessageType.Prompt, stMessage, "", items, out selection, defaultResult);
            if (pattern.Forward)
                return OriginalService.PromptWithDetails(stMessage, items, choice, defaultResult, out selection, detailsClickHandler, detailsClickArgs);
            else
                return pattern.Result;
        }

        /// <summary>
        /// The store text and store key are not given to the check, so patterns cannot tell this
        /// overload from the plain prompt; both values only reach the original service.
        /// </summary>
        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            IMessagePattern pattern = this.CheckMessage(MessageType.Prompt, stMessage, "", defaultResult);
            if (pattern.Forward)
                return OriginalService.PromptWithDetails(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, detailsClickHandler, detailsClickArgs);
            else
                return pattern.Result;
        }

        #endregion

        #region IMessageService4 implementation

        public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            // The message key now reaches the check, but messageArguments do not. Matching
            // therefore sees the unformatted stMessage and the key, and the arguments are only
            // forwarded.
            IMessagePattern pattern = this.CheckMessage(MessageType.Error, stMessage, stMessageKey, PromptResult.Unknown);
            if (pattern.Forward)
                OriginalService.ErrorWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
        }

        public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            IMessagePattern pattern = this.CheckMessage(MessageType.Warning, stMessage, stMessageKey, PromptResult.Unknown);
            if (pattern.Forward)
                OriginalService.WarningWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
        }

        public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            IMessagePattern pattern = this.CheckMessage(MessageType.Information, stMessage, stMessageKey, PromptResult.Unknown);
            if (pattern.Forward)
                OriginalService.InformationWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
        }

        /// <summary>
        /// Same flow as the keyless prompt above. A pattern that does not forward returns its
        /// Result, which the wrapped service never sees.
        /// </summary>
        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            IMessagePattern pattern = this.CheckMessage(MessageType.Prompt, stMessage, stMessageKey, defaultResult);
            if (pattern.Forward)
                return OriginalService.PromptWithDetails(stMessage, choice, defaultResult, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
            else
                return pattern.Result;
        }

        public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            // As in the keyless item prompt, selection is filled by CheckMessage first, and filled
            // again by the original service only on forwarding.
            IMessagePattern pattern = this.CheckMessage(MessageType.Prompt, stMessage, stMessageKey, items, out selection, defaultResult);
            if (pattern.Forward)
                return OriginalService.PromptWithDetails(stMessage, items, choice, defaultResult, out selection, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
            else
                return pattern.Result;
        }

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            IMessagePattern pattern = this.CheckMessage(MessageType.Prompt, stMessage, stMessageKey, defaultResult);
            if (pattern.Forward)
                return OriginalService.PromptWithDetails(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
            else
                return pattern.Result;
        }

        /// <summary>
        /// Returns an index into options rather than a PromptResult, so a non-forwarded call takes
        /// its answer from the pattern's MultipleChoiceResult.
        /// </summary>
        public int MultipleChoicePromptWithDetails(
            string stMessage, string[] options, int nInitialSelection, bool bCancellable,
            EventHandler detailsClickHandler, EventArgs detailsClickArgs,
            string stMessageKey, params object[] messageArguments)
        {
            // PromptResult.Unknown is passed because this prompt has no PromptResult default.
            // nInitialSelection and bCancellable are not checked; they only affect a forwarded
            // call.
            IMessagePattern pattern = this.CheckMessage(MessageType.MultipleChoice, stMessage, stMessageKey, PromptResult.Unknown);
            if (pattern.Forward)
                return OriginalService.MultipleChoicePromptWithDetails(stMessage, options, nInitialSelection, bCancellable, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
            else
                return pattern.MultipleChoiceResult;
        }

        #endregion
    }


    /// <summary>
    /// Wraps an <see cref="IMessageService6"/> to enable testing components that show message boxes
    /// with custom controls.
    /// It forwards the message to the original service if a pattern decides to call thru.
    /// Else the result of the pattern with the matching criteria is given back.
    /// </summary>
    public class GenericMessageService6 : GenericMessageService5, IMessageService6
    {
        /// <summary>
        /// Adds no state; the engine is passed down the chain GenericMessageService5,
        /// GenericMessageService4.
        /// </summary>
        public GenericMessageService6(IEngine engine)
            : base(engine)
        {
        }

        /// <summary>
        /// Hides GenericMessageService5's private property again. Methods inherited from
        /// GenericMessageService5 keep using their own IMessageService5 view, and only the method
        /// below uses this one.
        /// </summary>
        private new IMessageService6 OriginalService
        {
            // The wrapped service must implement IMessageService6, or the explicit cast throws
            // InvalidCastException when this method forwards.
            get { return (IMessageService6)base.OriginalService; }
        }

        #region IMessageService6 implementation

        public PromptResult PromptWithCustomControls(string stMessage, ICustomControlProvider controlProvider, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            // The control provider is handed to the check along with the usual values, so a
            // pattern can match on it or use it. The CustomPrompt type keeps these calls apart
            // from plain Prompt patterns.
            IMessagePattern pattern = this.CheckMessage(MessageType.CustomPrompt, stMessage, stMessageKey, defaultResult, controlProvider);
            if (pattern.Forward)
                return OriginalService.PromptWithCustomControls(stMessage, controlProvider, choice, defaultResult, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
            else
                return pattern.Result;
        }

        #endregion
    }
}
