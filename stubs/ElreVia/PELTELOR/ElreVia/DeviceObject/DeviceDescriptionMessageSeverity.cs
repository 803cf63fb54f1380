// Stand-in of the host (IDE core) type DeviceDescriptionMessageSeverity: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>How a message of a device description import is to be shown.</summary>
    public enum DeviceDescriptionMessageSeverity
    {
        None,
        Information,
        Warning,
        Error,
        Succeeded,
        Failed
    }
}
