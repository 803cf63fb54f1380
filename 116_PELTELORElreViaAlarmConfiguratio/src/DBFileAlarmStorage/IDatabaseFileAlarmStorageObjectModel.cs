/*
 * Gives access to the database file alarm storage object the editor modifies.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage
{
    using PELTELOR.ElreVia.AlarmConfigurationObjects;

    internal interface IDatabaseFileAlarmStorageObjectModel
    {
        IDatabaseFileAlarmStorageObject DatabaseFileAlarmStorageObjectToModify { get; }
    }
}
