/*
 * Backs up the parameters of several devices in parallel, running one task per effective device in
 * a pool sized by the device's reported maximum instance count. Each task starts an asynchronous
 * backup on its instance slot and polls its status. When the source is a file, the task copies the
 * produced file out of the shell folder. It then deletes the runtime file left on the device and
 * records a success message. Tasks share an isError flag, so after one fails the rest skip their
 * work, and a shared counter drives progress reporting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.OnlineExtension;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.CommonUtilities.StateMachine;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    internal class StartBackupAsyncStep : StartBackupRestoreStep
    {
        private const string STEP_NAME = "Backup";
        /// <summary>
        /// Starts at 1 and is post-incremented once per finished task, so the first completion
        /// reports one device done.
        /// </summary>
        private int _doneDeviceCount = 1;

        public StartBackupAsyncStep(IOnlineDevice22 onlineDevice,
            IPlcShellCmdExecutor sCmdExecutor,
            IList<ITargetDevice> targetDevices,
            IProgressCallback2 progressCallback,
            State toState,
            State finalState,
            SourceType sourceType)
            : base(onlineDevice, sCmdExecutor, targetDevices, progressCallback, toState, finalState, sourceType)
        {
        }

        protected override void Initialize()
        {
            DisplayName = STEP_NAME;
            // Check comes from the base step; the entry activity is set before base initialization
            // runs.
            Entry = new BRStepEntryActivity(this, _onlineDevice, _sCmdExecutor, _targetDevices, _progressCallback) { Action = Check };
            base.Initialize();
        }

        protected override List<IVariable> Execute(IOnlineDevice22 onlineDevice,
            IPlcShellCmdExecutor sCmdExecutor,
            IList<ITargetDevice> effectiveDevices,
            IProgressCallback2 progressCallback,
            string accessCode,
            string filePath)
        {
            int maxInstanceNum;
            List<IVariable> variables = GetMaxInstanceNum(sCmdExecutor, accessCode, out maxInstanceNum);
            // An error from the instance query ends the step before any task starts.
            if (variables.Any(variable => (variable is IMessage) && ((IMessage)variable).Severity <= Severity.Warning))
            {
                return variables;
            }

            // The pool size bounds how many backups run at the same time.
            TaskPool taskPool = new TaskPool((uint)maxInstanceNum);
            bool isError = false;
            int devicesCount = effectiveDevices.Count;

            if (progressCallback != null)
            {
                progressCallback.TaskProgress(string.Format(Resources.PROCESSING_PROGRESS_DETAILS, Resources.PROCESSING_MULTIPLE_DEVICES_BACKUP));
            }
            Application.DoEvents();

            // The delegate runs once per device index; its parameter carries the device index and
            // the instance index, and the pool collects the returned lists.
            variables = taskPool.Start(parameter =>
            {
                List<IVariable> localVariables = new List<IVariable>();
                if ((progressCallback != null) && progressCallback.Abortable && progressCallback.Aborting)
                {
                    return localVariables;
                }

                try
                {
                    TaskParameter taskParameter = parameter as TaskParameter;
                    int deviceIndex = taskParameter.DeviceIndex;
                    ITargetDevice device = effectiveDevices[deviceIndex];
                    string deviceName = Utility.GetDeviceName(device);

                    // After another task has raised isError, this device is skipped without adding
                    // a message.
                    if (isError)
                    {
                        return localVariables;
                    }

                    bool hasError;
                    localVariables.AddRange(SetBackupRestoreAsync(device, sCmdExecutor, "0", accessCode, taskParameter.InstanceIndex, out hasError));
                    // When the returned flag is false, the shared isError flag is raised so that
                    // later tasks stop early.
                    if (!hasError)
                    {
                        isError = true;
                        return localVariables;
                    }

                    bool isTimeout = false;
                    localVariables.AddRange(GetBackupRestoreStatusAsync(device, sCmdExecutor, accessCode, progressCallback,
                        taskParameter.InstanceIndex, out hasError, out isTimeout));

                    if ((progressCallback != null) && progressCallback.Abortable && progressCallback.Aborting)
                    {
                        return localVariables;
                    }

                    if (!hasError)
                    {
                        isError = true;
                        return localVariables;
                    }

                    // A timeout keeps the status messages but skips the copy, the deletion and the
                    // success message.
                    if (isTimeout)
                    {
                        return localVariables;
                    }

                    if (_sourceType.Equals(SourceType.File))
                    {
                        localVariables.AddRange(CopyFileFromShellFolder(onlineDevice, device, sCmdExecutor, accessCode, filePath, progressCallback, false, out hasError));
                        if (!hasError)
                        {
                            isError = true;
                            return localVariables;
                        }
                    }

                    // The runtime file is deleted only if it exists, and the deletion's flag is
                    // not checked.
                    if (FileHelper.IsRuntimeDirOrFileExists(onlineDevice, filePath + Utility.GetRuntimeFileName(device), progressCallback, false, false))
                    {
                        DeleteRuntimeFile(device, sCmdExecutor, accessCode, false, out hasError);
                    }

                    if (!localVariables.Any(var => (var is IMessage) && ((IMessage)var).Severity <= Severity.Warning))
                    {
                        AppendMessage(device.InstanceId, string.Format(Resources.INFO_SUCCESS_BACKUP, deviceName),
                            Severity.Information, deviceName, ref localVariables);
                    }
                }
                catch (Exception ex)
                {
                    // The generic communication error is added only when no specific error has
                    // been recorded already.
                    if (!localVariables.Any(variable => (variable is IMessage) && ((IMessage)variable).Severity <= Severity.Warning))
                    {
                        AppendMessage(Resources.ERROR_CODE_COMMERROR, Severity.Error, ref localVariables);
                    }
                    LogWrapper.Error(this.ToTypeFullName(), ex.Message);
                }
                finally
                {
                    if (progressCallback != null)
                    {
                        // Uses integer division. For example, with ProgressTotalItems 100 and 4
                        // devices, the completions report 25, 50, 75 and 100.
                        progressCallback.TaskProgressAbsolute(string.Format(Resources.PROCESSING_PROGRESS_DETAILS, Resources.PROCESSING_MULTIPLE_DEVICES_BACKUP),
                            ProgressTotalItems * _doneDeviceCount++ / devicesCount);
                    }
                }

                return localVariables;
            },
            devicesCount, progressCallback);

            // The cancel message is added once to the combined results after all tasks finish.
            if ((progressCallback != null) && progressCallback.Abortable && progressCallback.Aborting)
            {
                AppendMessage(Resources.USER_CANCEL_BACKUP_MESSAGE, Severity.Error, ref variables);
            }

            return variables;
        }

        protected override string GetProcessErrorMsg(string enumDescription)
        {
            // Fills the description's placeholder with the parameter-backup label.
            return string.Format(enumDescription, Resources.PARAMETER_BACKUP);
        }
    }
}
