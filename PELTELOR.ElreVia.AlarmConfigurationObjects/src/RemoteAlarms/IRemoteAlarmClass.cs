// Written for this build: part of 101's own code that was not shipped.
namespace PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms
{
    /// <summary>An alarm class of the remote application, shown as the local class of that name.</summary>
    public interface IRemoteAlarmClass
    {
        string Name { get; set; }

        string MappedLocalAlarmClass { get; set; }
    }
}
