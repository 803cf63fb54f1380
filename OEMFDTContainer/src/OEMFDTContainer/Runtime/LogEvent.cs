// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>An event the frame logs (level, source and text).</summary>
    public class LogEvent
    {
        public LogEvent(LogEventTypeEnum type, string source, string message)
        {
            Type = type;
            Source = source;
            Message = message;
        }

        public LogEventTypeEnum Type { get; private set; }

        public string Source { get; private set; }

        public string Message { get; private set; }
    }
}
