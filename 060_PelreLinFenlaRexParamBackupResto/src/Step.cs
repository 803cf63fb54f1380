using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.FenlaRex.CommonUtilities.StateMachine;
using PelreLin.FenlaRex.Core.Interface.Services;
using PelreLin.FenlaRex.Core.Utilities;
using PELTELOR.ElreVia.Core;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    /// <summary>
    /// Base state for the backup and restore state machine. Each step holds a shell command
    /// executor, the target devices, a progress callback, a next state and a final state.
    /// Initialize builds two transitions with complementary conditions. When no abort is requested
    /// and Variables has no message whose Severity is at or below Question, the step goes to the
    /// next state; otherwise it goes to the final state. The message helpers pass calls to this
    /// step's own MessageHandler, which appends messages into a variable list. Those messages then
    /// decide which transition fires. The constructor does not call Initialize.
    /// </summary>
    internal class Step : State
    {
        protected const string NEW_LINE = "\n";
        protected readonly IProgressCallback2 _progressCallback;
        protected readonly State _toState;
        protected readonly State _finalState;
        protected readonly IPlcShellCmdExecutor _sCmdExecutor;
        protected readonly IList<ITargetDevice> _targetDevices;
        /// <summary>
        /// Always 100: no constructor or setter changes it; ProgressTotalItems exposes it.
        /// </summary>
        protected readonly int _progressTotalItems = 100;
        /// <summary>
        /// Each step gets its own handler instance; no handler is shared between steps.
        /// </summary>
        private readonly IMessageHandler _messageHandler = new MessageHandler();

        public Step(IPlcShellCmdExecutor sCmdExecutor, IList<ITargetDevice> targetDevices, IProgressCallback2 progressCallback, State toState, State finalState)
        {
            _sCmdExecutor = sCmdExecutor;
            _targetDevices = targetDevices;
            _progressCallback = progressCallback;
            _toState = toState;
            _finalState = finalState;
        }

        protected virtual void Initialize()
        {
            // Replaces the whole Transitions list, so calling it twice does not duplicate
            // transitions.
            Transitions = new List<Transition>()
            {
                new Transition()
                {
                    // Example: a step named "Read" with a next state named "Write" yields "Read to
                    // Write".
                    DisplayName = string.Format("{0} to {1}", this.DisplayName, _toState.DisplayName),
                    Condition = new BRConditionActivity(this)
                    {
                        Action = (State owner) => {
                            var step = owner as Step;
                            // Continue when there is no callback, the callback cannot be aborted,
                            // or it is not aborting, and only when no message at or below Question
                            // is present.
                            return ((step.ProgressCallback == null || !step.ProgressCallback.Abortable || !step.ProgressCallback.Aborting))
                                && !owner.Variables.Any(
                                variable => (variable is IMessage) && (variable as IMessage).Severity <= Severity.Question)
                                ;
                        }
                    },
                    Action = new BRTransitionActivity(this, _toState),
                    Source = this,
                    To = _toState
                },
                new Transition()
                {
                    DisplayName = string.Format("{0} to {1}", this.DisplayName, _finalState.DisplayName),
                    Condition = new BRConditionActivity(this)
                    {
                        Action = (State owner) => {
                            var step = owner as Step;
                            // The exact negation of the other condition, so for any state of the
                            // variables exactly one of the two transitions holds.
                            return (step.ProgressCallback != null && step.ProgressCallback.Abortable && step.ProgressCallback.Aborting)
                                || owner.Variables.Any(
                                variable => (variable is IMessage) && (variable as IMessage).Severity <= Severity.Question);
                        }
                    },
                    Action = new BRTransitionActivity(this, _finalState),
                    Source = this,
                    To = _finalState
                }
            };
        }

        public IProgressCallback2 ProgressCallback
        {
            get { return _progressCallback; }
        }

        protected int ProgressTotalItems
        {
            get { return _progressTotalItems; }
        }

        protected void HandleShellCmdResultMatchFailed(string scmd, string result, string errorMsg, ref List<IVariable> variables)
        {
            _messageHandler.HandleShellCmdResultMatchFailed(scmd, result, errorMsg, ref variables);
        }

        protected void HandleShellCmdResultMatchFailed(string scmd, string result, Guid instanceId, string errorMsg, string device, ref List<IVariable> variables)
        {
            _messageHandler.HandleShellCmdResultMatchFailed(scmd, result, instanceId, errorMsg, device, ref variables);
        }

        protected void HandleShellCmdResultStatusFailed(string scmd, string result, string errorMsg, ref List<IVariable> variables)
        {
            _messageHandler.HandleShellCmdResultStatusFailed(scmd, result, errorMsg, ref variables);
        }

        protected void HandleShellCmdResultStatusFailed(string scmd, string result, Guid instanceId, string errorMsg, string device, ref List<IVariable> variables)
        {
            _messageHandler.HandleShellCmdResultStatusFailed(scmd, result, instanceId, errorMsg, device, ref variables);
        }

        protected void AppendMessage(string errorMsg, Severity severity, ref List<IVariable> variables)
        {
            _messageHandler.AppendMessage(errorMsg, severity, ref variables);
        }

        protected void AppendMessage(Guid instanceId, string errorMsg, Severity severity, string device, ref List<IVariable> variables)
        {
            _messageHandler.AppendMessage(instanceId, errorMsg, severity, device, ref variables);
        }

        protected void AppendMessage(Guid instanceId, string errorMsg, Severity severity, string device, string solution, ref List<IVariable> variables)
        {
            _messageHandler.AppendMessage(instanceId, errorMsg, severity, device, solution, ref variables);
        }

        protected void AppendMessageWithLog(string logMsg, Guid instanceId, string errorMsg, Severity severity, string device, string solution, ref List<IVariable> variables)
        {
            _messageHandler.AppendMessageWithLog(logMsg, instanceId, errorMsg, severity, device, solution, ref variables);
        }

        /// <summary>
        /// Same abort test the transitions use, but applied to the callback passed in rather than
        /// this step's own.
        /// </summary>
        public bool CheckUserCancel(IProgressCallback2 progressCallback)
        {
            if (progressCallback == null)
            {
                return false;
            }

            return progressCallback.Abortable && progressCallback.Aborting;
        }

        /// <summary>
        /// Adds nothing when the list is null or already holds a message at or below Question, so a
        /// cancel after an earlier failure does not add a second message. The two backup action
        /// types get the backup wording; every other action type gets the restore wording. The
        /// added Error message has an empty id and an empty device.
        /// </summary>
        public void AppendUserCancelMessage(ActionType actionType, ref List<IVariable> variables)
        {
            if (variables == null)
            {
                return;
            }

            if (variables.Any(variable => (variable is IMessage) && (variable as IMessage).Severity <= Severity.Question))
            {
                return;
            }

            var tmp = actionType == ActionType.BACKUP_TO_FILE || actionType == ActionType.BACKUP_TO_SD_CARD
                ? Resources.USER_CANCEL_BACKUP_MESSAGE : Resources.USER_CANCEL_RESTORE_MESSAGE;

            variables.Add(
                new Message(
                    Guid.Empty,
                    Severity.Error,
                    tmp
                    , string.Empty
                ));
        }

        /// <summary>
        /// Returns the first StepVariable in Variables, or null when there is none.
        /// </summary>
        protected StepVariable GetStepVariable()
        {
            foreach (var variable in Variables)
            {
                if (variable is StepVariable)
                {
                    return variable as StepVariable;
                }
            }

            return null;
        }

        /// <summary>
        /// Empty string when no StepVariable exists; when one exists, its AccessCode is returned as
        /// is, even if that is null.
        /// </summary>
        protected string GetAccessCode()
        {
            foreach (var variable in Variables)
            {
                if (variable is StepVariable)
                {
                    return (variable as StepVariable).AccessCode;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Goes through APEnvironment on each read, which calls the log wrapper factory's Create
        /// every time.
        /// </summary>
        protected ILogWrapper LogWrapper
        {
            get { return APEnvironment.LogWrapper; }
        }

        protected IFileHelper FileHelper
        {
            get { return APEnvironment.FileHelper; }
        }

    }
}
