// Stand-in of the host (IDE core) type DeviceRepositoryEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Names the device description that was installed, updated or uninstalled.</summary>
    public class DeviceRepositoryEventArgs : EventArgs
    {
        public DeviceRepositoryEventArgs(IRepositorySource source, IDeviceIdentification deviceIdentification)
        {
            Source = source;
            DeviceIdentification = deviceIdentification;
        }

        public IRepositorySource Source { get; }

        public IDeviceIdentification DeviceIdentification { get; }
    }
}
