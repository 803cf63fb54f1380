/*
 * Runs the shell-command side of a parameter backup or restore for EtherCAT target devices. Check
 * reports progress, keeps only the checked devices, asks the runtime for its file folder with
 * GetFilePath and, if that yields no error-level message, hands the devices, access code and
 * folder to the virtual Execute. The helpers build shell commands from the access code, device
 * address, mode, source type, vendor id, product code and instance number, and match the text
 * responses with regular expressions. Status is polled every 500 ms until the device reports done
 * or a recognised error. Shell-command and file-transfer failures come back as messages in
 * IVariable lists, together with bSucceed and statusError out flags that the caller reads to
 * decide whether to go on.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.MessageService;
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.Core.Ecat;
using PelreLin.FenlaRex.Core.EngineeringData.DeltaAxis;
using PelreLin.FenlaRex.CommonUtilities.StateMachine;
using PelreLin.FenlaRex.CommonUtilities.StepMachine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using PelreLin.FenlaRex.ControlLib.Utility;
using PelreLin.FenlaRex.Core.DiaException;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    /// <summary>
    /// The virtual members Execute, SetBackupRestore and GetProcessErrorMsg do no work here and
    /// return empty or successful results. The protected helpers below hold the shared command,
    /// parsing and polling logic.
    /// </summary>
    internal class StartBackupRestoreStep : Step
    {
        #region Variables

        protected readonly IOnlineDevice22 _onlineDevice;
        /// <summary>
        /// Cast to int and sent as the fourth argument of the async set command.
        /// </summary>
        protected SourceType _sourceType;

        // indicate backup or restore
        protected const string BACKUP_MODE = "0";
        protected const string RESTORE_MODE = "1";

        protected const string SET_BACKUP_RESTORE_CMD = "SetBackupRestore {0} {1} {2} {3} 16#{4} 16#{5}";
        /// <summary>
        /// The arguments in order are access code, device address, mode, source type as an int,
        /// vendor id, product code and instance number. Vendor id and product code are written
        /// after a 16# prefix. For access code A, address 1001, backup mode, source type 1 and
        /// instance 2, the text is "SetBackupRestore_async A 1001 0 1 16#&lt;vendor&gt;
        /// 16#&lt;product&gt; 2".
        /// </summary>
        protected const string SET_BACKUP_RESTORE_ASYNC_CMD = "SetBackupRestore_async {0} {1} {2} {3} 16#{4} 16#{5} {6}";
        protected const string GET_BACKUP_RESTORE_STATUS = "GetBackupRestoreStatus {0}";
        protected const string GET_BACKUP_RESTORE_ASYNC_STATUS = "GetBackupRestoreStatus_async {0} {1}";
        protected const string GET_FILE_PATH = "GetFilePath {0}";
        protected const string DEL_FILE = "DeleteFile {0} {1}";

        /// <summary>
        /// A run of digits for the status, then either the literal backslash-r-backslash-n text or
        /// a colon and a path. The path group is one or more segments of optional slashes followed
        /// by non-slash characters. A non-slash run also takes backslashes and newlines, so any
        /// trailing text stays in the group.
        /// </summary>
        private const string FILE_PATH_PATTERN = @"^(?<statusCode>\d+)((\\r\\n)|:(?<filePath>((\/)*([^\/]+))+)(\\r\\n)*)*";
        private const string FILE_PATH_GROUP = "filePath";

        // after SetBackupRestore, use GetBackupRestoreStatus to get current process satus. 
        private const string STATUS_RESPONSE_PATTERN = @"^(?<statusCode>\d)((\\r\\n)|:(?<done>\d)((\\r\\n)|:(?<completionRate>\w+)((\\r\\n)|:(?<error>\d)((\\r\\n)|:(?<errorId>(\w+))((\\r\\n)|:(?<errorLogCount>(.+))*)*)*)*)*)";
        private const string DONE_GROUP = "done";
        private const string ERROR_GROUP = "error";
        private const string ERROR_ID_GROUP = "errorId";

        /// <summary>
        /// For "0:1" the delete status is 1, which counts as deleted. For "0:0" it is 0, which
        /// leads to a not-found warning.
        /// </summary>
        private const string DEL_FILE_PATTERN = @"^(?<statusCode>\d+)((\\r\\n)|:(?<deleteFileStatus>\d+)(\\r\\n)*)*";
        private const string DEL_FILE_STATUS_GROUP = "deleteFileStatus";

        // For get max instance async
        private const string GetBackupRestoreMaxInstanceNumAsyncCmd = "GetBackupRestoreMaxInstanceNum_async {0}";
        /// <summary>
        /// For "0:4" the status group is 0 and MaxInstanceNum is 4.
        /// </summary>
        private const string MAX_INSTANCE_NUM_ASYNC_PATTERN = @"^(?<statusCode>\d+)((\\r\\n)|:(?<MaxInstanceNum>\d{1,})(\\r\\n)*)*";
        private const string MAX_INSTANCE_NUM_GROUP = "MaxInstanceNum";

        // polling interval factor in milliseconds.
        private readonly int POLL_QUERY_INTERVAL = 500;

        #endregion

        #region Intialize Step

        public StartBackupRestoreStep(IOnlineDevice22 onlineDevice, IPlcShellCmdExecutor sCmdExecutor,
            IList<ITargetDevice> targetDevices, IProgressCallback2 progressCallback, PelreLin.FenlaRex.CommonUtilities.StateMachine.State toState,
            PelreLin.FenlaRex.CommonUtilities.StateMachine.State finalState, SourceType sourceType) :
            base(sCmdExecutor, targetDevices, progressCallback, toState, finalState)
        {
            _onlineDevice = onlineDevice;
            _sourceType = sourceType;
            Initialize();
        }

        #endregion

        #region Step Overrid Method

        /// <summary>
        /// Called by Check only when GetFilePath produced no error-level message. It receives the
        /// checked devices, not the full list.
        /// </summary>
        protected virtual List<IVariable> Execute(IOnlineDevice22 onlineDevice, IPlcShellCmdExecutor sCmdExecutor, IList<ITargetDevice> effectiveDevices,
            IProgressCallback2 progressCallback, string accessCode, string filePath)
        {
            return new List<IVariable>();
        }

        /// <summary>
        /// Runs on the UI thread, which is why it calls Application.DoEvents after each progress
        /// update so the window can repaint.
        /// </summary>
        protected virtual List<IVariable> Check(IOnlineDevice22 onlineDevice, IPlcShellCmdExecutor sCmdExecutor, IList<ITargetDevice> targetDevices,
            IProgressCallback2 progressCallback)
        {
            if (progressCallback != null)
            {
                progressCallback.NextTask(DisplayName, ProgressTotalItems, string.Empty);
                progressCallback.TaskProgressAbsolute(Resources.PROCESSING_WINDOW_PROGRESS, 0);
                Application.DoEvents();
            }

            var variables = new List<IVariable>();

            string accessCode = GetAccessCode();

            var checkedDevices = targetDevices.Where(delegate (ITargetDevice dev) { return dev.IsChecked; }).ToList();

            // With no checked devices, no shell command is sent. The return comes before the try
            // block, so the finally block does not run and the progress stays at 0.
            if (checkedDevices.Count == 0)
            {
                return variables;
            }

            try
            {
                string filePath;
                variables = GetFilePath(sCmdExecutor, accessCode, out filePath);
                // Only message variables take part in this test. Any message whose Severity
                // compares at or below Error stops the step before Execute.
                if (variables.Any(variable =>
                {
                    IMessage iMessage = variable as IMessage;
                    if (!(variable is IMessage))
                    {
                        return false;
                    }
                    return iMessage.Severity <= Severity.Error;
                }))
                {
                    return variables;
                }

                return Execute(onlineDevice, sCmdExecutor, checkedDevices, progressCallback, accessCode, filePath);
            }
            finally
            {
                // Runs whether Execute returns or throws, so the progress bar is moved to its full
                // value on both paths.
                if (progressCallback != null)
                {
                    progressCallback.TaskProgressAbsolute(Resources.PROCESSING_WINDOW_PROGRESS, ProgressTotalItems);
                    Application.DoEvents();
                }
            }
        }

        #endregion

        #region InBackground Methods

        /// <summary>
        /// Sends GetFilePath with the access code. An executor error string becomes one error
        /// message, and filePath stays empty. Only the presence of the path group is tested, not
        /// the value of the status code.
        /// </summary>
        protected List<IVariable> GetFilePath(IPlcShellCmdExecutor sCmdExecutor, string accessCode, out string filePath)
        {
            filePath = string.Empty;
            var variables = new List<IVariable>();

            var sCmd = string.Format(GET_FILE_PATH, accessCode);
            string result;
            var error = sCmdExecutor.Execute(sCmd, out result);
            if (!string.IsNullOrEmpty(error))
            {
                AppendMessage(error, Severity.Error, ref variables);
                return variables;
            }

            Regex regex = new Regex(FILE_PATH_PATTERN);
            Match match = regex.Match(result);
            // A reply such as "0\r\n" has no colon part, so the path group fails and the
            // invalid-runtime-directory message is added.
            if (!match.Groups[FILE_PATH_GROUP].Success)
            {
                HandleShellCmdResultMatchFailed(sCmd, result, Resources.ERROR_INVALID_RUNTIME_DIRECTORY, ref variables);
                return variables;
            }

            // The regex captures the response's literal backslash-r-backslash-n text inside the
            // path group, so this cuts at the first real newline character, else at the first
            // literal backslash-r-backslash-n text, else keeps the whole value. Leading slashes are
            // trimmed, so "/var/rt/" becomes "var/rt/".
            var pathValue = match.Groups[FILE_PATH_GROUP].Value;
            int pathEnd = pathValue.IndexOf("\n");
            if (pathEnd < 0)
            {
                pathEnd = pathValue.IndexOf("\\r\\n");
            }
            if (pathEnd < 0)
            {
                pathEnd = pathValue.Length;
            }
            filePath = pathValue.Substring(0, pathEnd).TrimStart("/".ToCharArray());
            return variables;
        }

        /// <summary>
        /// Sends nothing and reports success with an empty list.
        /// </summary>
        protected virtual List<IVariable> SetBackupRestore(ITargetDevice device, IPlcShellCmdExecutor sCmdExecutor,
            string accessCode, out bool bSucceed)
        {
            bSucceed = true;
            var variables = new List<IVariable>();

            return variables;
        }

        /// <summary>
        /// Devices that are not ECATTargetDevice are skipped with an empty list and bSucceed left
        /// true.
        /// </summary>
        protected virtual List<IVariable> SetBackupRestoreAsync(ITargetDevice device, IPlcShellCmdExecutor sCmdExecutor, string mode,
            string accessCode, int instanceNum, out bool bSucceed)
        {
            bSucceed = true;
            var variables = new List<IVariable>();
            ECATTargetDevice targetDevice = device as ECATTargetDevice;
            if (targetDevice == null)
            {
                return variables;
            }

            var sCmd = string.Format(SET_BACKUP_RESTORE_ASYNC_CMD, accessCode, targetDevice.Address, mode, (int)_sourceType, targetDevice.VendorId, targetDevice.ProductCode, instanceNum);

            string result;
            // Runs on the worker-thread path. Only the executor's error string is checked; the
            // text of the response is not parsed.
            var errors = sCmdExecutor.ExecutefromWorkerThread(sCmd, out result);
            if (!string.IsNullOrEmpty(errors))
            {
                bSucceed = false;
                AppendMessage(errors, Severity.Error, ref variables);
                return variables;
            }

            return variables;
        }

        /// <summary>
        /// Shared polling loop behind the sync and async status wrappers. An abort or an executor
        /// error sets bSucceed to false. A reply that does not match adds a message but leaves
        /// bSucceed true and statusError false, so callers have to look at the returned list as
        /// well.
        /// </summary>
        protected virtual List<IVariable> GetBackupRestoreStatus(ITargetDevice device, IPlcShellCmdExecutor sCmdExecutor, IProgressCallback2 progressCallback, string sCmd, bool fromUIThread,
            out bool bSucceed, out bool statusError)
        {
            bSucceed = true;
            statusError = false;
            var variables = new List<IVariable>();
            ECATTargetDevice targetDevice = device as ECATTargetDevice;
            if (targetDevice == null)
            {
                return variables;
            }

            var deviceName = Utility.GetDeviceName(device);
            var regex = new Regex(STATUS_RESPONSE_PATTERN);
            string result;
            string error;
            Match match;

            do
            {
                // The abort is checked before each sleep and query, so a cancel is seen within
                // about one poll interval.
                if (progressCallback != null && progressCallback.Abortable && progressCallback.Aborting)
                {
                    bSucceed = false;
                    return variables;
                }

                // On the UI thread, the pending window messages are pumped so the window stays
                // responsive while the loop sleeps.
                if (fromUIThread)
                {
                    Application.DoEvents();
                }

                Thread.Sleep(POLL_QUERY_INTERVAL);

                //query bakcup or restore process status
                if (fromUIThread)
                {
                    error = sCmdExecutor.Execute(sCmd, out result);
                }
                else
                {
                    error = sCmdExecutor.ExecutefromWorkerThread(sCmd, out result);
                }

                if (!string.IsNullOrEmpty(error))
                {
                    bSucceed = false;
                    AppendMessage(error, Severity.Error, ref variables);
                    return variables;
                }

                match = regex.Match(result);
                // Both the done and error groups must be present; a reply that stops after the
                // completion rate fails here.
                if (!match.Groups[DONE_GROUP].Success || !match.Groups[ERROR_GROUP].Success)
                {
                    HandleShellCmdResultMatchFailed(sCmd, result, Resources.ERROR_GET_BACKUP_RESTORE_STATUS, ref variables);
                    return variables;
                }

            } while (!Convert.ToBoolean(int.Parse(match.Groups[DONE_GROUP].Value)) && (!Convert.ToBoolean(int.Parse(match.Groups[ERROR_GROUP].Value))
            || !ErrorHandle(targetDevice, match, deviceName, ref statusError, ref error, ref variables)));

            return variables;
        }

        /// <summary>
        /// Blocking variant that builds GetBackupRestoreStatus from the access code and queries
        /// through the UI-thread execute path.
        /// </summary>
        protected virtual List<IVariable> GetBackupRestoreStatus(ITargetDevice device, IPlcShellCmdExecutor sCmdExecutor, string accessCode, IProgressCallback2 progressCallback,
            out bool bSucceed, out bool statusError)
        {
            var sCmd = string.Format(GET_BACKUP_RESTORE_STATUS, accessCode);

            return GetBackupRestoreStatus(device, sCmdExecutor, progressCallback, sCmd, true, out bSucceed, out statusError);
        }

        /// <summary>
        /// Variant for one async instance. It adds the instance index to the command and queries
        /// through the worker-thread path, with no DoEvents.
        /// </summary>
        protected virtual List<IVariable> GetBackupRestoreStatusAsync(ITargetDevice device, IPlcShellCmdExecutor sCmdExecutor, string accessCode, IProgressCallback2 progressCallback,
            int instanceIndex, out bool bSucceed, out bool statusError)
        {
            var sCmd = string.Format(GET_BACKUP_RESTORE_ASYNC_STATUS, accessCode, instanceIndex);

            return GetBackupRestoreStatus(device, sCmdExecutor, progressCallback, sCmd, false, out bSucceed, out statusError);
        }

        /// <summary>
        /// The error id is read as hexadecimal, turned into a decimal string and parsed into both
        /// enums. For "1A" the string is "26". Enum.TryParse accepts a numeric string even when no
        /// member has that value, so the IsDefined test decides between the specific texts and the
        /// NONE texts. It returns true, with statusError set and one message added, whenever both
        /// parses succeed.
        /// </summary>
        protected bool ErrorHandle(ECATTargetDevice ecatDevice, Match match, string deviceName, ref bool statusError, ref string errorMsg, ref List<IVariable> variables)
        {
            BackupRestoreErrorText errorText;
            if (Enum.TryParse(Convert.ToInt32(match.Groups[ERROR_ID_GROUP].Value, 16).ToString(), out errorText))
            {
                BackupRestoreErrorSolution solution;
                if (Enum.TryParse(Convert.ToInt32(match.Groups[ERROR_ID_GROUP].Value, 16).ToString(), out solution))
                {
                    statusError = true;
                    // Get ErrorText
                    string errorTextDesc;

                    // Get Solution
                    string solutionDesc;

                    if (Enum.IsDefined(errorText.GetType(), errorText) && Enum.IsDefined(solution.GetType(), solution))
                    {
                        errorTextDesc = EnumHelper.GetEnumDescription(errorText);

                        // Get device min support version
                        bool isProcessError = solution == BackupRestoreErrorSolution.FAIL_PROCESS_01 || solution == BackupRestoreErrorSolution.FAIL_PROCESS_02 ||
                            solution == BackupRestoreErrorSolution.FAIL_PROCESS_03 || solution == BackupRestoreErrorSolution.FAIL_PROCESS_04 ||
                            solution == BackupRestoreErrorSolution.FAIL_PROCESS_05;

                        if (solution == BackupRestoreErrorSolution.DEVICE_PARAMETER_NOT_MATCH ||
                            isProcessError)
                        {
                            solutionDesc = EnumHelper.GetEnumDescription(solution, ecatDevice.MinSupportVersion);
                        }
                        else
                        {
                            solutionDesc = EnumHelper.GetEnumDescription(solution);
                        }
                    }
                    else
                    {
                        errorTextDesc = EnumHelper.GetEnumDescription(BackupRestoreErrorText.NONE);
                        solutionDesc = EnumHelper.GetEnumDescription(BackupRestoreErrorSolution.NONE);
                    }

                    // With the default GetProcessErrorMsg returning empty, an error id of 1A gives
                    // the message "0x1A: ". errorMsg is passed by reference, so the caller's
                    // variable is overwritten.
                    errorMsg = string.Format("0x{0}: {1}", match.Groups[ERROR_ID_GROUP].Value, GetProcessErrorMsg(errorTextDesc));

                    AppendMessage(ecatDevice.InstanceId, errorMsg, Severity.Error, deviceName, solutionDesc, ref variables);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true, after appending the message, only when a callback exists, it is abortable
        /// and aborting, and index is at most deviceCount. A null callback always gives false.
        /// </summary>
        protected bool CheckAborting(string message, IProgressCallback2 progressCallback, int index, int deviceCount, List<IVariable> variables)
        {
            if (progressCallback == null)
            {
                return false;
            }

            if ((index <= deviceCount) && progressCallback.Abortable && progressCallback.Aborting)
            {
                AppendMessage(message, Severity.Error, ref variables);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns empty text here, which leaves only the hex id in the message built by
        /// ErrorHandle.
        /// </summary>
        protected virtual string GetProcessErrorMsg(string enumDescription)
        {
            return string.Empty;
        }

        /// <summary>
        /// If the runtime file already exists at filePath plus the device's runtime file name, it
        /// is first removed with DeleteFile through the UI-thread path, and then the download runs.
        /// bSucceed ends as the download result, so a failed delete shows only through its
        /// messages.
        /// </summary>
        protected virtual List<IVariable> CopyFileToShellFolder(IOnlineDevice22 onlineDevice, ITargetDevice device, IPlcShellCmdExecutor sCmdExecutor, string accessCode, string filePath, IProgressCallback2 progressCallback, out bool bSucceed)
        {
            var variables = new List<IVariable>();
            if (FileHelper.IsRuntimeDirOrFileExists(onlineDevice, filePath + Utility.GetRuntimeFileName(device), progressCallback, false, true))
            {
                variables.AddRange(DeleteRuntimeFile(device, sCmdExecutor, accessCode, true, out bSucceed));
            }
            variables.AddRange(DownloadFileToRT(onlineDevice, device, filePath, progressCallback, out bSucceed));
            return variables;
        }

        /// <summary>
        /// Copy file from shell folder to engineering
        /// </summary>
        protected virtual List<IVariable> CopyFileFromShellFolder(IOnlineDevice22 onlineDevice, ITargetDevice device, IPlcShellCmdExecutor sCmdExecutor, string accessCode, string filePath, IProgressCallback2 progressCallback,
            bool fromUIThread, out bool bSucceed)
        {
            var variables = new List<IVariable>();
            // Passes fromUIThread through so the transfer runs on the thread the caller names.
            variables.AddRange(UploadFileFromRT(onlineDevice, device, filePath, sCmdExecutor, accessCode, progressCallback, fromUIThread, out bSucceed));
            return variables;
        }

        /// <summary>
        /// Moves the device's file to filePath plus the device's runtime file name. A communication
        /// exception becomes an error message that carries its log text, and a user cancel becomes
        /// the restore-cancelled message; both set bSucceed to false. Any other exception
        /// propagates.
        /// </summary>
        protected List<IVariable> DownloadFileToRT(IOnlineDevice3 onlineDevice, ITargetDevice device, string filePath,
            IProgressCallback2 progressCallback, out bool bSucceed)
        {
            bSucceed = true;
            var deviceName = Utility.GetDeviceName(device);
            var variables = new List<IVariable>();
            try
            {
                FileHelper.DownloadFileToRT(onlineDevice, device.Path, filePath + Utility.GetRuntimeFileName(device),
                    progressCallback, false, true);
            }
            catch (SeltaNixException dpe)
            {
                bSucceed = false;

                AppendMessageWithLog(dpe.LogMessage, device.InstanceId,
                    Resources.ERROR_CODE_COMMERROR, Severity.Error, deviceName, string.Empty, ref variables);
            }
            catch (CancelledByUserException)
            {
                bSucceed = false;
                AppendMessage(device.InstanceId, Resources.USER_CANCEL_RESTORE_MESSAGE, Severity.Error, deviceName, ref variables);
            }
            return variables;
        }

        /// <summary>
        /// Upload file from target device.
        /// When fromUIThread is true, should ensure dispatcher invoke action, when fromUIThread is false, should excute action from worker thread
        /// </summary>
        protected IEnumerable<IVariable> UploadFileFromRT(IOnlineDevice22 onlineDevice, ITargetDevice device, string filePath,
            IPlcShellCmdExecutor sCmdExecutor, string accessCode, IProgressCallback2 progressCallback, bool fromUIThread, out bool bSucceed)
        {
            bSucceed = true;
            var variables = new List<IVariable>();
            var deviceName = Utility.GetDeviceName(device);
            try
            {
                FileHelper.UploadFileFromRT(onlineDevice, device.Path, filePath + Utility.GetRuntimeFileName(device),
                    progressCallback, true, fromUIThread);
            }
            catch (SeltaNixException dpe)
            {
                bSucceed = false;

                AppendMessageWithLog(dpe.LogMessage, device.InstanceId,
                    Resources.ERROR_CODE_COMMERROR, Severity.Error, deviceName, string.Empty, ref variables);

            }
            catch (CancelledByUserException)
            {
                bSucceed = false;
                AppendMessage(device.InstanceId, Resources.USER_CANCEL_BACKUP_MESSAGE, Severity.Error, deviceName, ref variables);
            }
            return variables;
        }

        /// <summary>
        /// The delete command carries only the runtime file name, not the folder. An executor error
        /// sets bSucceed to false. A reply that does not match adds the backup/restore status error
        /// message with bSucceed still true.
        /// </summary>
        protected List<IVariable> DeleteRuntimeFile(ITargetDevice device, IPlcShellCmdExecutor sCmdExecutor, string accessCode, bool fromUIThread, out bool bSucceed)
        {
            bSucceed = true;
            var variables = new List<IVariable>();

            var fileName = Utility.GetRuntimeFileName(device);
            var sCmd = string.Format(DEL_FILE, accessCode, fileName);
            string result;
            string error;
            if (fromUIThread)
            {
                error = sCmdExecutor.Execute(sCmd, out result);
            }
            else
            {
                error = sCmdExecutor.ExecutefromWorkerThread(sCmd, out result);
            }

            if (!string.IsNullOrEmpty(error))
            {
                bSucceed = false;
                AppendMessage(error, Severity.Error, ref variables);
                return variables;
            }

            Regex del = new Regex(DEL_FILE_PATTERN);
            Match delFile = del.Match(result);
            if (!delFile.Groups[DEL_FILE_STATUS_GROUP].Success)
            {
                HandleShellCmdResultMatchFailed(sCmd, result, Resources.ERROR_GET_BACKUP_RESTORE_STATUS, ref variables);
                return variables;
            }

            // A delete status of 0 means nothing was removed. It is reported as a warning with a
            // log line, with the file name in the device-name slot, and bSucceed stays true.
            if (!Convert.ToBoolean(int.Parse(delFile.Groups[DEL_FILE_STATUS_GROUP].Value)))
            {
                var sInformation = string.Format(Resources.WARNING_FAIL_TO_DEL_RUNTIME_FILE, fileName);
                var sLog = string.Format("Runtime file does not exist: {0}", fileName);
                AppendMessageWithLog(sLog, device.InstanceId, sInformation, Severity.Warning, fileName, string.Empty, ref variables);
            }
            return variables;
        }

        /// <summary>
        /// Checks in order: the executor error string, a regex match, presence of the status group,
        /// the status value against the executor's SucceedCode ignoring case, and finally presence
        /// and parse of the number. maxNum is 0 on every failure path. For "0:4" with a SucceedCode
        /// of "0", maxNum becomes 4.
        /// </summary>
        protected virtual List<IVariable> GetMaxInstanceNum(IPlcShellCmdExecutor sCmdExecutor, string accessCode, out int maxNum)
        {
            var variables = new List<IVariable>();
            maxNum = 0;

            string result;
            string sCmd = string.Format(GetBackupRestoreMaxInstanceNumAsyncCmd, accessCode);
            var error = sCmdExecutor.Execute(sCmd, out result);
            if (!string.IsNullOrEmpty(error))
            {
                AppendMessage(error, Severity.Error, ref variables);
                return variables;
            }

            Regex regex = new Regex(MAX_INSTANCE_NUM_ASYNC_PATTERN);
            Match match = regex.Match(result);
            if (!match.Success || match.Groups.Count < 1)
            {
                HandleShellCmdResultMatchFailed(sCmd, result, Resources.ERROR_GET_BR_MAX_INSTANCE_NUM_FAILED, ref variables);
                return variables;
            }

            // The group is looked up by the executor's StatusCodeGroup name, so the check depends
            // on that name matching a group in the pattern.
            if (!match.Groups[sCmdExecutor.StatusCodeGroup].Success)
            {
                HandleShellCmdResultMatchFailed(sCmd, result, Resources.ERROR_GET_BR_MAX_INSTANCE_NUM_FAILED, ref variables);
                return variables;
            }

            if (!match.Groups[sCmdExecutor.StatusCodeGroup].Value.Equals(sCmdExecutor.SucceedCode, StringComparison.InvariantCultureIgnoreCase))
            {
                // A reply that parses but has a different status code is reported through the
                // status-failed handler, not the match-failed one.
                HandleShellCmdResultStatusFailed(sCmd, result, Resources.ERROR_GET_BR_MAX_INSTANCE_NUM_FAILED, ref variables);
                return variables;
            }

            if (!match.Groups[MAX_INSTANCE_NUM_GROUP].Success)
            {
                HandleShellCmdResultMatchFailed(sCmd, result, Resources.ERROR_GET_BR_MAX_INSTANCE_NUM_FAILED, ref variables);
                return variables;
            }

            if (!int.TryParse(match.Groups[MAX_INSTANCE_NUM_GROUP].Value, out maxNum))
            {
                HandleShellCmdResultMatchFailed(sCmd, result, Resources.ERROR_GET_BR_MAX_INSTANCE_NUM_FAILED, ref variables);
                return variables;
            }

            return variables;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Read from the global engine environment on every access; no instance is kept in this
        /// step.
        /// </summary>
        protected IMessageService MessageService
        {
            get { return APEnvironment.Engine.MessageService; }
        }
        #endregion
    }
}
