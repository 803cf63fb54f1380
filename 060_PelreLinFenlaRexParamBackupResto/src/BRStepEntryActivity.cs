/*
 * Runs a step's work when its state is entered. The assignable Action receives the online device,
 * shell-command executor, target devices and progress callback captured at construction. The
 * variables it returns are added to the owning state's Variables, and Action must be set before
 * Execute is called.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.CommonUtilities.StateMachine;
using System;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    internal class BRStepEntryActivity : Activity
    {
        protected readonly IOnlineDevice22 _onlineDevice;
        protected readonly IPlcShellCmdExecutor _sCmdExecutor;
        protected readonly IList<ITargetDevice> _targetDevices;
        protected readonly IProgressCallback2 _progressCallback;

        public BRStepEntryActivity(State owner, IOnlineDevice22 onlineDevice,
           IPlcShellCmdExecutor sCmdExecutor, IList<ITargetDevice> targetDevices, IProgressCallback2 progressCallback) : base(owner)
        {
            _onlineDevice = onlineDevice;
            _sCmdExecutor = sCmdExecutor;
            _targetDevices = targetDevices;
            _progressCallback = progressCallback;
        }
        public override void Execute()
        {
            Owner.Variables.AddRange(Action(_onlineDevice, _sCmdExecutor, _targetDevices, _progressCallback));
        }

        public Func<IOnlineDevice22, IPlcShellCmdExecutor, IList<ITargetDevice>, IProgressCallback2,List<IVariable>> Action
        { get; set; }
    }
}
