// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime.Callbacks
{
    /// <summary>Receives what the runtime and the DTMs log, and their audit trail.</summary>
    public interface ILogEventListener
    {
        void LogEvent(LogEventTypeEnum eventType, string eventSource, string message, string parameters);

        void LogEvent(LogEventTypeEnum eventType, string eventSource, string message);

        void LogEvent(LogEvent eventData);

        void NotifyAuditTrail(AuditTrailEvent eventData);
    }
}
