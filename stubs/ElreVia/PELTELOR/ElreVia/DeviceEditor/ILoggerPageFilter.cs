// Stand-in of the host (IDE core), type ILoggerPageFilter: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceEditor
{
    /// <summary>Decides which entries of a device log the logger page of a device shows.</summary>
    public interface ILoggerPageFilter
    {
        bool ShowLoggerEntry(ILoggerEntries loggerEntry);
    }
}
