// Written for this build: part of 101's own code that was not shipped.
namespace PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms
{
    /// <summary>The application of a remote alarm configuration and the variables its counts are read from.</summary>
    public interface IRemoteAlarmConfigInfo
    {
        string Application { get; }

        string AlarmsTransCountVar { get; }

        string AlarmsStorageCountVar { get; }
    }
}
