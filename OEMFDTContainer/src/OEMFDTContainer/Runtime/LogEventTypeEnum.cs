// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>The level of a logged event (several spellings of one level), from the most severe to debugging output.</summary>
    public enum LogEventTypeEnum
    {
        Fatal = 0,
        LOG_CRITICAL = Fatal,

        Error = 1,
        ERROR = Error,
        ErrorEvent = Error,
        ERROR_MESSAGE = Error,
        LOG_ERROR = Error,
        FDT_LOGGING_LEVEL_ERROR = Error,

        Warning = 2,
        WARNING_MESSAGE = Warning,
        LOG_WARNING = Warning,
        FDT_LOGGING_LEVEL_WARNING = Warning,

        Info = 3,
        Information = Info,
        Message = Info,

        Verbose = 4,

        Debug = 5
    }
}
