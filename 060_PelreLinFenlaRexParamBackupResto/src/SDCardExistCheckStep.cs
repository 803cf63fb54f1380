/*
 * Asks the controller over the shell channel whether an external SD card is present. The command
 * carries the access code, and the reply is parsed with a regular expression into a status code
 * and a presence flag. Each failure stage adds one error and stops: executor error, unparsable
 * reply, failed status, missing flag, or a flag other than present. An empty list means the card
 * is present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.CommonUtilities.StateMachine;
using ParamBackupRestore.Properties;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    /// <summary>
    /// SDCard存在性检查
    /// </summary>
    internal class SDCardExistCheckStep : Step
    {
        #region 字段

        /// <summary>
        /// The {0} placeholder is filled with the access code from GetAccessCode.
        /// </summary>
        private const string GET_SDCARD_EXIST_STATUS = "GetExternalSDcardExist {0}";
        /// <summary>
        /// The reply must start with the digits of the status code. After that, any number of
        /// segments may follow: either literal backslash-r backslash-n text or a colon with digits,
        /// optionally followed by real CR/LF. For example, the reply "5:1\r\n" gives statusCode "5"
        /// and isExisted "1". When the flag segment repeats, the group value is its last capture.
        /// </summary>
        private const string GET_SDCARD_EXIST_PATTERN = "^(?<statusCode>\\d+)((\\\\r\\\\n)|:(?<isExisted>\\d{1,})(\\r\\n)*)*";
        private const string IS_EXISTED_GROUP = "isExisted";
        /// <summary>
        /// Only exactly "1" in the flag group counts as present; any other digits, such as "0", are
        /// treated as absent.
        /// </summary>
        private const string EXISTED_CODE = "1";

        #endregion 字段

        #region 构造方法

        /// <summary>
        /// SDCard存在性检查
        /// </summary>
        /// <param name="sCmdExecutor">shell命令执行器</param>
        /// <param name="targetDevices">目标设备集合</param>
        /// <param name="progressCallback">进度条回调</param>
        /// <param name="toState">之前的步骤</param>
        /// <param name="finalState">最后的步骤</param>
        public SDCardExistCheckStep(IPlcShellCmdExecutor sCmdExecutor,
                                    IList<ITargetDevice> targetDevices,
                                    IProgressCallback2 progressCallback,
                                    State toState, State finalState)
            : base(sCmdExecutor, targetDevices, progressCallback, toState, finalState)
        {
            // Initialize runs in the constructor, so Entry is ready as soon as the step exists.
            Initialize();
        }

        #endregion 构造方法

        #region 保护方法

        protected override void Initialize()
        {
            DisplayName = Resources.SDCARD_CHECK_STEP_NAME;
            Entry = new BRStepEntryActivity(this
                                            , null
                                            , _sCmdExecutor
                                            , _targetDevices
                                            , _progressCallback)
            {
                Action = Check
            };
            base.Initialize();
        }

        /// <summary>
        /// 执行在线校验
        /// </summary>
        /// <param name="onlineDevice"></param>
        /// <param name="sCmdExecutor"></param>
        /// <param name="targetDevices"></param>
        /// <param name="progressCallback"></param>
        /// <returns></returns>
        protected virtual List<IVariable> Check(IOnlineDevice22 onlineDevice,
                                                IPlcShellCmdExecutor sCmdExecutor,
                                                IList<ITargetDevice> targetDevices,
                                                IProgressCallback2 progressCallback)
        {
            if (progressCallback != null)
            {
                progressCallback.NextTask(DisplayName, ProgressTotalItems, string.Empty);
                progressCallback.TaskProgressAbsolute(Resources.PROCESSING_WINDOW_PROGRESS_VALIDATING, 0);
                Application.DoEvents();
            }
            try
            {
                var accessCode = GetAccessCode();
                // The shell command runs before cancellation is checked, so a cancel made during
                // the call is only seen afterwards and is added after the command's findings.
                var result = CheckSDCardExist(sCmdExecutor, accessCode);
                if (CheckUserCancel(progressCallback))
                {
                    StepVariable stepVariable = GetStepVariable();
                    // BACKUP_TO_FILE is used only when there is no step variable; the action type
                    // only selects the wording of the cancel message.
                    ActionType actionType = ActionType.BACKUP_TO_FILE;
                    if (stepVariable != null)
                    {
                        actionType = stepVariable.ActionType;
                    }
                    AppendUserCancelMessage(actionType, ref result);
                }
                return result;
            }
            finally
            {
                // The finally block sets the bar to full on every exit, including when the command
                // throws.
                if (progressCallback != null)
                {
                    //设置当前进度条百分比
                    progressCallback.TaskProgressAbsolute(Resources.PROCESSING_WINDOW_PROGRESS_VALIDATING, ProgressTotalItems);
                    Application.DoEvents();
                }
            }
        }

        /// <summary>
        /// 检查SDCard是否存在
        /// </summary>
        /// <param name="sCmdExecutor">shell命令执行器</param>
        /// <param name="accessCode">访问码</param>
        /// <returns></returns>
        protected List<IVariable> CheckSDCardExist(IPlcShellCmdExecutor sCmdExecutor, string accessCode)
        {
            List<IVariable> variables = new List<IVariable>();
            string result;
            string cmd = string.Format(GET_SDCARD_EXIST_STATUS, accessCode);
            // Execute returns an error text and delivers the reply through the out parameter. A
            // non-empty error is reported as it stands, and the reply is not parsed.
            string error = sCmdExecutor.Execute(cmd, out result);
            if (!string.IsNullOrEmpty(error))
            {
                AppendMessage(error, Severity.Error, ref variables);
                return variables;
            }
            Regex regex = new Regex(GET_SDCARD_EXIST_PATTERN);
            Match match = regex.Match(result);
            if (!match.Success || match.Groups.Count < 1)
            {
                HandleShellCmdResultMatchFailed(cmd, result, Resources.ERROR_SDCARD_NOT_EXIST, ref variables);
                return variables;
            }
            // The status group name and the success code come from the executor, so a pattern
            // group that does not match the executor's group name fails here as a match failure.
            if (!match.Groups[sCmdExecutor.StatusCodeGroup].Success)
            {
                HandleShellCmdResultMatchFailed(cmd, result, Resources.ERROR_SDCARD_NOT_EXIST, ref variables);
                return variables;
            }
            // The status code is compared as text, ignoring case, against the executor's success
            // code. Any other code reports a status failure with the command and the reply.
            if (!match.Groups[sCmdExecutor.StatusCodeGroup].Value.Equals(sCmdExecutor.SucceedCode, StringComparison.InvariantCultureIgnoreCase))
            {
                HandleShellCmdResultStatusFailed(cmd, result, Resources.ERROR_SDCARD_NOT_EXIST, ref variables);
                return variables;
            }
            // A reply with a valid status but no colon-and-digits segment has no presence flag and
            // is reported as a match failure rather than as an absent card.
            if (!match.Groups[IS_EXISTED_GROUP].Success)
            {
                HandleShellCmdResultMatchFailed(cmd, result, Resources.ERROR_SDCARD_NOT_EXIST, ref variables);
                return variables;
            }
            if (!match.Groups[IS_EXISTED_GROUP].Value.Equals(EXISTED_CODE, StringComparison.InvariantCultureIgnoreCase))
            {
                HandleShellCmdResultStatusFailed(cmd, result, Resources.ERROR_SDCARD_NOT_EXIST, ref variables);
                return variables;
            }
            // Reaching this point means the status succeeded and the flag was "1", so the returned
            // list is empty.
            return variables;
        }

        #endregion 保护方法
    }
}
