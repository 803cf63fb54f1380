namespace ALDARIO.Combivis.Base.Scope.V2
{
    /// <summary>
    /// Trigger settings used only when the scope mode is Online.
    /// </summary>
    public interface IOnlineTriggerSettings
    {
        // False means that the trigger is set to 'Immediately'. All other settings are then ignored.
        bool Active { get; }

        // source channel index, out of bounds value is error
        int SourceChannelIndex { get; }

        /// <summary>
        /// Chooses how FlankLevel is matched, by edge direction or exact value.
        /// </summary>
        EdgeMode Mode { get; }

        // trigger level for edge mode
        int FlankLevel { get; }

        // lead time in μs
        int LeadTime { get; }

        // follow-up time in μs
        int FollowUpTime { get; }
    }
}
