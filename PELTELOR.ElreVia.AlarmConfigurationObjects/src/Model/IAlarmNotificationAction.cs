// Written for this build: part of 101's own code that was not shipped.
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>What an alarm class does on some transitions of its alarms' states (unless the deactivation is true).</summary>
    public interface IAlarmNotificationAction
    {
        IAlarmNotifiable Executable { get; set; }

        IAlarmStateGraph StateGraph { get; }

        string Deactivation { get; set; }

        bool IsRelevantTransition(AlarmStateTransition transition);

        void AddRelevantTransition(AlarmStateTransition transition);

        void RemoveRelevantTransition(AlarmStateTransition transition);
    }
}
