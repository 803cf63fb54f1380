// Stand-in of the host (IDE core) type IDeviceScannerFactory4: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.DeviceScan
{
    /// <summary>A scanner factory whose scanners also talk to the scan dialog.</summary>
    public interface IDeviceScannerFactory4 : IDeviceScannerFactory3
    {
        IDeviceScannerFactory GetInstance(int nProjectHandle, Guid rootGuid, IScanDialogService dialogService);
    }
}
