/*
 * Assembles the step chain for backing up parameters to files and returns its first step to the
 * base director. Steps are built from last to first because each constructor takes the step to
 * move to on success and the step to move to otherwise, and nearly every step sends its other path
 * to the shared finalStep. The run goes from the offline file check through firmware, EtherCAT
 * master version and condition, online topology, stopping the controller, the I/O update check and
 * slave servo off. It then reaches the async check, which is given both the synchronous and the
 * asynchronous start steps.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.CommonUtilities.StateMachine;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    /// <summary>
    /// 参数备份到文件导向类
    /// </summary>
    internal class BackupToFileDirector : BackupRestoreDirector
    {
        public BackupToFileDirector(IOnlineDevice22 onlineDevice, IList<ITargetDevice> targetDevices, IProgressCallback2 progressCallback)
            : base(onlineDevice, targetDevices, progressCallback)
        {
            // Initialize reads the executor, device list and callback fields passed through
            // base(...), so it runs here after the base constructor has finished; the step it
            // returns becomes the starting state.
            _currentStep = Initialize();
        }

        protected override State Initialize()
        {
            FinalStep finalStep = new FinalStep(_sCmdExecutor, _progressCallback);
            // Both start steps send success and failure alike to finalStep, and SourceType.File
            // marks the backup target.
            StartBackupAsyncStep startBackupAsyncStep = new StartBackupAsyncStep(_onlineDevice, _sCmdExecutor, _targetDevices, _progressCallback, finalStep, finalStep, SourceType.File);
            StartBackupStep startBackupStep = new StartBackupStep(_onlineDevice, _sCmdExecutor, _targetDevices, _progressCallback, finalStep, finalStep, SourceType.File);
            BackupRestoreAsyncCheckStep backupRestoreAsyncCheckStep = new BackupRestoreAsyncCheckStep(_sCmdExecutor, _onlineDevice, _targetDevices, _progressCallback, startBackupStep, startBackupAsyncStep, finalStep);
            SlaveDeviceServoOffStep slaveDeviceServoOffStep = new SlaveDeviceServoOffStep(_sCmdExecutor, _targetDevices, _progressCallback, backupRestoreAsyncCheckStep, finalStep);
            UpdateIOInStopCheckStep updateIOInStopCheckStep = new UpdateIOInStopCheckStep(_sCmdExecutor, _targetDevices, _progressCallback, slaveDeviceServoOffStep, finalStep);
            StopControllerStep stopControllerStep = new StopControllerStep(_sCmdExecutor, _targetDevices, _progressCallback, updateIOInStopCheckStep, finalStep);
            OnlineTopologyCheckStep onlineTopologyCheckStep = new OnlineTopologyCheckStep(_sCmdExecutor, _targetDevices, _progressCallback, stopControllerStep, finalStep);
            EtherCATMasterConditionCheckStep eCATMasterConditionCheckStep = new EtherCATMasterConditionCheckStep(_sCmdExecutor, _targetDevices, _progressCallback, onlineTopologyCheckStep, finalStep);
            EtherCATMasterVersionCheckStep eCATMasterVersionCheckStep = new EtherCATMasterVersionCheckStep(_sCmdExecutor, _targetDevices, _progressCallback, eCATMasterConditionCheckStep, finalStep);
            FirmwareVersionCheckStep firmwareVersionCheckStep = new FirmwareVersionCheckStep(_sCmdExecutor, _onlineDevice, _targetDevices, _progressCallback, eCATMasterVersionCheckStep, finalStep);
            BackupToFileOfflineCheckStep backupToFileOfflineCheckStep = new BackupToFileOfflineCheckStep(_targetDevices, _progressCallback, firmwareVersionCheckStep, finalStep);

            // _stepList holds the steps in the order they run, ending with StartBackupStep.
            _stepList.Add(backupToFileOfflineCheckStep);
            _stepList.Add(firmwareVersionCheckStep);
            _stepList.Add(eCATMasterVersionCheckStep);
            _stepList.Add(eCATMasterConditionCheckStep);
            _stepList.Add(onlineTopologyCheckStep);
            _stepList.Add(stopControllerStep);
            _stepList.Add(updateIOInStopCheckStep);
            _stepList.Add(slaveDeviceServoOffStep);
            _stepList.Add(startBackupStep);

            return backupToFileOfflineCheckStep;
        }
    }
}
