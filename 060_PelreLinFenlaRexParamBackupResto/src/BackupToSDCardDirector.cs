/*
 * Builds the state-machine chain for a backup to an SD card and returns its first step. Steps are
 * created from the end backwards, because each constructor takes the step that follows it plus
 * finalStep. The run goes offline check, firmware version, EtherCAT master version, SD card
 * presence, master condition, online topology, stop controller, I/O-in-stop check and slave servo
 * off. It ends at the async check, which holds both start-backup steps.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using System.Collections.Generic;
using PelreLin.FenlaRex.CommonUtilities.StateMachine;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    class BackupToSDCardDirector : BackupRestoreDirector
    {
        public BackupToSDCardDirector(IOnlineDevice22 onlineDevice, IList<ITargetDevice> targetDevices, IProgressCallback2 progressCallback) : base(onlineDevice, targetDevices, progressCallback)
        {
            // Runs after the base constructor, which has already stored the executor, devices and
            // callback that every step built here receives.
            _currentStep = Initialize();
        }

        protected override State Initialize()
        {
            // Made first because every later constructor takes it; both start steps are given it
            // for both of their targets.
            var finalStep = new FinalStep(_sCmdExecutor, _progressCallback);
            var startBackupAsyncStep = new StartBackupAsyncStep(_onlineDevice, _sCmdExecutor, _targetDevices, _progressCallback, finalStep, finalStep, SourceType.SDCard);
            var startBackupStep = new StartBackupStep(_onlineDevice, _sCmdExecutor, _targetDevices, _progressCallback, finalStep, finalStep, SourceType.SDCard);

            // Given the synchronous start step, the asynchronous start step and finalStep
            // together.
            var backupRestoreAsyncCheckStep = new BackupRestoreAsyncCheckStep(_sCmdExecutor, _onlineDevice, _targetDevices, _progressCallback, startBackupStep, startBackupAsyncStep, finalStep);
            var slaveDeviceServoOffStep = new SlaveDeviceServoOffStep(_sCmdExecutor, _targetDevices, _progressCallback, backupRestoreAsyncCheckStep, finalStep);
            var updateIOInStopCheckStep = new UpdateIOInStopCheckStep(_sCmdExecutor, _targetDevices, _progressCallback, slaveDeviceServoOffStep, finalStep);
            var stopControllerStep = new StopControllerStep(_sCmdExecutor, _targetDevices, _progressCallback, updateIOInStopCheckStep, finalStep);
            var onlineTopologyCheckStep = new OnlineTopologyCheckStep(_sCmdExecutor, _targetDevices, _progressCallback, stopControllerStep, finalStep);

            var etherCATMasterConditionCheckStep = new EtherCATMasterConditionCheckStep(_sCmdExecutor, _targetDevices, _progressCallback, onlineTopologyCheckStep, finalStep);
            var sDCardExistCheckStep = new SDCardExistCheckStep(_sCmdExecutor, _targetDevices, _progressCallback, etherCATMasterConditionCheckStep, finalStep);
            var etherCATMasterVersionCheckStep = new EtherCATMasterVersionCheckStep(_sCmdExecutor, _targetDevices, _progressCallback, sDCardExistCheckStep, finalStep);
            var firmwareVersionCheckStep = new FirmwareVersionCheckStep(_sCmdExecutor, _onlineDevice, _targetDevices, _progressCallback, etherCATMasterVersionCheckStep, finalStep);
            var backupToSDCardOfflineCheckStep = new BackupToSDCardOfflineCheckStep(_targetDevices, _progressCallback, firmwareVersionCheckStep, finalStep);

            // Only these ten steps are listed, in run order, so GetAllSteps never reports the
            // async check, the async start step or finalStep.
            _stepList.Add(backupToSDCardOfflineCheckStep);
            _stepList.Add(firmwareVersionCheckStep);
            _stepList.Add(etherCATMasterVersionCheckStep);
            _stepList.Add(sDCardExistCheckStep);
            _stepList.Add(etherCATMasterConditionCheckStep);
            _stepList.Add(onlineTopologyCheckStep);
            _stepList.Add(stopControllerStep);
            _stepList.Add(updateIOInStopCheckStep);
            _stepList.Add(slaveDeviceServoOffStep);
            _stepList.Add(startBackupStep);

            return backupToSDCardOfflineCheckStep;
        }
    }
}
