// Written for this build: part of 101's own code that was not shipped (the alarm configuration object).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>The alarm configuration of an application: below it its alarm classes, groups and storages.</summary>
    public interface IAlarmConfigurationObject : IObject
    {
    }
}
