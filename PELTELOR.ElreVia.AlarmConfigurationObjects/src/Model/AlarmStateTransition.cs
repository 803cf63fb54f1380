// Written for this build: part of 101's own code that was not shipped (the transitions of the alarm state graph).
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>A transition of the alarm state graph, on which notification actions may run.</summary>
    public enum AlarmStateTransition
    {
        None,
        /// <summary>NotActive to active.</summary>
        Coming,
        /// <summary>ActiveNotAcknowledged to ActiveAcknowledged.</summary>
        Acknowledge,
        /// <summary>Active to NotActive.</summary>
        Going,
        /// <summary>ActiveNotAcknowledged to NotPendingReturned.</summary>
        GoingUnacknowledged,
        /// <summary>NotPendingReturned to NotActive.</summary>
        AcknowledgeAfterGoing,
        // The transitions under the names of the alarm generator (part 001).
        /// <summary>The same as <see cref="Coming"/>.</summary>
        ToActive = Coming,
        /// <summary>The same as <see cref="Going"/>.</summary>
        ToInactive = Going,
        /// <summary>The same as <see cref="AcknowledgeAfterGoing"/> (back to idle).</summary>
        ToIdle = AcknowledgeAfterGoing,
        /// <summary>The same as <see cref="GoingUnacknowledged"/> (pending its acknowledgement).</summary>
        ToPending = GoingUnacknowledged
    }
}
