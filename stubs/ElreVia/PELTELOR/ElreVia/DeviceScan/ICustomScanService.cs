// Stand-in of the host (IDE core) type ICustomScanService: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceScan
{
    /// <summary>The scan service of a controller for a fieldbus master of its own (the reply lists the devices found as connectors).</summary>
    public interface ICustomScanService : IDisposable
    {
        bool Connect(IDeviceObject device);

        IServiceReader OpenScanService(ushort usModuleType);

        List<IScanConnector> ParseScanResult(IServiceReader reader);

        void Disconnect();
    }
}
