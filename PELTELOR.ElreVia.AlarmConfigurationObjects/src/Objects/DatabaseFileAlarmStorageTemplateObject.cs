// Written for this build: part of 101's own code that was not shipped (the template of alarm storages).
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>A template of alarm storages in a database file: its storages get its sub-directory and file limit.</summary>
    [TypeGuid("{5A0E8C37-D291-4B6F-9E44-71B3C2F8A6D0}")]
    public class DatabaseFileAlarmStorageTemplateObject : DatabaseFileAlarmStorageObject, IDatabaseFileAlarmStorageTemplateObject
    {
        public IAlarmStorageObject CreateAlarmStorage()
        {
            return new DatabaseFileAlarmStorageObject { SubDirectory = SubDirectory, FileLimit = FileLimit };
        }
    }
}
