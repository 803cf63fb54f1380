using PelreLin.FwPkg.Update.Communication;
using System;
using System.Reflection;

namespace PelreLin.FwPkg.Update.State
{
    public class StateContext : IStateContext
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="state">The current state</param>
        public StateContext(IState state)
        {
            // No handler can be subscribed yet, so the initial state is stored without raising
            // StateChanged.
            TransitionTo(state);
        }

        /// <summary>
        /// The current state
        /// </summary>
        public IState CurrentState => _currentState;

        /// <summary>
        /// If the current state is aborting
        /// </summary>
        public bool IsAborting => _isAborting;

        /// <summary>
        /// Abort the firmware package update
        /// </summary>
        public void Abort()
        {
            // Only sets the flag. Execute does not check it, so each state must read IsAborting
            // and move on itself. The flag is never cleared.
            _isAborting = true;
        }

        /// <summary>
        /// Execute start from the current state, and run through the states until finish or failed
        /// </summary>
        /// <param name="service">The firmware update service object</param>
        public void Execute(IFirmwareUpdateService service)
        {
            if (service == null)
            {
                throw new ArgumentNullException(nameof(service));
            }

            // Runs until a state transitions to null. A state that returns without calling
            // TransitionTo is executed again.
            while (_currentState != null)
            {
                _currentState.Execute(this, service);
            }
        }

        #region Events
        /// <summary>
        /// Notify the state changed
        /// </summary>
        public event EventHandler<StateChangedEventArgs> StateChanged;
        protected void OnStateChanged(IState preState, IState newState)
        {
            EventHandler<StateChangedEventArgs> handler = StateChanged;
            if (handler != null)
            {
                // A null state is reported as DeviceState.Unknown. The error code stays Unknown
                // unless the new state is an IErrorState.
                DeviceState preDeviceState = preState == null ? DeviceState.Unknown : preState.State;
                DeviceState newDeviceState = newState == null ? DeviceState.Unknown : newState.State;
                ErrorCode errorCode = ErrorCode.Unknown;
                if (newState is IErrorState errorState)
                {
                    errorCode = errorState.ErrorCode;
                }
                StateChangedEventArgs args = new StateChangedEventArgs(preDeviceState, newDeviceState, errorCode);

                // Handler exceptions are logged and swallowed, so the transition still completes.
                try
                {
                    handler.Invoke(this, args);
                }
                catch (System.Exception e)
                {
                    log.ErrorFormat(System.Globalization.CultureInfo.CurrentCulture, "Exception in OnStateChanged:{0}", e.Message);
                }
                // A subscriber can request an abort through the event args. This only sets the
                // flag and never clears it.
                if (args.IsAborting)
                {
                    _isAborting = true;
                }
            }
        }
        #endregion

        /// <summary>
        /// Change the context state to a new state
        /// </summary>
        /// <param name="state">The new state object</param>
        public void TransitionTo(IState state)
        {
            // Raised before the assignment, so handlers still see the previous state in
            // CurrentState.
            OnStateChanged(_currentState, state);
            _currentState = state;
        }

        /// <summary>
        /// The current executing state
        /// </summary>
        private IState _currentState;

        /// <summary>
        /// If the state is aborting
        /// </summary>
        private bool _isAborting = false;

        /// <summary>
        /// log object
        /// </summary>
        private static readonly log4net.ILog log = LogManagerWrapper.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
