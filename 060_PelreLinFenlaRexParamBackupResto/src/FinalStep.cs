/*
 * Ends the step sequence. Its entry activity resets the controller's access code, if one is
 * available, and then always closes the shell command channel. It is marked final and contributes
 * no findings to the result.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.CommonUtilities.StateMachine;
using ParamBackupRestore.Properties;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    /// <summary>
    /// 最后一个备份步骤
    /// </summary>
    internal class FinalStep : Step
    {
        #region 构造方法

        /// <summary>
        /// 最后一个备份步骤
        /// </summary>
        /// <param name="sCmdExecutor">ShellCmd执行器</param>
        /// <param name="progressCallback">显示进度的ProgressWindow</param>
        public FinalStep(IPlcShellCmdExecutor sCmdExecutor,
                         IProgressCallback2 progressCallback)
            : base(sCmdExecutor, null, progressCallback, null, null)
        {
            // Initialize is called from the constructor, so Entry and IsFinal are set as soon as
            // the step exists. The base receives no target devices or following states because
            // this step is last.
            Initialize();
        }

        #endregion 构造方法

        #region 公共方法

        protected override void Initialize()
        {
            DisplayName = Resources.FINAL_STEP_NAME;
            IsFinal = true;
            // The entry activity gets only the command executor and progress callback. Its Action
            // is bound to Execute, which runs when the step is entered.
            Entry = new BRStepEntryActivity(this
                                            , null
                                            , _sCmdExecutor
                                            , null
                                            , _progressCallback)
            {
                Action = Execute
            };
        }

        #endregion 公共方法

        #region 保护方法

        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="onlineDevice"></param>
        /// <param name="sCmdExecutor"></param>
        /// <param name="targetDevices"></param>
        /// <param name="progressCallback"></param>
        /// <returns></returns>
        protected List<IVariable> Execute(IOnlineDevice22 onlineDevice,
                                          IPlcShellCmdExecutor sCmdExecutor,
                                          IList<ITargetDevice> targetDevices,
                                          IProgressCallback2 progressCallback)
        {
            // Always returns an empty list, so this step never reports errors or warnings;
            // failures from the reset propagate as exceptions.
            List<IVariable> variables = new List<IVariable>();
            try
            {
                var accessCode = GetAccessCode();
                // The reset is skipped when no access code is available, but the channel is still
                // closed.
                if (!string.IsNullOrEmpty(accessCode))
                {
                    // The finally block disconnects the executor even if the reset throws, so the
                    // shell channel is not left open after the last step.
                    new AccessCodeShellCmd().ResetAccessCode(sCmdExecutor, accessCode);
                }
            }
            finally
            {
                //关闭ShellCmd系统调试信道
                sCmdExecutor.Disconnect();
            }
            return variables;
        }

        #endregion 保护方法
    }
}
