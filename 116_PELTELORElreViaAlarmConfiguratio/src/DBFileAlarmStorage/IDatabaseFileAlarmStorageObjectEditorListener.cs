/*
 * Callbacks from the database file storage editor model to its view, extending the shared listener
 * with focus and enabling by this namespace's EditorPosition. They also carry the subdirectory,
 * file limit, circular buffer, record count and storage size with its units. The second interface
 * adds reloading the editor from a given meta object's target settings.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage
{
    using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
    using PELTELOR.ElreVia.RuntimeStorage;

    internal interface IDatabaseFileAlarmStorageObjectEditorModelListener : IAlarmObjectEditorModelListener
    {
        void SetFocus(EditorPosition position);
        /// <summary>
        /// Overloads the shared SetEnabled so that a single position can be enabled or disabled.
        /// </summary>
        void SetEnabled(EditorPosition position, bool bEnable);

        void SubDirectoryChanged(string stSubDirectory);
        void LimitChanged(FileLimit limit);
        void CircularBufferChanged(bool bCircularBuffer);
                      
        void CountRecordsChanged(ulong ulCountRecords);
        void StorageSizeChanged(ulong ulSize);

        void SetStorageSizeUnits(StorageSizeUnit[] units);
        void StorageSizeUnitChanged(StorageSizeUnit unit);
    }

    internal interface IDatabaseFileAlarmStorageObjectEditorModelListener2 : IDatabaseFileAlarmStorageObjectEditorModelListener, IAlarmObjectEditorModelListener
    {
        void ReloadEditorWithTargetSettings(PELTELOR.ElreVia.Core.Objects.IMetaObject CurrentMetaObject);
    }

}
