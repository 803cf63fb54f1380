/*
 * Stops the PLC program before parameters are transferred, once the user confirms, by sending
 * shell commands through the executor and polling the controller state. Check is the entry action:
 * it reports progress as its own task and hands over to StopController when the prompt is answered
 * Yes. StopController sends the stop command and requires a reply that contains both success
 * keywords. It then polls the program status until it reports stopped, the user cancels, an error
 * occurs or the poll limit is reached. Problems come back as messages in the returned list, which
 * is empty on success.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.CommonUtilities.StateMachine;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    internal class StopControllerStep : Step
    {
        private const string STOP_CONTROLLER = "stopprg";
        private const string GET_CONTROLLER_STATE = "getprgstat";
        /// <summary>
        /// Up to 30 status polls, with a 100 ms pause after each non-matching reply, allow about
        /// three seconds plus command time before the stop is reported as failed.
        /// </summary>
        private const int MAX_GET_CONTROLLER_STATE_COUNT = 30;
        /// <summary>
        /// Every keyword in a list must appear in the upper-cased reply, so the keywords themselves
        /// are kept in upper case.
        /// </summary>
        private readonly List<string> _send_Success_Results = new List<string> { "STOP APPLICATION", "[OK]" };
        private readonly List<string> _stop_Success_Results = new List<string> { "APPLICATION STATUS", "[STOP]" };

        #region 构造函数

        public StopControllerStep(IPlcShellCmdExecutor sCmdExecutor, IList<ITargetDevice> targetDevices,
                                  IProgressCallback2 progressCallback, State toState, State finalState)
            : base(sCmdExecutor, targetDevices, progressCallback, toState, finalState)
        {
            Initialize();
        }

        protected override void Initialize()
        {
            DisplayName = Resources.STOP_CONTROLLER_STEP_NAME;
            Entry = new BRStepEntryActivity(this, null, _sCmdExecutor, _targetDevices, _progressCallback){Action = Check};
            base.Initialize();
        }
        #endregion

        public IMessageService MessageService
        {
            get { return APEnvironment.Engine.MessageService; }
        }

        #region 父类方法重写 Check
        protected virtual List<IVariable> Check(IOnlineDevice22 onlineDevice, IPlcShellCmdExecutor sCmdExecutor, IList<ITargetDevice> targetDevices, IProgressCallback2 progressCallback)
        {
            if (progressCallback != null)
            {
                progressCallback.NextTask(DisplayName, ProgressTotalItems, string.Empty);
                progressCallback.TaskProgressAbsolute(Resources.PROCESSING_WINDOW_PROGRESS, 0);
                Application.DoEvents();
            }

            try
            {
                // Any answer other than Yes ends the step with a cancel message; the action type
                // comes from the step variable and falls back to BACKUP_TO_FILE when none is
                // found.
                if (MessageService.Prompt(Resources.WARNING_STOP_PLC_AND_SERVO_OFF, PromptChoice.YesNo, PromptResult.Yes) != PromptResult.Yes)
                {
                    StepVariable variable = GetStepVariable();
                    ActionType actionType = ActionType.BACKUP_TO_FILE;
                    if (variable != null)
                        actionType = variable.ActionType;
                    List<IVariable> msgList = new List<IVariable>();
                    AppendUserCancelMessage(actionType, ref msgList);
                    return msgList;
                }

                return StopController(sCmdExecutor, progressCallback);
            }
            finally
            {
                // The finally block marks the task's progress complete on every exit path,
                // including cancellation and errors.
                if (progressCallback != null)
                {
                    progressCallback.TaskProgressAbsolute(Resources.PROCESSING_WINDOW_PROGRESS, ProgressTotalItems);
                    Application.DoEvents();
                }
            }
        }
        #endregion

        #region protected methods
        protected List<IVariable> StopController(IPlcShellCmdExecutor sCmdExecutor, IProgressCallback2 progressCallback)
        {
            List<IVariable> msgList = new List<IVariable>();

            // 1. 下发停止指令
            string message;
            string cmd = STOP_CONTROLLER;
            // A non-empty return value is an execution error and is reported as is; the shell's
            // reply arrives in message, and an empty or non-matching reply counts as a failed
            // stop.
            string result = sCmdExecutor.Execute(cmd, out message);
            if (!string.IsNullOrEmpty(result))
            {
                AppendMessage(result, Severity.Error, ref msgList);
                return msgList;
            }
            if (string.IsNullOrEmpty(message))
            {
                HandleShellCmdResultStatusFailed(cmd, message, Resources.ERROR_STOP_CONTROLLER_FAILED, ref msgList);
                return msgList;
            }
            if (!CheckResult(message, _send_Success_Results))
            {
                HandleShellCmdResultStatusFailed(cmd, message, Resources.ERROR_STOP_CONTROLLER_FAILED, ref msgList);
                return msgList;
            }

            // 2. 获取PLC状态
            cmd = GET_CONTROLLER_STATE;
            int index = 0;
            bool stopped = false;
            while (index < MAX_GET_CONTROLLER_STATE_COUNT)
            {
                index++;

                result = sCmdExecutor.Execute(cmd, out message);
                if (!string.IsNullOrEmpty(result))
                {
                    AppendMessage(result, Severity.Error, ref msgList);
                    return msgList;
                }

                // Cancellation is checked after each status query, so a cancel takes effect within
                // one poll.
                if (CheckUserCancel(progressCallback))
                {
                    StepVariable variable = GetStepVariable();
                    ActionType actionType = ActionType.BACKUP_TO_FILE;
                    if (variable != null)
                        actionType = variable.ActionType;
                    AppendUserCancelMessage(actionType, ref msgList);
                    return msgList;
                }

                // An empty reply is polled again at once without the 100 ms pause, but it still
                // counts toward the 30 attempts.
                if (!string.IsNullOrEmpty(message))
                {
                    if (CheckResult(message, _stop_Success_Results))
                    {
                        stopped = true;
                        break;
                    }

                    Thread.Sleep(100);
                }
            }

            if (!stopped)
            {
                // The failure message is built from the last status reply received.
                HandleShellCmdResultStatusFailed(cmd, message, Resources.ERROR_STOP_CONTROLLER_FAILED, ref msgList);
                return msgList;
            }

            return msgList;
        }
        #endregion

        #region private methods
        private bool CheckResult(string result, List<string> successKeywords)
        {
            // For example the reply "Application status: [stop]" upper-cases to "APPLICATION
            // STATUS: [STOP]", which contains both stop keywords and passes.
            string upperResult = result.ToUpper();
            foreach (var key in successKeywords)
            {
                if (!upperResult.Contains(key))
                    return false;
            }

            return true;
        }
        #endregion

    }
}
