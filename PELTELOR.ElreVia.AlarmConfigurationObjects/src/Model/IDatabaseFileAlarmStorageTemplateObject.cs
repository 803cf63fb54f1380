// Written for this build: part of 101's own code that was not shipped (the template of alarm storages).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>A template of alarm storages in a database file (e.g. in a library): new storages are made from it.</summary>
    public interface IDatabaseFileAlarmStorageTemplateObject : IObject
    {
        /// <summary>A new storage with the template's settings.</summary>
        IAlarmStorageObject CreateAlarmStorage();
    }
}
