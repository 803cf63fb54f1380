/*
 * Identifies controls of the database file storage editor. Values run from Undefined at 0 to
 * CountRecords at 5, then jump to CountRecordsValue at 192, and each later member counts up from
 * there, so BufferedWriting is 198.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage
{
    public enum EditorPosition
    {
        Undefined,

        StorageFormatTextual,
        StorageFormatBinary,
        SubDirectory,
        NoLimit,
        CountRecords,
        CountRecordsValue = 192,
        MaximumStorageValue,
        MaximumStorage,
        MaximumStorageUnit,
        CircularBuffer,
        CreateBackupFile,
        BufferedWriting
    }
}
