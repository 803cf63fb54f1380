/*
 * Sits in front of the engine's message service as a pass-through decorator, so that subclasses
 * can intercept chosen messages and prompts while every other call still reaches the service that
 * was active before. Install captures the current service, keeps a typed reference for each
 * interface level that service supports, and registers this object with the engine. Uninstall
 * hands the captured service back. Every interface member forwards its arguments unchanged to the
 * matching captured reference, and nearly all are virtual so a subclass overrides only the
 * overloads it filters. Install must run before any call is forwarded.
 */
using System;

using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.TestExecution.MessageServiceFilters
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Minor Code Smell", "S4136:Method overloads should be grouped together", Justification = "This class groups overloads by interface variants")]
    class BaseMessageFilter : IMessageService6
    {
        /// <summary>
        /// Service that was active when Install ran, and the one Uninstall restores; the five typed
        /// references below are views of this same object, not separate services.
        /// </summary>
        internal IMessageService  _baseMessageService = null;
        /// <summary>
        /// Each of these is null when the captured service does not implement that interface level,
        /// and the forwarding members of that level then throw NotImplementedException instead of
        /// calling through.
        /// </summary>
        internal IMessageService2 _baseMessageService2 = null;
        internal IMessageService3 _baseMessageService3 = null;
        internal IMessageService4 _baseMessageService4 = null;
        internal IMessageService5 _baseMessageService5 = null;
        internal IMessageService6 _baseMessageService6 = null;
        /// <summary>
        /// Guards Uninstall so that calling it without a prior Install, or calling it twice, leaves
        /// the engine's service untouched.
        /// </summary>
        private bool              _bInstalled          = false;

        /// <summary>
        /// Captures whatever service the engine currently holds, which may itself be another
        /// filter, so filters stack. Call it once per Uninstall: a second call would capture this
        /// object itself as the forward target.
        /// </summary>
        internal void Install()
        {
            _baseMessageService  = APEnvironment.Engine.MessageService;
            // The as casts yield null instead of throwing, so a service with only the basic
            // interface still installs; only the richer overloads become unusable.
            _baseMessageService2 = _baseMessageService as IMessageService2;
            _baseMessageService3 = _baseMessageService as IMessageService3;
            _baseMessageService4 = _baseMessageService as IMessageService4;
            _baseMessageService5 = _baseMessageService as IMessageService5;
            _baseMessageService6 = _baseMessageService as IMessageService6;
            // Registration happens last, so the engine routes messages here only once the forward
            // targets are in place.
            APEnvironment.Engine.SetMessageService( this );
            _bInstalled = true;
        }

        /// <summary>
        /// Restores the service captured by Install; with stacked filters this brings back the
        /// previous layer, so filters must be removed in reverse order of installation.
        /// </summary>
        internal void Uninstall()
        {
            if( _bInstalled )
            {
                APEnvironment.Engine.SetMessageService( _baseMessageService );
                // After this, the basic IMessageService members have no target until Install runs
                // again; the typed references are left as they were.
                _baseMessageService = null;
                _bInstalled         = false;
            }
        }

        #region IMessageService6 implementation
        /// <summary>
        /// Not virtual, unlike the other members, so subclasses cannot intercept custom-control
        /// prompts; it forwards only when the captured service implements IMessageService6.
        /// </summary>
        public PromptResult PromptWithCustomControls( string stMessage, ICustomControlProvider controlProvider, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments )
        {
            if( _baseMessageService6 == null )
                throw new NotImplementedException();
            return _baseMessageService6.PromptWithCustomControls( stMessage, controlProvider, choice, defaultResult, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments );
        }
        #endregion

        #region IMessageService5 implementation
        /// <summary>
        /// Every IMessageService5 member below has the same shape: throw NotImplementedException
        /// when the captured service lacks that level, otherwise pass every argument through
        /// unchanged, including the details click handler and its event arguments.
        /// </summary>
        public virtual void ErrorWithDetails( string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs )
        {
            if( _baseMessageService5 == null )
                throw new NotImplementedException();
            _baseMessageService5.ErrorWithDetails( stMessage, detailsClickHandler, detailsClickArgs );
        }

        public virtual void WarningWithDetails( string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs )
        {
            if( _baseMessageService5 == null )
                throw new NotImplementedException();
            _baseMessageService5.WarningWithDetails( stMessage, detailsClickHandler, detailsClickArgs );
        }

        public virtual void InformationWithDetails( string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs )
        {
            if( _baseMessageService5 == null )
                throw new NotImplementedException();
            _baseMessageService5.InformationWithDetails( stMessage, detailsClickHandler, detailsClickArgs );
        }

        public virtual PromptResult PromptWithDetails( string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs )
        {
            if( _baseMessageService5 == null )
                throw new NotImplementedException();
            return _baseMessageService5.PromptWithDetails( stMessage, choice, defaultResult, detailsClickHandler, detailsClickArgs );
        }

        /// <summary>
        /// The selection array is produced by the underlying service and reaches the caller through
        /// the out parameter; this wrapper neither inspects nor changes it.
        /// </summary>
        public virtual PromptResult PromptWithDetails( string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs )
        {
            if( _baseMessageService5 == null )
                throw new NotImplementedException();
            return _baseMessageService5.PromptWithDetails( stMessage, items, choice, defaultResult, out selection, detailsClickHandler, detailsClickArgs );
        }

        public virtual PromptResult PromptWithDetails( string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs )
        {
            if( _baseMessageService5 == null )
                throw new NotImplementedException();
            return _baseMessageService5.PromptWithDetails( stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, detailsClickHandler, detailsClickArgs );
        }

        /// <summary>
        /// Keyed variant: the message key and its arguments travel with the text to the underlying
        /// service unchanged.
        /// </summary>
        public virtual void ErrorWithDetails( string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments )
        {
            if( _baseMessageService5 == null )
                throw new NotImplementedException();
            _baseMessageService5.ErrorWithDetails( stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments );
        }

        public virtual void WarningWithDetails( string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments )
        {
            if( _baseMessageService5 == null )
                throw new NotImplementedException();
            _baseMessageService5.WarningWithDetails( stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments );
        }

        public virtual void InformationWithDetails( string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments )
        {
            if( _baseMessageService5 == null )
                throw new NotImplementedException();
            _baseMessageService5.InformationWithDetails( stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments );
        }

        public virtual PromptResult PromptWithDetails( string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments )
        {
            if( _baseMessageService5 == null )
                throw new NotImplementedException();
            return _baseMessageService5.PromptWithDetails( stMessage, choice, defaultResult, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments );
        }

        public virtual PromptResult PromptWithDetails( string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments )
        {
            if( _baseMessageService5 == null )
                throw new NotImplementedException();
            return _baseMessageService5.PromptWithDetails( stMessage, items, choice, defaultResult, out selection, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments );
        }

        public virtual PromptResult PromptWithDetails( string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments )
        {
            if( _baseMessageService5 == null )
                throw new NotImplementedException();
            return _baseMessageService5.PromptWithDetails( stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments );
        }
        #endregion

        #region IMessageService4 implementation
        /// <summary>
        /// Although listed with the IMessageService4 members, this one checks and calls the
        /// IMessageService5 reference, so it needs the captured service to implement
        /// IMessageService5.
        /// </summary>
        public virtual int MultipleChoicePromptWithDetails( string stMessage, string[] options, int nInitialSelection, bool bCancellable, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments )
        {
            if( _baseMessageService5 == null )
                throw new NotImplementedException();
            return _baseMessageService5.MultipleChoicePromptWithDetails( stMessage, options, nInitialSelection, bCancellable, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments );
        }

        /// <summary>
        /// Returns the option index exactly as the underlying service reports it.
        /// </summary>
        public virtual int MultipleChoicePrompt( string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, params object[] messageArguments )
        {
            if( _baseMessageService4 == null )
                throw new NotImplementedException();
            return _baseMessageService4.MultipleChoicePrompt( stMessage, options, nInitialSelection, bCancellable, stMessageKey, messageArguments );
        }
        #endregion

        #region IMessageService3 implementation
        /// <summary>
        /// The keyed IMessageService3 overloads are the ones the subclasses in this folder override
        /// to recognise messages by key; this base version only forwards them.
        /// </summary>
        public virtual void Error( string stMessage, string stMessageKey, params object[] messageArguments )
        {
            if( _baseMessageService3 == null )
                throw new NotImplementedException();
            _baseMessageService3.Error( stMessage, stMessageKey, messageArguments );
        }

        public virtual void Warning( string stMessage, string stMessageKey, params object[] messageArguments )
        {
            if( _baseMessageService3 == null )
                throw new NotImplementedException();
            _baseMessageService3.Warning( stMessage, stMessageKey, messageArguments );
        }

        public virtual void Information( string stMessage, string stMessageKey, params object[] messageArguments )
        {
         if( _baseMessageService3 == null )
            throw new NotImplementedException();
            _baseMessageService3.Information( stMessage, stMessageKey, messageArguments );
        }

        /// <summary>
        /// Base behaviour for keyed prompts: the underlying service decides the answer, and
        /// defaultResult is passed along for it to use.
        /// </summary>
        public virtual PromptResult Prompt( string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments )
        {
            if( _baseMessageService3 == null )
                throw new NotImplementedException();
            return _baseMessageService3.Prompt( stMessage, choice, defaultResult, stMessageKey, messageArguments );
        }

        public virtual PromptResult Prompt( string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments )
        {
            if( _baseMessageService3 == null )
                throw new NotImplementedException();
            return _baseMessageService3.Prompt( stMessage, items, choice, defaultResult, out selection, stMessageKey, messageArguments );
        }

        public virtual PromptResult Prompt( string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments )
        {
            if( _baseMessageService3 == null )
                throw new NotImplementedException();
            return _baseMessageService3.Prompt( stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, stMessageKey, messageArguments );
        }
        #endregion

        #region IMessageService2 implementation
        /// <summary>
        /// Unkeyed prompt with a stored-result key, available only when the captured service
        /// implements IMessageService2.
        /// </summary>
        public virtual PromptResult Prompt( string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey )
        {
            if( _baseMessageService2 == null )
                throw new NotImplementedException();
            return _baseMessageService2.Prompt( stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey );
        }

        public virtual void ResetStoredResult( string stStoredResultKey )
        {
            if( _baseMessageService2 == null )
                throw new NotImplementedException();
            _baseMessageService2.ResetStoredResult( stStoredResultKey );
        }
        #endregion

        #region IMessageService implementation
        /// <summary>
        /// The basic members have no null check. They need Install to have run; calling them before
        /// it, or after Uninstall, throws NullReferenceException.
        /// </summary>
        public virtual void Error( string stMessage )
        {
            _baseMessageService.Error( stMessage );
        }

        public virtual void Warning( string stMessage )
        {
            _baseMessageService.Warning( stMessage );
        }

        public virtual void Information( string stMessage )
        {
            _baseMessageService.Information( stMessage );
        }

        /// <summary>
        /// This plain three-argument prompt is what MultiLoginMessageFilter and
        /// RenameApplicationMessageFilter override for messages that arrive without a key.
        /// </summary>
        public virtual PromptResult Prompt( string stMessage, PromptChoice choice, PromptResult defaultResult )
        {
            return _baseMessageService.Prompt( stMessage, choice, defaultResult );
        }

        public virtual PromptResult Prompt( string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection )
        {
            return _baseMessageService.Prompt( stMessage, items, choice, defaultResult, out selection );
        }
        #endregion
    }
}
