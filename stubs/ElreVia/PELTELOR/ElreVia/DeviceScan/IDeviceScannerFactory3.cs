// Stand-in of the host (IDE core) type IDeviceScannerFactory3: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.DeviceScan
{
    /// <summary>A scanner factory that makes one scanner for each scan of a device (of the project, below the root object).</summary>
    public interface IDeviceScannerFactory3 : IDeviceScannerFactory
    {
        IDeviceScannerFactory GetInstance(int nProjectHandle, Guid rootGuid);
    }
}
