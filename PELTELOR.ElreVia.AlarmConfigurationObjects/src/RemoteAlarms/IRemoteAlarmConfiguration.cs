// Written for this build: part of 101's own code that was not shipped.
namespace PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms
{
    /// <summary>The alarm configuration of a remote device's application: its classes and groups.</summary>
    public interface IRemoteAlarmConfiguration
    {
        string Application { get; set; }

        string AlarmsTransCountVar { get; set; }

        string AlarmsStorageCountVar { get; set; }

        int CountLatchVariables { get; set; }

        int CountAlarmMessages { get; set; }

        IRemoteAlarmClass[] AlarmClasses { get; }

        IRemoteAlarmGroup[] AlarmGroups { get; }

        IRemoteAlarmClass AddAlarmClass(string stName, string stMappedLocalAlarmClass);

        IRemoteAlarmGroup AddAlarmGroup(string stName, int nCountAlarms);

        void RemoveAlarmClass(string stName);

        void RemoveAlarmGroup(string stName);
    }
}
