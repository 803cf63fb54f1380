// Stand-in of the host (IDE core) type IScannedDevice2: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceScan
{
    /// <summary>A scanned device that lists the devices below it.</summary>
    public interface IScannedDevice2 : IScannedDevice
    {
        IList<IScannedDevice> SubDevices { get; }
    }
}
