// Stand-in of the host (IDE core) type IInterfaceMonitoringHelper: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.WatchList
{
    /// <summary>Resolves which instance an interface variable refers to on the controller.</summary>
    public interface IInterfaceMonitoringHelper
    {
        /// <summary>Reads the addresses of the data areas of the application.</summary>
        void ReadAllDataAreaAddresses(Guid applicationGuid);
    }
}
