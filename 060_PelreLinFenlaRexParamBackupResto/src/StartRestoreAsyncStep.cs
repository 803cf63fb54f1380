/*
 * Runs the parameter restore step through a TaskPool instead of a plain loop. It first asks for
 * the maximum instance count and sizes the pool with it. It then hands one delegate per device to
 * the pool, with each run identified by a TaskParameter carrying a device index and an instance
 * index. Each delegate copies the file into the shell folder when the source is File, sends the
 * restore command, polls the status and removes the runtime file. The delegates share the captured
 * flags shellCmdError and bRebootAfterRestore and the _doneDeviceCount field for progress. After
 * the pool returns, the step adds a cancel message if the user aborted and shows one reboot notice
 * if any device succeeded.
 */
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.CommonUtilities.StateMachine;
using PELTELOR.ElreVia.Core.Online;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    /// <summary>
    ///  Class StartRestoreAsyncStep
    /// </summary>
    class StartRestoreAsyncStep : StartBackupRestoreStep
    {
        #region [Comments]
        /*
                          ┌───────────────────────────────┐
                          │  Create object                │
                          └───────────────┬───────────────┘
                                          │
                          ┌───────────────▼───────────────┐
                          │  Entry (Check)                │
                          └───────────────┬───────────────┘
                                          │
                          ┌───────────────▼───────────────┐
                          │  Work (Execute)               │
                          └───────────────┬───────────────┘
                                          │
                  ┌───────────────────────┼───────────────────────┐
                  │                       │                       │
      ┌───────────▼───────────┐           │           ┌───────────▼───────────┐
      │  OnDone (Done)        │           │           │  OnError (Error)      │
      └───────────┬───────────┘           │           └───────────┬───────────┘
                  │                       │                       │
                  └───────────────────────┼───────────────────────┘
                                          │
                          ┌───────────────▼───────────────┐
                          │  Exit (Finish)                │
                          └───────────────────────────────┘
        */
        #endregion

        #region   Private Fields

        private const string STEP_NAME = "Restore";

        /// <summary>
        /// Done device count
        /// </summary>
        int _doneDeviceCount = 1;
        #endregion

        #region Public Methods

        /// <summary>
        /// Constructor of StartRestoreAsyncStep class
        /// </summary>
        /// <param name="onlineDevice">A <see cref="IOnlineDevice22"/> instance</param>
        /// <param name="sCmdExecutor">A <see cref="IPlcShellCmdExecutor"/> instance</param>
        /// <param name="targetDevices">A collection of <see cref="ITargetDevice"/> instances</param>
        /// <param name="progressCallback">A <see cref="IProgressCallback2"/> instance</param>
        /// <param name="toState">State done</param>
        /// <param name="finalState">State error</param>
        /// <param name="sourceType">Backup source type</param>
        public StartRestoreAsyncStep(IOnlineDevice22 onlineDevice, IPlcShellCmdExecutor sCmdExecutor, IList<ITargetDevice> targetDevices,
            PELTELOR.ElreVia.Core.IProgressCallback2 progressCallback, State toState, State finalState, SourceType sourceType)
            : base(onlineDevice, sCmdExecutor, targetDevices, progressCallback, toState, finalState, sourceType)
        {
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Initialize
        /// </summary>
        protected override void Initialize()
        {
            DisplayName = STEP_NAME;
            // The entry activity receives the constructor's device, executor, targets and
            // callback, and runs Check, which matches the Entry stage of the diagram.
            Entry = new BRStepEntryActivity(this, _onlineDevice, _sCmdExecutor, _targetDevices, _progressCallback)
            {
                Action = Check
            };

            base.Initialize();
        }

        /// <summary>
        /// Method Execute: to execute
        /// </summary>
        /// <param name="onlineDevice">Online device interface</param>
        /// <param name="sCmdExecutor">PLC shell command executor</param>
        /// <param name="effectiveDevices">List effective device</param>
        /// <param name="progressCallback">Progress callback</param>
        /// <param name="accessCode">Access code</param>
        /// <param name="filePath">File path</param>
        /// <returns>List of result variables</returns>
        protected override List<IVariable> Execute(IOnlineDevice22 onlineDevice, IPlcShellCmdExecutor sCmdExecutor, IList<ITargetDevice> effectiveDevices,
            PELTELOR.ElreVia.Core.IProgressCallback2 progressCallback, string accessCode, string filePath)
        {
            int totalNum;
            // If reading the instance count produced any message at or below Warning severity, the
            // step returns those messages before touching any device.
            var variables = GetMaxInstanceNum(sCmdExecutor, accessCode, out totalNum);
            if (variables.Any(variable => variable is IMessage
                && (variable as IMessage).Severity <= Severity.Warning))
            {
                return variables;
            }

            // The pool is sized by the instance count reported by the device, cast to uint. The
            // delegate receives the instance index the pool assigns to each run.
            var taskPool = new TaskPool((uint)totalNum);
            // These locals are captured by the delegate. Setting shellCmdError in one run makes
            // runs that check it afterwards return without doing anything.
            bool shellCmdError = false;
            var deviceCount = effectiveDevices.Count;
            var bRebootAfterRestore = false;
            
            // Show process and application event
            var processMsg = string.Format("{0}", Resources.PROCESSING_MULTIPLE_DEVICES_RESTORE);
            // A single batch message is shown instead of one per device name, and DoEvents lets
            // the display repaint before the pool starts.
            progressCallback?.TaskProgress(string.Format(Resources.PROCESSING_PROGRESS_DETAILS, processMsg));
            Application.DoEvents();

            // The list returned by Start replaces the list from GetMaxInstanceNum. Each delegate
            // returns only its own device's messages.
            variables = taskPool.Start(parameter =>
            {
                var variables1 = new List<IVariable>();

                // Add abort event
                if (progressCallback != null && progressCallback.Abortable && progressCallback.Aborting)
                {
                    // If the user is already cancelling, the run does nothing and contributes an
                    // empty list. The cancel message is added once after the pool finishes.
                    return variables1;
                }

                try
                {
                    var taskParameter = parameter as TaskParameter;
                    var deviceId = taskParameter.DeviceIndex;
                    // DeviceIndex selects the device from effectiveDevices, while InstanceIndex is
                    // passed to the command and status calls below.
                    var device = effectiveDevices[deviceId];

                    string deviceName = Utility.GetDeviceName(device);
                    // if occured cmd error before, skip other devices
                    if (shellCmdError)
                    {
                        // An earlier shell-command failure in any run makes this device skip all
                        // work. The finally block below still reports its progress.
                        return variables1;
                    }

                    bool bSetShellCmdSucceed;
                    // 3. When the restore source is 'file', copy the file to the shell folder
                    if (_sourceType.Equals(SourceType.File))
                    {
                        // For a File source the copy into the shell folder happens before the
                        // restore command, the reverse of the backup order. A failed copy sets
                        // shellCmdError for all later runs.
                        variables1.AddRange(CopyFileToShellFolder(onlineDevice, device, sCmdExecutor, accessCode, filePath, progressCallback, out bSetShellCmdSucceed));
                        if (!bSetShellCmdSucceed)
                        {
                            shellCmdError = true;
                            return variables1;
                        }
                    }

                    // The inner finally tries to delete the runtime file whenever this block exits
                    // without a shell error. That includes returns for abort or notUse, and it
                    // happens before an exception reaches the catch below.
                    try
                    {
                        // 1. Call common shell command to restore parameters
                        variables1.AddRange(SetBackupRestoreAsync(device, sCmdExecutor, "1", accessCode, taskParameter.InstanceIndex, out bSetShellCmdSucceed));
                        // "1" fills the command's third slot, as in the synchronous restore, and
                        // the pool's instance index is included.
                        if (!bSetShellCmdSucceed)
                        {
                            shellCmdError = true;
                            return variables1;
                        }

                        // 2. Query status
                        bool notUse = false;
                        // The status query for this instance sets the success and notUse flags,
                        // and its messages are kept before the flags are checked.
                        variables1.AddRange(GetBackupRestoreStatusAsync(device, sCmdExecutor, accessCode, progressCallback,
                            taskParameter.InstanceIndex, out bSetShellCmdSucceed, out notUse));
                        // Add abort event
                        if (progressCallback != null && progressCallback.Abortable && progressCallback.Aborting)
                        {
                            // An abort seen after the status query returns without a success
                            // message, so bRebootAfterRestore is not set for this device.
                            return variables1;
                        }

                        if (!bSetShellCmdSucceed)
                        {
                            shellCmdError = true;
                            return variables1;
                        }

                        // A notUse device gets no success message and does not set the reboot
                        // flag. The runtime file is still checked in the finally block.
                        if (notUse)
                        {
                            return variables1;
                        }
                    }
                    finally
                    {
                        // shellCmdError is read when this block exits, so a failure from any run
                        // blocks the deletion for this device too.
                        if (!shellCmdError && FileHelper.IsRuntimeDirOrFileExists(onlineDevice, filePath + Utility.GetRuntimeFileName(device), progressCallback, false, false))
                        {
                            // 5. Delete the runtime file by PLC shell command
                            DeleteRuntimeFile(device, sCmdExecutor, accessCode, false, out bSetShellCmdSucceed);
                        }
                    }

                    //write message restore succeeded, while there are no error message 
                    if (!variables1.Any(var => var is IMessage && (var as IMessage).Severity <= Severity.Warning))
                    {
                        // This device's list holds only its own messages, so the success message
                        // appears only when this device raised no warning or error.
                        AppendMessage(device.InstanceId, string.Format(Resources.INFO_SUCCESS_RESTORE, deviceName), Severity.Information, deviceName, ref variables1);
                        // One successful device is enough to show the reboot notice after the pool
                        // finishes.
                        bRebootAfterRestore = true;
                    }
                }
                catch (System.Exception ex)
                {
                    // A generic communication error is added only when the device has no warning
                    // or error message yet, so a more specific message is not doubled.
                    if (!variables1.Any(variable => variable is IMessage
                        && (variable as IMessage).Severity <= Severity.Warning))
                    {
                        AppendMessage(Resources.ERROR_CODE_COMMERROR, Severity.Error, ref variables1);
                    }

                    // The exception is logged instead of rethrown, so the other devices' runs are
                    // not cut short by it.
                    LogWrapper.Error(this.ToTypeFullName(), ex.Message, null);
                }
                finally
                {
                    // _doneDeviceCount starts at 1 and is post-incremented. With 4 devices, and
                    // ProgressTotalItems assumed to be 100, successive completions report 25, 50,
                    // 75 and 100.
                    progressCallback?.TaskProgressAbsolute(
                        string.Format(Resources.PROCESSING_PROGRESS_DETAILS, processMsg),
                        (ProgressTotalItems * _doneDeviceCount++) / deviceCount);
                }

                return variables1;
            }, deviceCount, progressCallback);

            // Add abort event
            if (progressCallback != null && progressCallback.Abortable && progressCallback.Aborting)
            {
                // The cancel message is appended once to the merged result, as an Error, after all
                // runs have returned.
                AppendMessage(Resources.USER_CANCEL_RESTORE_MESSAGE, Severity.Error, ref variables);
            }

            if (bRebootAfterRestore)
            {
                // Shown once for the whole batch, and only if at least one device set the flag.
                MessageService.Information(Resources.INFO_REBOOT_DEVICE);
            }
            return variables;
        }

        /// <summary>
        /// If occured exception, indicate restore failed
        /// </summary>
        /// <param name="enumDescription">enumDescription</param>
        /// <returns>Process error message</returns>
        protected override string GetProcessErrorMsg(string enumDescription)
        {
            // The description is used as a format string with the restore label in place of {0}.
            return string.Format(enumDescription, Resources.PARAMETER_RESTORE);
        }
        #endregion
    }
}
