// Written for this build: part of 101's own code that was not shipped (the states of an alarm).
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>The state of an alarm in its state graph.</summary>
    public enum AlarmState
    {
        NotActive,
        ActiveNotAcknowledged,
        ActiveAcknowledged,
        /// <summary>The alarm went while it was not acknowledged; it waits for the acknowledgement.</summary>
        NotPendingReturned
    }
}
