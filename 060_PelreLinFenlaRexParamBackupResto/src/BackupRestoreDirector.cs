/*
 * Base for the backup and restore state machines. The constructor keeps the online device, target
 * devices and progress callback, creates its own shell command executor and makes progress
 * abortable. Subclasses override Initialize to build their steps, assign the first step to
 * _currentStep and fill _stepList. GetAllSteps reports the listed non-final steps by display name.
 * Execute runs the base state machine and returns the messages held by the current step.
 */
using PelreLin.FenlaRex.CommonUtilities.StateMachine;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    class BackupRestoreDirector : StateMachine, IParameterBackupRestoreDirector
    {
        protected readonly IPlcShellCmdExecutor _sCmdExecutor;
        protected readonly IList<ITargetDevice> _targetDevices;
        protected readonly IProgressCallback2 _progressCallback;
        protected readonly IOnlineDevice22 _onlineDevice;
        protected IList<Step> _stepList = new List<Step>();

        public BackupRestoreDirector(IOnlineDevice22 onlineDevice, IList<ITargetDevice> targetDevices, IProgressCallback2 progressCallback)
        {
            _onlineDevice = onlineDevice;
            _sCmdExecutor = new PlcShellCmdExecutor();
            _targetDevices = targetDevices;
            _progressCallback = progressCallback;
            if (_progressCallback != null)
            {
                _progressCallback.Abortable = true;
            }
        }

        public IEnumerable<StepInfo> GetAllSteps()
        {
            return _stepList.Where(step => !step.IsFinal).Select(step => new StepInfo(step.DisplayName));
        }

        public IEnumerable<IMessage> Execute()
        {
            // A director whose Initialize produced no first step returns an empty list without
            // running anything.
            if (_currentStep == null)
            {
                return new List<IMessage>();
            }
            base.Execute();

            // _currentStep is read after base.Execute returns, so the messages come from whichever
            // step is current then; variables that are not IMessage are dropped.
            return _currentStep.Variables.Select(varialbe => varialbe as IMessage).Where(varialbe => varialbe != null);
        }

        /// <summary>
        /// Returns null here, so a subclass that assigns its result without overriding would leave
        /// Execute doing nothing.
        /// </summary>
        virtual protected State Initialize()
        {
            return null;
        }
    }
}
