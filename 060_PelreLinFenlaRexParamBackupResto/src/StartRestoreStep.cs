/*
 * Runs the parameter restore step one device at a time. For each device it optionally copies the
 * file into the shell folder, sends the restore command, polls its status and deletes the runtime
 * file. It then records a success message when that device raised no warning or error. A failed
 * restore command, a failed status query or a user abort returns the collected messages at once,
 * while a failed copy or the notUse flag moves on to the next device. An outer finally shows a
 * single reboot notice if any device succeeded, even when the step ends early.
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
    ///  Class StartRestoreStep
    /// </summary>
    class StartRestoreStep : StartBackupRestoreStep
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
        #endregion

        #region Public Methods

        /// <summary>
        /// Constructor of StartRestoreStep class
        /// </summary>
        /// <param name="onlineDevice">A <see cref="IOnlineDevice22"/> instance</param>
        /// <param name="sCmdExecutor">A <see cref="IPlcShellCmdExecutor"/> instance</param>
        /// <param name="targetDevices">A collection of <see cref="ITargetDevice"/> instances</param>
        /// <param name="progressCallback">callback function</param>
        /// <param name="toState">State done</param>
        /// <param name="finalState">State error</param>
        /// <param name="sourceType">Backup source type</param>
        public StartRestoreStep(IOnlineDevice22 onlineDevice, IPlcShellCmdExecutor sCmdExecutor, IList<ITargetDevice> targetDevices,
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
            // The entry activity gets the constructor's device, executor, targets and callback,
            // with Check as its action.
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
            // All devices' messages accumulate in this list, and it is returned on every exit
            // path.
            List<IVariable> variables = new List<IVariable>();

            int totalDeviceCount = effectiveDevices.Count;
            // Set only when a device finishes with no problem messages. The outer finally reads
            // it, so the notice survives early returns and exceptions.
            bool bRebootAfterRestore = false;
            int doneDeviceCount = 0;
            try
            {
                foreach (var device in effectiveDevices)
                {
                    ++doneDeviceCount;
                    var deviceName = Utility.GetDeviceName(device);
                    // Index where this device's messages start, so only its own messages decide
                    // whether it gets the success message. For example, with 3 earlier variables,
                    // the check skips those 3.
                    int deviceFirstVarIndex = variables.Count;
                    if (progressCallback != null)
                    {
                        progressCallback.TaskProgress(string.Format(Resources.PROCESSING_PROGRESS_DETAILS, deviceName));
                    }

                    try
                    {
                        // 3. When the restore source is 'file', copy the file to the shell folder
                        if (_sourceType.Equals(SourceType.File))
                        {
                            // For a File source the copy into the shell folder comes before the
                            // restore command. A failed copy keeps its messages and continues with
                            // the next device.
                            variables.AddRange(CopyFileToShellFolder(onlineDevice, device, sCmdExecutor, accessCode, filePath, progressCallback, out bool bSetShellCmdSucceed));
                            if (!bSetShellCmdSucceed)
                            {
                                continue;
                            }
                        }

                        // 1. Call common shell command to restore parameters
                        variables.AddRange(SetBackupRestore(device, sCmdExecutor, accessCode, out bool bSetShellCmdSucceed1));
                        // A failed restore command ends the whole step, and later devices are not
                        // attempted.
                        if (!bSetShellCmdSucceed1)
                        {
                            return variables;
                        }

                        // 2. Query status
                        bool notUse = false;
                        // The status messages are added before the abort check, so they are kept
                        // when the user cancels.
                        variables.AddRange(GetBackupRestoreStatus(device, sCmdExecutor, accessCode, progressCallback, out bSetShellCmdSucceed1, out notUse));
                        // CheckAborting gets the done and total counts and the message list. When
                        // it returns true, the step returns at once.
                        if (CheckAborting(Resources.USER_CANCEL_RESTORE_MESSAGE, progressCallback, doneDeviceCount, totalDeviceCount, variables))
                        {
                            return variables;
                        }
                        // A failed status query ends the step without deleting the runtime file.
                        if (!bSetShellCmdSucceed1)
                        {
                            return variables;
                        }

                        // 4. Check whether the runtime file exists
                        if (FileHelper.IsRuntimeDirOrFileExists(onlineDevice, filePath + Utility.GetRuntimeFileName(device), progressCallback, false, true))
                        {
                            // 5. Delete the runtime file by PLC shell command
                            DeleteRuntimeFile(device, sCmdExecutor, accessCode, true, out bSetShellCmdSucceed1);
                        }

                        // Runtime-file deletion above runs before this check, so unlike backup, a
                        // notUse device still has its runtime file removed. It skips only the
                        // success message and the reboot flag.
                        if (notUse)
                        {
                            continue;
                        }

                        // Check whether there is warning message or error message
                        if (!variables.Skip(deviceFirstVarIndex).Any(var => var is IMessage && (var as IMessage).Severity <= Severity.Warning))
                        {
                            // The problem check covers only the messages from this device.
                            AppendMessage(device.InstanceId, string.Format(Resources.INFO_SUCCESS_RESTORE, deviceName), Severity.Information, deviceName, ref variables);
                            // Marks that at least one device was restored, which makes the outer
                            // finally show the reboot notice.
                            bRebootAfterRestore = true;
                        }

                        // Checking again after the device is fully handled lets a cancel stop the
                        // step before the next device begins.
                        if (CheckAborting(Resources.USER_CANCEL_RESTORE_MESSAGE, progressCallback, doneDeviceCount, totalDeviceCount, variables))
                        {
                            return variables;
                        }
                    }
                    finally
                    {
                        // This runs for every device exit, including continue and return, so
                        // progress always advances.
                        if (progressCallback != null)
                        {
                            // Integer division gives absolute progress. If ProgressTotalItems were
                            // 100 with 4 devices, the second device reports 50.
                            progressCallback.TaskProgressAbsolute(string.Format(Resources.PROCESSING_PROGRESS_DETAILS, deviceName),
                                (ProgressTotalItems * doneDeviceCount) / totalDeviceCount);
                            // Pending window messages are processed so the display can repaint and
                            // a cancel can register between devices.
                            Application.DoEvents();
                        }
                    }
                }
            }
            finally
            {
                // Shown once even if the loop returned early or threw, as long as an earlier
                // device succeeded.
                if (bRebootAfterRestore)
                {
                    MessageService.Information(Resources.INFO_REBOOT_DEVICE);
                }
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
            // The restore label is inserted as {0} into the description's format string.
            return string.Format(enumDescription, Resources.PARAMETER_RESTORE);
        }

        /// <summary>
        /// Set backup restore
        /// </summary>
        /// <param name="device">Target device</param>
        /// <param name="sCmdExecutor">PLC shell command executor</param>
        /// <param name="accessCode">Access code</param>
        /// <param name="bSucceed">If operation successed or not</param>
        /// <returns>List of result variables</returns>
        protected override List<IVariable> SetBackupRestore(ITargetDevice device, IPlcShellCmdExecutor sCmdExecutor, string accessCode, out bool bSucceed)
        {
            // The method starts out successful. A non-ECATTargetDevice sends nothing and returns
            // an empty list as success.
            bSucceed = true;
            List<IVariable> variables = new List<IVariable>();

            ECATTargetDevice ecatDevice = device as ECATTargetDevice;
            if (ecatDevice == null)
            {
                return variables;
            }
            // Same layout as the backup command, but with "1" in the third slot instead of "0".
            string pConnect = string.Format(SET_BACKUP_RESTORE_CMD, accessCode, ecatDevice.Address, "1", (int)_sourceType, ecatDevice.VendorId, ecatDevice.ProductCode);
            string sResult;
            string retError = sCmdExecutor.Execute(pConnect, out sResult);
            // A non-empty error string marks failure and is added as an Error message. Otherwise
            // the list stays empty.
            if (!string.IsNullOrEmpty(retError))
            {
                bSucceed = false;
                AppendMessage(retError, Severity.Error, ref variables);
            }
            return variables;
        }
        #endregion
    }
}
