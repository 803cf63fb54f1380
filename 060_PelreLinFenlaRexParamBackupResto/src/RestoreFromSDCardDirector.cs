/*
 * Builds the state-machine chain for restoring parameters from an SD card and returns its first
 * step. Steps are built from the end backwards, because each constructor takes the following step
 * plus finalStep. The order matches the SD card backup chain: offline check, firmware version,
 * EtherCAT master version, SD card presence, master condition, online topology, stop controller,
 * I/O-in-stop check and slave servo off. It ends at the async check, which holds the synchronous
 * and asynchronous restore start steps.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using System.Collections.Generic;
using PelreLin.FenlaRex.CommonUtilities.StateMachine;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    class RestoreFromSDCardDirector : BackupRestoreDirector
    {
        public RestoreFromSDCardDirector(IOnlineDevice22 onlineDevice, IList<ITargetDevice> targetDevices, IProgressCallback2 progressCallback) : base(onlineDevice, targetDevices, progressCallback)
        {
            // Runs after the base constructor, whose stored executor, devices and callback are
            // passed to every step built here.
            _currentStep = Initialize();
        }

        protected override State Initialize()
        {
            var finalStep = new FinalStep(_sCmdExecutor, _progressCallback);
            // Both start steps take SourceType.SDCard and are given finalStep for both of their
            // targets.
            var startRestoreAsyncStep = new StartRestoreAsyncStep(_onlineDevice, _sCmdExecutor, _targetDevices, _progressCallback, finalStep, finalStep, SourceType.SDCard);
            var startRestoreStep = new StartRestoreStep(_onlineDevice, _sCmdExecutor, _targetDevices, _progressCallback, finalStep, finalStep, SourceType.SDCard);

            var backupRestoreAsyncCheckStep = new BackupRestoreAsyncCheckStep(_sCmdExecutor, _onlineDevice, _targetDevices, _progressCallback, startRestoreStep, startRestoreAsyncStep, finalStep);
            var slaveDeviceServoOffStep = new SlaveDeviceServoOffStep(_sCmdExecutor, _targetDevices, _progressCallback, backupRestoreAsyncCheckStep, finalStep);
            var updateIOInStopCheckStep = new UpdateIOInStopCheckStep(_sCmdExecutor, _targetDevices, _progressCallback, slaveDeviceServoOffStep, finalStep);
            var stopControllerStep = new StopControllerStep(_sCmdExecutor, _targetDevices, _progressCallback, updateIOInStopCheckStep, finalStep);
            var onlineTopologyCheckStep = new OnlineTopologyCheckStep(_sCmdExecutor, _targetDevices, _progressCallback, stopControllerStep, finalStep);

            var etherCATMasterConditionCheckStep = new EtherCATMasterConditionCheckStep(_sCmdExecutor, _targetDevices, _progressCallback, onlineTopologyCheckStep, finalStep);
            // Sits between the master version check and the master condition check, as in the SD
            // card backup chain.
            var sDCardExistCheckStep = new SDCardExistCheckStep(_sCmdExecutor, _targetDevices, _progressCallback, etherCATMasterConditionCheckStep, finalStep);
            var etherCATMasterVersionCheckStep = new EtherCATMasterVersionCheckStep(_sCmdExecutor, _targetDevices, _progressCallback, sDCardExistCheckStep, finalStep);
            var firmwareVersionCheckStep = new FirmwareVersionCheckStep(_sCmdExecutor, _onlineDevice, _targetDevices, _progressCallback, etherCATMasterVersionCheckStep, finalStep);
            var restoreFromSDCardOfflineCheckStep = new RestoreFromSDCardOfflineCheckStep(_targetDevices, _progressCallback, firmwareVersionCheckStep, finalStep);

            // Ten steps are listed in run order; GetAllSteps leaves out the async check, the async
            // start step and finalStep because they are never added.
            _stepList.Add(restoreFromSDCardOfflineCheckStep);
            _stepList.Add(firmwareVersionCheckStep);
            _stepList.Add(etherCATMasterVersionCheckStep);
            _stepList.Add(sDCardExistCheckStep);
            _stepList.Add(etherCATMasterConditionCheckStep);
            _stepList.Add(onlineTopologyCheckStep);
            _stepList.Add(stopControllerStep);
            _stepList.Add(updateIOInStopCheckStep);
            _stepList.Add(slaveDeviceServoOffStep);
            _stepList.Add(startRestoreStep);

            return restoreFromSDCardOfflineCheckStep;
        }
    }
}
