/*
 * Swaps the engine's message service for a wrapper that records the text of the last error and
 * forwards every call to the previous service. InstallMessageService picks the wrapper class for
 * the highest IMessageServiceN interface the current service implements. Constructing the wrapper
 * registers it with the engine, and Dispose puts the original service back, so the returned object
 * must be disposed to restore normal messaging. When the engine is null, a PseudoMessageService is
 * returned instead; its ErrorMessage is null and its Dispose does nothing. Each wrapper class adds
 * the members of one interface version on top of its base class.
 */
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TestDriverObjects
{
    static class MessageServiceHandler
    {
        /// <summary>
        /// The result is disposable, and its ErrorMessage reports the last error passed through any
        /// Error or ErrorWithDetails overload after installation.
        /// </summary>
        internal static IErrorCatchingMessageService InstallMessageService()
        {
            if (null != APEnvironment.Engine)
            {
                return CreateService(APEnvironment.Engine.MessageService);
            }
            else
            {
                return new PseudoMessageService();
            }
        }

        /// <summary>
        /// The type tests run from version 6 down, so a service gets the wrapper for the highest
        /// version it implements. For example, a service implementing IMessageService4 but neither
        /// 5 nor 6 gets MessageService4Impl. A service implementing none of these falls through to
        /// the plain MessageServiceImpl.
        /// </summary>
        private static IErrorCatchingMessageService CreateService(IMessageService originalService)
        {
            if (originalService is IMessageService6) { return new MessageService6Impl<IMessageService6>(originalService as IMessageService6); }
            if (originalService is IMessageService5) { return new MessageService5Impl<IMessageService5>(originalService as IMessageService5); }
            if (originalService is IMessageService4) { return new MessageService4Impl<IMessageService4>(originalService as IMessageService4); }
            if (originalService is IMessageService3) { return new MessageService3Impl<IMessageService3>(originalService as IMessageService3); }
            if (originalService is IMessageService2) { return new MessageService2Impl<IMessageService2>(originalService as IMessageService2); }

            return new MessageServiceImpl<IMessageService>(originalService);
        }
    }

    /// <summary>
    /// This derives from MessageService5Impl&lt;T&gt; while T is constrained to IMessageService6.
    /// That compiles only if IMessageService6 converts to IMessageService5. The same holds at every
    /// step down the chain, so OriginalService can be called with any member from its own level or
    /// below without casts.
    /// </summary>
    class MessageService6Impl<T> :
        MessageService5Impl<T>,
        IMessageService6
        where T : IMessageService6
    {
        protected internal MessageService6Impl(T originalservice) : base(originalservice)
        {
        }

        #region IMessageService6 Members

        public ElreVia.Core.PromptResult PromptWithCustomControls(string stMessage, ElreVia.Core.ICustomControlProvider controlProvider, ElreVia.Core.PromptChoice choice, ElreVia.Core.PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            T originalService = OriginalService;

            return originalService.PromptWithCustomControls(stMessage, controlProvider, choice, defaultResult, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
        }

        #endregion
    }

    class MessageService5Impl<T> :
        MessageService4Impl<T>,
        IMessageService5
        where T : IMessageService5
    {
        protected internal MessageService5Impl(T originalservice) : base(originalservice)
        {
        }

        #region IMessageService5 Members

        /// <summary>
        /// The message is stored before forwarding, so ErrorMessage is set even if the original
        /// service throws or blocks in a dialog.
        /// </summary>
        public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            ErrorMessage = stMessage;
            T originalService = OriginalService;

            originalService.ErrorWithDetails(stMessage, detailsClickHandler, detailsClickArgs);
        }

        /// <summary>
        /// Warnings, information and prompts are forwarded without touching ErrorMessage; only the
        /// Error overloads record text.
        /// </summary>
        public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            T originalService = OriginalService;

            originalService.WarningWithDetails(stMessage, detailsClickHandler, detailsClickArgs);
        }

        public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            T originalService = OriginalService;

            originalService.InformationWithDetails(stMessage, detailsClickHandler, detailsClickArgs);
        }

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            T originalService = OriginalService;

            return originalService.PromptWithDetails(stMessage, choice, defaultResult, detailsClickHandler, detailsClickArgs);
        }

        /// <summary>
        /// The selection array comes from the original service and is handed straight back through
        /// the out parameter.
        /// </summary>
        public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            T originalService = OriginalService;

            return originalService.PromptWithDetails(stMessage, items, choice, defaultResult, out selection, detailsClickHandler, detailsClickArgs);
        }

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            T originalService = OriginalService;

            return originalService.PromptWithDetails(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, detailsClickHandler, detailsClickArgs);
        }

        /// <summary>
        /// The raw stMessage is stored, not a text formatted with stMessageKey or messageArguments.
        /// </summary>
        public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            ErrorMessage = stMessage;
            T originalService = OriginalService;

            originalService.ErrorWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
        }

        public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            T originalService = OriginalService;

            originalService.WarningWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
        }

        public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            T originalService = OriginalService;

            originalService.InformationWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
        }

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            T originalService = OriginalService;

            return originalService.PromptWithDetails(stMessage, choice, defaultResult, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
        }

        public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            T originalService = OriginalService;

            return originalService.PromptWithDetails(stMessage, items, choice, defaultResult, out selection, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
        }

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            T originalService = OriginalService;

            return originalService.PromptWithDetails(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
        }

        public int MultipleChoicePromptWithDetails(string stMessage, string[] options, int nInitialSelection, bool bCancellable, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            T originalService = OriginalService;

            return originalService.MultipleChoicePromptWithDetails(stMessage, options, nInitialSelection, bCancellable, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
        }

        #endregion
    }

    /// <summary>
    /// Adds only the multiple-choice prompt of IMessageService4, which returns the index chosen by
    /// the original service.
    /// </summary>
    class MessageService4Impl<T> :
        MessageService3Impl<T>,
        IMessageService4
        where T : IMessageService4
    {
        protected internal MessageService4Impl(T originalservice) : base(originalservice)
        {
        }
        #region IMessageService4 Members

        public int MultipleChoicePrompt(string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, params object[] messageArguments)
        {
            T originalService = OriginalService;

            return originalService.MultipleChoicePrompt(stMessage, options, nInitialSelection, bCancellable, stMessageKey, messageArguments);
        }

        #endregion
    }

    class MessageService3Impl<T> :
        MessageService2Impl<T>,
        IMessageService3
        where T : IMessageService3
    {
        protected internal MessageService3Impl(T originalservice) : base(originalservice)
        {
        }

        #region IMessageService3 Members

        /// <summary>
        /// This keyed Error overload records the error text like the other Error overloads, so
        /// ErrorMessage stays current whichever overload the engine calls.
        /// </summary>
        public void Error(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            ErrorMessage = stMessage;
            T originalService = OriginalService;

            originalService.Error(stMessage, stMessageKey, messageArguments);
        }

        public void Warning(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            T originalService = OriginalService;

            originalService.Warning(stMessage, stMessageKey, messageArguments);
        }

        public void Information(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            T originalService = OriginalService;

            originalService.Information(stMessage, stMessageKey, messageArguments);
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments)
        {
            T originalService = OriginalService;

            return originalService.Prompt(stMessage, choice, defaultResult, stMessageKey, messageArguments);
        }

        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments)
        {
            T originalService = OriginalService;

            return originalService.Prompt(stMessage, items, choice, defaultResult, out selection, stMessageKey, messageArguments);
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments)
        {
            T originalService = OriginalService;

            return originalService.Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, stMessageKey, messageArguments);
        }

        #endregion
    }

    /// <summary>
    /// Adds the prompt that can store its result under a key, and the reset of that stored result;
    /// both are passed through unchanged.
    /// </summary>
    class MessageService2Impl<T> :
        MessageServiceImpl<T>,
        IMessageService2
        where T : IMessageService2
    {
        protected internal MessageService2Impl(T originalservice) : base(originalservice)
        {
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey)
        {
            T originalService = OriginalService;

            return originalService.Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey);
        }

        public void ResetStoredResult(string stStoredResultKey)
        {
            T originalService = OriginalService;

            originalService.ResetStoredResult(stStoredResultKey);
        }
    }

    class MessageServiceImpl<T> :
        IErrorCatchingMessageService,
        IMessageService
        where T : IMessageService
    {
        /// <summary>
        /// This is the service that was active when the wrapper was built. Being readonly, it is
        /// always the one Dispose restores.
        /// </summary>
        protected readonly T OriginalService;

        internal MessageServiceImpl(T originalService)
        {
            OriginalService = originalService;
            // Registration happens in the base constructor, so every wrapper in the chain becomes
            // active the moment it is created. This step relies on the engine being present, which
            // InstallMessageService checks before calling CreateService.
            APEnvironment.Engine.SetMessageService(this);
        }

        #region IMessageService Members

        /// <summary>
        /// Each error overwrites the previous one. After the errors "a" and then "b", ErrorMessage
        /// holds "b".
        /// </summary>
        public void Error(string stMessage)
        {
            ErrorMessage = stMessage;
            T originalService = OriginalService;

            originalService.Error(stMessage);
        }

        public void Warning(string stMessage)
        {
            T originalService = OriginalService;

            originalService.Warning(stMessage);
        }

        public void Information(string stMessage)
        {
            T originalService = OriginalService;

            originalService.Information(stMessage);
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult)
        {
            T originalService = OriginalService;

            return originalService.Prompt(stMessage, choice, defaultResult);
        }

        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
        {
            T originalService = OriginalService;

            return originalService.Prompt(stMessage, items, choice, defaultResult, out selection);
        }

        #endregion

        #region IErrorCatchingMessageService Members

        /// <summary>
        /// This is null until the first error arrives. Its setter is protected, so only the Error
        /// overloads in the wrapper chain write it.
        /// </summary>
        public string ErrorMessage
        {
            get;
            protected set;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // The original service is set back unconditionally, even if another service was
            // installed after this wrapper.
            APEnvironment.Engine.SetMessageService(OriginalService);
        }

        #endregion
    }

    /// <summary>
    /// Stands in when no engine is available, so callers can dispose the result and read
    /// ErrorMessage without checking for null.
    /// </summary>
    class PseudoMessageService :
        IErrorCatchingMessageService
    {
        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion

        #region IErrorCatchingMessageService Members

        public string ErrorMessage
        {
            get { return null; }
        }

        #endregion
    }
}
