// Stand-in of the host (IDE core) type IFdtServiceFactory: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    /// <summary>Makes the communication services of one bus category (a plug-in found by the component model).</summary>
    public interface IFdtServiceFactory
    {
        bool GetMatch(IDeviceObject device);

        Guid GetBusCategory { get; }

        void GetSupportedProtocol(out Guid busCategory, out string busCategoryName, out string communicationType);

        IFdtComService CreateFdtService(IDeviceObject device);
    }
}
