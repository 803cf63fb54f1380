// Written for this build: part of 101's own code that was not shipped (an alarm of an alarm group).
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>An alarm of an alarm group: its id (also the id of its message in the group's text list), what it observes and its class.</summary>
    public interface IAlarm
    {
        string ID { get; set; }

        IObservationType ObservationType { get; set; }

        string Deactivation { get; set; }

        string MinPendingTime { get; set; }

        string LatchVariable1 { get; set; }

        string LatchVariable2 { get; set; }

        /// <summary>The id of the alarm (of the same group) this alarm gives way to; null or empty when none.</summary>
        string HigherPrioAlarm { get; set; }

        /// <summary>The alarm's class; null when none is set; <see cref="AlarmClassNotFoundException"/> when it is not in the project.</summary>
        IAlarmClassObject GetAlarmClass(int nProjectHandle);

        void SetAlarmClass(IAlarmClassObject alarmClass);
    }
}
