/*
 * Validates a backup-to-file run before it starts and returns the findings as a list of variables.
 * It runs the shared EtherCAT checks from the base class first, then checks each checked device's
 * target path in turn. For each path it warns if the file already exists, validates the file name
 * and folder, and flags any other checked device that uses the same path. If a file would be
 * overwritten and no earlier finding is below Warning, it asks the user, and a refusal adds an
 * error. The progress bar advances per device, and a user cancel ends the loop early with a cancel
 * message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.CommonUtilities.StateMachine;
using ParamBackupRestore.Properties;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    /// <summary>
    /// 备份到文件的离线校验
    /// </summary>
    internal class BackupToFileOfflineCheckStep : OfflineCheckStepBase
    {
        #region 成员变量

        /// <summary>
        /// Both validators return messages for one device; Check casts each message to IVariable
        /// and adds it to the shared result list.
        /// </summary>
        private readonly IFileNameValidator _fileNameValidator = new FileNameValidator();
        private readonly IDirectoryValidator _directoryValidator = new DirectoryValidator();

        #endregion 成员变量

        #region 构造方法

        /// <summary>
        /// 备份到文件的离线校验
        /// </summary>
        /// <param name="targetDevices">当前选中的EtherCAT可备份设备列表</param>
        /// <param name="progressCallback">显示进度的ProgressWindow</param>
        /// <param name="toState">上一个步骤</param>
        /// <param name="finalState">最后一个步骤</param>
        public BackupToFileOfflineCheckStep(IList<ITargetDevice> targetDevices,
                                            IProgressCallback2 progressCallback,
                                            State toState, State finalState)
            : base(targetDevices, progressCallback, toState, finalState)
        {
        }

        #endregion 构造方法

        #region 保护方法

        protected override List<IVariable> Check(IOnlineDevice22 onlineDevice,
                                                 IPlcShellCmdExecutor sCmdExecutor,
                                                 IList<ITargetDevice> targetDevices,
                                                 IProgressCallback2 progressCallback)
        {
            // The StepVariable goes first and records that this run is a backup to file; the base
            // class's EtherCAT findings follow it.
            List<IVariable> variables = new List<IVariable>();
            variables.Add(new StepVariable { ActionType = ActionType.BACKUP_TO_FILE });
            variables.AddRange(base.Check(onlineDevice, sCmdExecutor, targetDevices, progressCallback));

            bool overwriteFlag = false;
            // totalCount includes unchecked devices, so the progress fraction below is based on
            // the whole list and not just the selected ones.
            int totalCount = targetDevices.Count();
            for (int i = 0; i < totalCount; i++)
            {
                // Cancellation is checked once per device before any work on it, so a cancel keeps
                // the findings gathered so far and adds a cancel message after them.
                if (CheckUserCancel(progressCallback))
                {
                    AppendUserCancelMessage(ActionType.BACKUP_TO_FILE, ref variables);
                    return variables;
                }
                // Unchecked devices are skipped entirely, including the progress update, so the
                // bar only moves on checked devices.
                if (targetDevices[i].IsChecked)
                {
                    //获得从站名
                    var deviceName = Utility.GetDeviceName(targetDevices[i]);
                    //检查是否重名
                    if (Exists(targetDevices[i].Path))
                    {
                        // Only one flag is kept for the whole run, so a single overwrite prompt
                        // covers every existing file, while each existing file still gets its own
                        // warning.
                        overwriteFlag = true;
                        string errorMessage = string.Format(Resources.BACKUP_EXIST_SAME_NAME_FILE_MESSAGE, targetDevices[i].Address, FileHelper.GetFileName(targetDevices[i].Path));
                        var message = new Message(targetDevices[i].InstanceId, Severity.Warning, errorMessage, deviceName);
                        variables.Add(message);
                    }
                    //校验备份文件名
                    variables.AddRange(_fileNameValidator.Validate(FileHelper.GetFileName(targetDevices[i].Path), targetDevices[i].InstanceId, deviceName).Select(message => message as IVariable));
                    //校验备份文件夹
                    variables.AddRange(
                        _directoryValidator.Validate(FileHelper.GetDirectoryName(targetDevices[i].Path), targetDevices[i].InstanceId, deviceName)
                            .Select(message => message as IVariable));
                    //校验不同节点的备份路径是否相同
                    for (int j = i + 1; j < targetDevices.Count(); j++)
                    {
                        // Only later devices are compared with device i, and the comparison
                        // ignores case, so each clashing pair is reported once, on the earlier
                        // device. For example, if A and B have paths "C:\b\x.bak" and
                        // "c:\B\X.BAK", only A gets an error; with three identical paths A gets
                        // two errors and B gets one.
                        if (targetDevices[j].IsChecked && targetDevices[i].Path.Equals(targetDevices[j].Path, StringComparison.OrdinalIgnoreCase))
                        {
                            string errorMessage = string.Format(Resources.BACKUP_SAME_PATH_MESSAGE, targetDevices[i].Address, targetDevices[j].Address);
                            var message = new Message(targetDevices[i].InstanceId, Severity.Error, errorMessage, deviceName);
                            variables.Add(message);
                        }
                    }
                    if (progressCallback != null)
                    {
                        // The progress value is ProgressTotalItems scaled by the index. For
                        // example, with ProgressTotalItems of 100 and four devices, i = 2 reports
                        // 50; the full value is only set after the loop.
                        progressCallback.TaskProgressAbsolute(Resources.PROCESSING_WINDOW_PROGRESS_VALIDATING, (ProgressTotalItems * i) / totalCount);
                        Application.DoEvents();
                    }
                }
            }
            if (overwriteFlag)
            {
                // Asks about overwriting only when no message in the list has Severity below
                // Warning. The overwrite warnings added above are not such messages.
                if (!variables.Any(variable => (variable as IMessage) != null && (variable as IMessage).Severity < Severity.Warning))
                {
                    // The prompt defaults to No, and any answer other than Yes adds an error.
                    var result = APEnvironment.Engine.MessageService.Prompt(Resources.BACKUP_EXIST_SAME_NAME_FILE_PROMPT, PromptChoice.YesNo, PromptResult.No);
                    if (!result.Equals(PromptResult.Yes))
                    {
                        // The refusal error uses Guid.Empty and an empty device name because it
                        // applies to the whole run rather than to one device.
                        Message message = new Message(Guid.Empty, Severity.Error, Resources.USER_CANCEL_BACKUP_MESSAGE, string.Empty);
                        variables.Add(message);
                    }
                }
            }
            // Sets the bar to full after all devices, because the per-device value never reaches
            // ProgressTotalItems inside the loop.
            if (progressCallback != null)
            {
                //设置当前进度条百分比
                progressCallback.TaskProgressAbsolute(Resources.PROCESSING_WINDOW_PROGRESS_VALIDATING, ProgressTotalItems);
                Application.DoEvents();
            }
            return variables;
        }

        #endregion 保护方法

        #region 私有方法

        /// <summary>
        /// 判断是否文件已存在
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private bool Exists(string path)
        {
            // Any exception from the existence check is logged at debug level and treated as "file
            // not present", so a bad path gives no overwrite warning here and is left to the name
            // and folder validators.
            try
            {
                return File.Exists(path);
            }
            //路径中有非法字符
            catch (Exception exception)
            {
                LogWrapper.Debug(this.ToTypeFullName(), exception.Message, exception);
                return false;
            }
        }

        #endregion 私有方法
    }
}
