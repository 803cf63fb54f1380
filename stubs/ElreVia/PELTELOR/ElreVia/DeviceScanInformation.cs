// Stand-in of the host (IDE core) type DeviceScanInformation: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia
{
    /// <summary>
    /// UpdateScanInformation as 247 and 261 call it on a device (an extension member: IDeviceObject12 has implementers in
    /// the repository without it; in the root namespace, so that every caller below it sees it). The scan information
    /// belongs to the device's communication settings; the stand-in's devices have none, so it cannot be kept.
    /// </summary>
    public static class DeviceScanInformation
    {
        extension(IDeviceObject12 device)
        {
            public void UpdateScanInformation(IScanInformation scanInformation)
            {
                if (device.CommunicationSettings == null)
                    throw new InvalidOperationException("The device has no communication settings to keep the scan information in.");
            }
        }
    }
}
