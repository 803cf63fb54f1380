// Written for this build: part of 101's own code that was not shipped.
namespace PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms
{
    public interface IRemoteAlarmGroup
    {
        string Name { get; set; }

        int CountAlarms { get; set; }
    }
}
