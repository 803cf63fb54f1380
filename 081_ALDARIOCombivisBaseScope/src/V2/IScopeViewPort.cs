namespace ALDARIO.Combivis.Base.Scope.V2
{
    /// <summary>
    /// Visible window, in time and as a percentage of the value range.
    /// </summary>
    public interface IScopeViewPort
    {
        int MinimumTime { get; }  // Time of the first value to show
        int MaximumTime { get; }  // Time of the last value to show

        /// <summary>
        /// Percent of the channel value range shown at the bottom; for example, 0 shows from
        /// ValueAt0Percent.
        /// </summary>
        double MinimumValuePercentage { get; }
        double MaximumValuePercentage { get; }
    }
}
