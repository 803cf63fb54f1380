// Stand-in of the host (IDE core) type DeviceRepositoryImport: a plain replacement so the parts compile and run; not the real host.
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia
{
    /// <summary>
    /// ImportDevice as parts (161) call it on the device repository (an extension member, since IDeviceRepository has
    /// test doubles in the repository without it; in the root namespace, so that every caller below it sees it): the
    /// repository's own import (IDeviceRepository4).
    /// </summary>
    public static class DeviceRepositoryImport
    {
        extension(IDeviceRepository repository)
        {
            public IDeviceIdentification ImportDevice(Stream stream, IRepositorySource src, string stSourcePath)
            {
                IDeviceRepository4 importing = repository as IDeviceRepository4;
                if (importing == null)
                    throw new NotSupportedException("The device repository does not install descriptions.");
                return importing.ImportDevice(stream, src, stSourcePath);
            }
        }
    }
}
