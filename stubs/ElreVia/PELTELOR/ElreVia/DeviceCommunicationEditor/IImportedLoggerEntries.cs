// Stand-in of the host (IDE core) type IImportedLoggerEntries: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>A device log entry read from a file (e.g. a core dump), shown in the log page.</summary>
    public interface IImportedLoggerEntries
    {
        string TimeStamp { get; }

        uint EntryHandle { get; }

        uint CmpID { get; }

        uint ErrorID { get; }

        uint InfoID { get; }

        string Info { get; }

        string Component { get; }

        LogSeverity Severity { get; }
    }
}
