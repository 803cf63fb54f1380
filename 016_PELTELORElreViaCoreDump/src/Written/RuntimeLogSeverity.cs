// Written for this build: the part uses this type but does not hold it (the part is a fragment of the core dump plug-in).
namespace PELTELOR.ElreVia.CoreDump
{
    /// <summary>The severity of a device log entry as the controller's runtime stores it (lower 16 bits).</summary>
    internal enum RuntimeLogSeverity : uint
    {
        SEVERITY_INFO = 0x01,
        SEVERITY_WARNING = 0x02,
        SEVERITY_ERROR = 0x04,
        SEVERITY_EXCEPTION = 0x08,
        SEVERITY_DEBUG = 0x10,
        SEVERITY_LOGGING_ERROR = 0x20
    }
}
