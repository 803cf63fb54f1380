namespace ALDARIO.Combivis.Base.Scope.V2
{
    /// <summary>
    /// Recording settings used only when the scope mode is Offline.
    /// </summary>
    public interface IOfflineSettings
    {
        // The time interval for sending the data in ms.
        int TimeBase { get; }

        // The channel which provides the trigger signals.
        int TriggerSource { get; }

        // The time the data recording shall start before the trigger signal.
        int LeadTime { get; }
    }
}
