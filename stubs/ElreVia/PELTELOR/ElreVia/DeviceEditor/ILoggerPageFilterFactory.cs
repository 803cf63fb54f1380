// Stand-in of the host (IDE core) type ILoggerPageFilterFactory: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor
{
    /// <summary>Gives the filter of the logger page of a connector's device (null: the page shows no filtered log).</summary>
    public interface ILoggerPageFilterFactory
    {
        ILoggerPageFilter CreateLoggerPageFilter(IConnector connector);
    }
}
