/*
 * Runs the parameter backup step of the state machine. It handles the effective target devices one
 * after another. For each device it sends the backup shell command and polls its status. When the
 * source is File it copies the result out of the shell folder, then it deletes the runtime file if
 * one exists and records a success message when that device produced no problem messages. All
 * messages go into one IVariable list, which Execute returns. A failed command or a user abort
 * ends the whole loop early, while the notUse flag or a failed copy only moves on to the next
 * device.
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
    ///  Class StartBackupStep
    /// </summary>
    class StartBackupStep : StartBackupRestoreStep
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

        #region Private Fields

        private const string STEP_NAME = "Backup";
        #endregion

        #region Public Methods

        /// <summary>
        /// Constructor of StartBackupStep class
        /// </summary>
        /// <param name="onlineDevice">A <see cref="IOnlineDevice22"/> instance</param>
        /// <param name="sCmdExecutor">A <see cref="IPlcShellCmdExecutor"/> instance</param>
        /// <param name="targetDevices">A collection of <see cref="ITargetDevice"/> instances</param>
        /// <param name="progressCallback">callback function</param>
        /// <param name="toState">State done</param>
        /// <param name="finalState">State error</param>
        /// <param name="sourceType">Backup source type</param>
        public StartBackupStep(IOnlineDevice22 onlineDevice, IPlcShellCmdExecutor sCmdExecutor, IList<ITargetDevice> targetDevices,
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
            // The entry activity receives the same device, executor, target list and callback that
            // were given to the constructor, and runs Check as its action, which is the Entry
            // (Check) stage in the diagram above.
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
        protected override List<IVariable> Execute(IOnlineDevice22 onlineDevice, IPlcShellCmdExecutor sCmdExecutor,
            IList<ITargetDevice> effectiveDevices, PELTELOR.ElreVia.Core.IProgressCallback2 progressCallback, string accessCode, string filePath)
        {
            // One list collects the messages of every device and is returned on each exit path, so
            // messages gathered before an early stop still reach the caller.
            List<IVariable> variables = new List<IVariable>();

            // doneDeviceCount is incremented at the top of each pass, so it already counts the
            // current device when progress is reported in the finally block. With 3 devices, the
            // second pass reports 2/3 of ProgressTotalItems.
            int totalDeviceCount = effectiveDevices.Count;
            int doneDeviceCount = 0;

            foreach (var device in effectiveDevices)
            {
                ++doneDeviceCount;
                var deviceName = Utility.GetDeviceName(device);
                // Marks where this device's messages begin. If the first device added 2 variables,
                // this is 2, and the later success check skips those 2, so an earlier device's
                // error does not suppress this device's success message.
                int deviceFirstVarIndex = variables.Count;
                if (progressCallback != null)
                {
                    progressCallback.TaskProgress(string.Format(Resources.PROCESSING_PROGRESS_DETAILS, deviceName));
                }

                try
                {
                    // 1. Call common shell command to backup parameters
                    variables.AddRange(SetBackupRestore(device, sCmdExecutor, accessCode, out bool bSetShellCmdSucceed));
                    // A failed backup command stops the whole step, and no later device is
                    // processed. This is stricter than a failed copy below, which only skips the
                    // current device.
                    if (!bSetShellCmdSucceed)
                    {
                        return variables;
                    }

                    // 2. Query status
                    bool notUse = false;
                    // The status query sets both flags. Its messages are added before the abort
                    // check, so they are kept even when the user cancelled.
                    variables.AddRange(GetBackupRestoreStatus(device, sCmdExecutor, accessCode, progressCallback, out bSetShellCmdSucceed, out notUse));
                    // CheckAborting receives the current and total device counts and the message
                    // list. When it returns true, the step returns immediately, and the finally
                    // block still updates progress.
                    if (CheckAborting(Resources.USER_CANCEL_BACKUP_MESSAGE, progressCallback, doneDeviceCount, totalDeviceCount, variables))
                    {
                        return variables;
                    }

                    if (!bSetShellCmdSucceed)
                    {
                        return variables;
                    }

                    // A device flagged notUse skips the copy, the runtime-file deletion and the
                    // success message. Its progress is still reported by the finally block.
                    if (notUse)
                    {
                        continue;
                    }

                    // 3. When the backup source is 'file', copy the file from the shell folder
                    if (_sourceType.Equals(SourceType.File))
                    {
                        // Only for a File source is the result copied from the shell folder. A
                        // failed copy keeps its messages and continues with the next device,
                        // skipping deletion and the success message.
                        variables.AddRange(CopyFileFromShellFolder(
                           onlineDevice, device, sCmdExecutor, accessCode, filePath, progressCallback, true, out bSetShellCmdSucceed));
                        if (!bSetShellCmdSucceed)
                        {
                            continue;
                        }
                    }

                    // 4. Check whether the runtime file exists
                    if (FileHelper.IsRuntimeDirOrFileExists(onlineDevice, filePath + Utility.GetRuntimeFileName(device), progressCallback, false, true))
                    {
                        // 5. Delete the runtime file by PLC shell command
                        DeleteRuntimeFile(device, sCmdExecutor, accessCode, true, out bSetShellCmdSucceed);
                    }

                    //write message backup succeeded, while there are no error message 
                    if (!variables.Skip(deviceFirstVarIndex).Any(var => var is IMessage && (var as IMessage).Severity <= Severity.Warning))
                    {
                        // The problem check covers only the messages from this device.
                        AppendMessage(device.InstanceId, string.Format(Resources.INFO_SUCCESS_BACKUP, deviceName), Severity.Information, deviceName, ref variables);
                    }

                    // A second abort check runs after the device is fully handled, so a cancel
                    // that arrives during the copy or the deletion stops the step before the next
                    // device starts.
                    if (CheckAborting(Resources.USER_CANCEL_BACKUP_MESSAGE, progressCallback, doneDeviceCount, totalDeviceCount, variables))
                    {
                        return variables;
                    }
                }
                finally
                {
                    // This runs on every exit from the try block, including continue and return,
                    // so progress advances even for devices that failed or were skipped.
                    if (progressCallback != null)
                    {
                        // Absolute progress uses integer division. If ProgressTotalItems were 100
                        // with 3 devices, the passes report 33, 66 and 100.
                        progressCallback.TaskProgressAbsolute(string.Format(Resources.PROCESSING_PROGRESS_DETAILS, deviceName),
                            (ProgressTotalItems * doneDeviceCount) / totalDeviceCount);
                        // DoEvents processes pending window messages, so the progress display can
                        // repaint and a cancel request can be noticed before the next device.
                        Application.DoEvents();
                    }
                }
            }
            // This point is reached only after every device was handled without an early return.
            return variables;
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
            // The method starts out successful. A device that is not an ECATTargetDevice gets no
            // command at all and is reported as a success with an empty list.
            bSucceed = true;
            List<IVariable> variables = new List<IVariable>();

            ECATTargetDevice ecatDevice = device as ECATTargetDevice;
            if (ecatDevice == null)
            {
                return variables;
            }
            // The command string is built from the access code, the EtherCAT address, "0" in the
            // third slot (the restore step passes "1"), the source type as an integer, the vendor
            // id and the product code.
            string pConnect = string.Format(SET_BACKUP_RESTORE_CMD, accessCode, ecatDevice.Address, "0", (int)_sourceType, ecatDevice.VendorId, ecatDevice.ProductCode);
            string sResult;
            string retError = sCmdExecutor.Execute(pConnect, out sResult);
            // Any non-empty error string from the executor counts as failure and is appended as an
            // Error message. An empty or null result means success.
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
