// Written for this build: part of 101's own code that was not shipped (the alarm state graph).
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// Without acknowledgement an alarm is not active or active (acknowledged); with it, an active alarm waits for the
    /// acknowledgement, and an alarm that went before it was acknowledged waits in NotPendingReturned.
    /// </summary>
    public class AlarmStateGraph : IAlarmStateGraph
    {
        public AlarmStateGraph(AcknowledgeMethod acknowledgeMethod)
        {
            AcknowledgeMethod = acknowledgeMethod;
            if (acknowledgeMethod == AcknowledgeMethod.None || acknowledgeMethod == AcknowledgeMethod.NoMultiple)
            {
                States = new[] { AlarmState.NotActive, AlarmState.ActiveAcknowledged };
                Transitions = new[] { AlarmStateTransition.Coming, AlarmStateTransition.Going };
            }
            else
            {
                States = new[] { AlarmState.NotActive, AlarmState.ActiveNotAcknowledged, AlarmState.ActiveAcknowledged, AlarmState.NotPendingReturned };
                Transitions = new[] { AlarmStateTransition.Coming, AlarmStateTransition.Acknowledge, AlarmStateTransition.Going, AlarmStateTransition.GoingUnacknowledged, AlarmStateTransition.AcknowledgeAfterGoing };
            }
        }

        public AcknowledgeMethod AcknowledgeMethod { get; }

        public AlarmState[] States { get; }

        public AlarmStateTransition[] Transitions { get; }
    }

    [TypeGuid("{0B7E5D34-91C2-4A6E-8F03-D2A6B19C4E70}")]
    public class AlarmStateGraphFactory : IAlarmStateGraphFactory
    {
        public IAlarmStateGraph CreateInstance(AcknowledgeMethod acknowledgeMethod)
        {
            return new AlarmStateGraph(acknowledgeMethod);
        }
    }
}
