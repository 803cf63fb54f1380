// Written for this build: part of 101's own code that was not shipped (the acknowledge methods of an alarm class).
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>How an alarm of a class is acknowledged. None is an old stored value that editors show as NoMultiple.</summary>
    [Core.Components.TypeGuid("{E7573B51-A609-433F-93A6-401F99B63375}")]
    public enum AcknowledgeMethod
    {
        None,
        NoMultiple,
        ACK,
        REP,
        ACK_REP,
        REP_ACK,
        ACK_REP_ACK,
        // The methods under the names of the alarm generator (part 001): what the acknowledgement leads to.
        ToInactive,
        ToIdle,
        ToPending,
        ToIdleAndPending,
        ToIdleOrPending
    }
}
