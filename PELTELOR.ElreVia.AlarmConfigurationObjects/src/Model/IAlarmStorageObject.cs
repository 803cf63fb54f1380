// Written for this build: part of 101's own code that was not shipped.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>A storage of alarms (the history of an application's alarms).</summary>
    public interface IAlarmStorageObject : IObject
    {
    }
}
