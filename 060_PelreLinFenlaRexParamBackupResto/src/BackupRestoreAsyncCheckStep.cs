/*
 * Asks the controller whether asynchronous backup and restore is available, records the answer on
 * the shared StepVariable, and lets the step's transitions pick the next state from it. The entry
 * action Check fetches the access code, sends the shell query and appends a cancel message if the
 * user cancelled. After that, an abort, error, fatal error or warning leads to the final state.
 * Otherwise the StepVariable flag selects the async state when true or the sync state when false.
 */
#region Using

using PelreLin.FenlaRex.CommonUtilities.StateMachine;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

#endregion

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    internal class BackupRestoreAsyncCheckStep : Step
    {
        #region Fields

        /// <summary>
        /// State entered when the controller reports async support; the sync state goes to the base
        /// class and is reached through _toState.
        /// </summary>
        protected readonly State _asyncState;

        /// <summary>
        /// Takes the access code first and then the name of the shell command whose availability is
        /// queried.
        /// </summary>
        private const string CHECK_BACKUP_RESTORE_ASYNC_AVAILABLE = "CheckShellcmdAvailable {0} {1}";
        private const string GetBackupRestoreMaxInstanceNumAsyncCmd = "GetBackupRestoreMaxInstanceNum_async";

        /// <summary>
        /// Only the start is anchored, so trailing text is ignored. A status code can be followed
        /// by repeated ":digits" segments, and isSupported keeps the last one, so "0:2:1" yields
        /// "1". In this verbatim string, \\r\\n matches the literal characters backslash, r,
        /// backslash, n rather than a line break.
        /// </summary>
        private const string CHECK_ASYNC_AVAILABLE_PATTERN = @"^(?<statusCode>\d+)((\\r\\n)|:(?<isSupported>\d{1,})(\\r\\n)*)*";
        private const string IS_SUPPORTED_GROUP = "isSupported";
        private const string SUPPORTED_CODE = "1";

        #endregion

        #region Constructor

        public BackupRestoreAsyncCheckStep(IPlcShellCmdExecutor sCmdExecutor,
                                           IOnlineDevice22 onlineDevice,
                                           IList<ITargetDevice> targetDevices,
                                           IProgressCallback2 progressCallback,
                                           State syncState,
                                           State asyncState,
                                           State finalState)
            : base(sCmdExecutor, targetDevices, progressCallback, syncState, finalState)
        {
            _asyncState = asyncState;

            // Runs only after _asyncState is assigned, because the transitions built here read its
            // DisplayName.
            Initialize();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Does not call base.Initialize; the entry action and all three transitions are defined
        /// here.
        /// </summary>
        protected override void Initialize()
        {
            DisplayName = "Check Backup Restore Async";
            Entry = new BRStepEntryActivity(this, null, _sCmdExecutor, _targetDevices, _progressCallback)
            {
                Action = new Func<IOnlineDevice22, IPlcShellCmdExecutor, IList<ITargetDevice>, IProgressCallback2, List<IVariable>>(Check)
            };

            Transitions = new List<Transition>
            {
                new Transition
                {
                    DisplayName = $"{DisplayName} to {_toState.DisplayName}",
                    Condition = new BRConditionActivity(this)
                    {
                        Action = owner =>
                        {
                            Step step = owner as Step;

                            // An abort in progress blocks this transition, leaving only the
                            // final-state transition able to fire.
                            if (step.ProgressCallback is { Abortable: true, Aborting: true })
                            {
                                return false;
                            }

                            // Any error, fatal error or warning also blocks it; otherwise it fires
                            // when some StepVariable holds false. A variable that is not a
                            // StepVariable yields null, which equals neither false nor true.
                            return owner.Variables.Any(variable => variable is IMessage { Severity: Severity.Error or Severity.FatalError or Severity.Warning })
                                ? false
                                : owner.Variables.Any(stepVar => (stepVar as StepVariable)?.IsSupportAsyncBackupRestore == false);
                        }
                    },
                    Action = new BRTransitionActivity(this, _toState),
                    Source = this,
                    To = _toState
                },
                new Transition
                {
                    DisplayName = $"{DisplayName} to {_asyncState.DisplayName}",
                    Condition = new BRConditionActivity(this)
                    {
                        Action = owner =>
                        {
                            Step step = owner as Step;

                            if (step.ProgressCallback is { Abortable: true, Aborting: true })
                            {
                                return false;
                            }

                            return owner.Variables.Any(variable => variable is IMessage { Severity: Severity.Error or Severity.FatalError or Severity.Warning })
                                ? false
                                : owner.Variables.Any(stepVar => (stepVar as StepVariable)?.IsSupportAsyncBackupRestore == true);
                        }
                    },
                    Action = new BRTransitionActivity(this, _asyncState),
                    Source = this,
                    To = _asyncState
                },
                new Transition
                {
                    DisplayName = $"{DisplayName} to {_finalState.DisplayName}",
                    Condition = new BRConditionActivity(this)
                    {
                        Action = owner =>
                        {
                            Step step = owner as Step;

                            // Fires in exactly the cases that block the other two transitions: an
                            // abort, or any error, fatal error or warning among the variables.
                            return step.ProgressCallback is { Abortable: true, Aborting: true } || 
                                owner.Variables.Any(variable => variable is IMessage { Severity: Severity.Error or Severity.FatalError or Severity.Warning });
                        }
                    },
                    Action = new BRTransitionActivity(this, _finalState),
                    Source = this,
                    To = _finalState
                }
            };
        }

        /// <summary>
        /// If the query produced any error, fatal error or warning, that list is returned as it is
        /// and the cancel check is skipped. Otherwise the list, usually empty, gets a cancel
        /// message when the user cancelled. The query goes through the _sCmdExecutor field, not the
        /// parameter.
        /// </summary>
        protected virtual List<IVariable> Check(IOnlineDevice22 onlineDevice,
                                                IPlcShellCmdExecutor sCmdExecutor,
                                                IList<ITargetDevice> targetDevices,
                                                IProgressCallback2 progressCallback)
        {
            string accessCode = GetAccessCode();

            List<IVariable> variables = CheckBackupRestoreAsyncAvailable(_sCmdExecutor, accessCode);

            if (variables.Any(variable => variable is IMessage { Severity: Severity.Error or Severity.FatalError or Severity.Warning }))
            {
                return variables;
            }

            if (CheckUserCancel(progressCallback))
            {
                StepVariable stepVariable = GetStepVariable();
                // Falls back to BACKUP_TO_FILE for the cancel message when no StepVariable exists.
                ActionType actionType = ActionType.BACKUP_TO_FILE;

                if (stepVariable != null)
                    actionType = stepVariable.ActionType;

                AppendUserCancelMessage(actionType, ref variables);
            }

            return variables;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Only an executor error adds a message. Every parse or status mismatch returns an empty
        /// list and leaves IsSupportAsyncBackupRestore as it was.
        /// </summary>
        protected List<IVariable> CheckBackupRestoreAsyncAvailable(IPlcShellCmdExecutor sCmdExecutor, string accessCode)
        {
            List<IVariable> variables = new List<IVariable>();

            string cmdRes;
            string checkCodeCmd = string.Format(CHECK_BACKUP_RESTORE_ASYNC_AVAILABLE, accessCode, GetBackupRestoreMaxInstanceNumAsyncCmd);
            string errDescription = sCmdExecutor.Execute(checkCodeCmd, out cmdRes);
            if (!string.IsNullOrEmpty(errDescription))
            {
                AppendMessage(errDescription, Severity.Error, ref variables);
                return variables;
            }

            // EX: 0:1:\r\n or 0\r\n or 0
            Regex regex = new Regex(CHECK_ASYNC_AVAILABLE_PATTERN);
            Match match = regex.Match(cmdRes);
            if (!match.Success || match.Groups.Count < 1)
            {
                return variables;
            }

            // The group is looked up by the executor's StatusCodeGroup name, so that name has to
            // equal the pattern's statusCode group for this check to pass.
            if (!match.Groups[sCmdExecutor.StatusCodeGroup].Success)
            {
                return variables;
            }

            if (!match.Groups[sCmdExecutor.StatusCodeGroup].Value.Equals(sCmdExecutor.SucceedCode, System.StringComparison.InvariantCultureIgnoreCase))
            {
                return variables;
            }

            // A bare status such as "0" has no isSupported capture, so the flag keeps its earlier
            // value.
            if (!match.Groups[IS_SUPPORTED_GROUP].Success)
            {
                return variables;
            }

            StepVariable stepVariable = GetStepVariable();
            if (stepVariable != null)
            {
                // The flag is reset to false first, so any isSupported value other than "1", such
                // as "2", leaves async unsupported.
                stepVariable.IsSupportAsyncBackupRestore = false;
                if (match.Groups[IS_SUPPORTED_GROUP].Value.Equals(SUPPORTED_CODE, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    stepVariable.IsSupportAsyncBackupRestore = true;
                    return variables;
                }
            }

            return variables;
        }

        #endregion
    }
}
