/*
 * Creates one director per backup or restore action up front, all sharing the same online device,
 * target list and progress callback, and returns them by action type.
 */
using System.Collections.Generic;
using PelreLin.FenlaRex.CommonUtilities.StateMachine;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    internal class ParamBackupRestoreDirectorFactory : IParamBackupRestoreDirectorFactory
    {
        private readonly Dictionary<ActionType, IParameterBackupRestoreDirector> _directors = new Dictionary<ActionType, IParameterBackupRestoreDirector>();

        public ParamBackupRestoreDirectorFactory(IOnlineDevice22 onlineDevice, IList<ITargetDevice> targetDevices, IProgressCallback2 progressCallback)
        {
            // BackupToFileDirector builds its step chain in its constructor, so that chain exists
            // as soon as the factory does.
            _directors.Add(ActionType.BACKUP_TO_FILE, new BackupToFileDirector(onlineDevice, targetDevices, progressCallback));
            _directors.Add(ActionType.BACKUP_TO_SD_CARD, new BackupToSDCardDirector(onlineDevice, targetDevices, progressCallback));
            _directors.Add(ActionType.RESTORE_FROM_FILE, new RestoreFromFileDirector(onlineDevice, targetDevices, progressCallback));
            _directors.Add(ActionType.RESTORE_FROM_SD_CARD, new RestoreFromSDCardDirector(onlineDevice, targetDevices, progressCallback));
        }

        public IParameterBackupRestoreDirector GetDirector(ActionType actionType)
        {
            // The indexer throws KeyNotFoundException for any ActionType other than the four
            // registered in the constructor, and each call returns the same director instance.
            return _directors[actionType];
        }
    }
}
