/*
 * Changes the database file storage editor view reports to its model: subdirectory, file limit,
 * record count, storage size and its unit.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage
{
    using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
    using PELTELOR.ElreVia.RuntimeStorage;

    internal interface IDatabaseFileAlarmStorageObjectEditorViewListener : IAlarmObjectEditorViewListener
    {
        void SubDirectoryChanged(string stSubDirectory);
        void LimitChanged(FileLimit limit);

        void CountRecordsChanged(ulong ulCountRecords);
        void StorageSizeChanged(ulong ulSize);
        void StorageSizeUnitChanged(StorageSizeUnit unit);
    }
}
