// Written for this build: part of 101's own code that was not shipped.
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>An alarm storage in a database file on the controller.</summary>
    public interface IDatabaseFileAlarmStorageObject : IAlarmStorageObject
    {
        string SubDirectory { get; set; }

        IFileLimit FileLimit { get; set; }
    }
}
