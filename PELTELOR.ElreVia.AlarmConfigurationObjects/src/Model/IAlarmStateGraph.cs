// Written for this build: part of 101's own code that was not shipped.
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>The states of an alarm and the transitions between them, for one acknowledge method.</summary>
    public interface IAlarmStateGraph
    {
        AcknowledgeMethod AcknowledgeMethod { get; }

        AlarmState[] States { get; }

        AlarmStateTransition[] Transitions { get; }
    }
}
