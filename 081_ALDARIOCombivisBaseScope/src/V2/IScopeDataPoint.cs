namespace ALDARIO.Combivis.Base.Scope.V2
{
    /// <summary>
    /// One raw sample with its time relative to the trigger.
    /// </summary>
    public interface IScopeDataPoint
    {
        // Time (nanoseconds) elapsed since trigger. Can be negative, when it is before trigger.
        long TimeOffset { get; }

        // The raw value
        int Value { get; }
    }
}
