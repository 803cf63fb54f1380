// Stand-in of the host (IDE core) type ConverterMessage: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A message of a device description import.</summary>
    public class ConverterMessage
    {
        public ConverterMessage(DeviceDescriptionMessageSeverity severity, string stMessage, string stTooltip)
        {
            Severity = severity;
            Message = stMessage;
            Tooltip = stTooltip;
        }

        public DeviceDescriptionMessageSeverity Severity { get; }

        public string Message { get; }

        public string Tooltip { get; }
    }
}
