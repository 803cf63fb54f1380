// Stand-in of the host (IDE core) type DeviceCollectionVendors: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia
{
    /// <summary>
    /// GetDevicesOfVendor as parts (161) call it on a device collection (an extension member, since IDeviceCollection has
    /// implementers in the repository without it; in the root namespace, so that every caller below it sees it): the
    /// descriptions whose vendor is the one named.
    /// </summary>
    public static class DeviceCollectionVendors
    {
        extension(IDeviceCollection devices)
        {
            public IDeviceDescription[] GetDevicesOfVendor(string stVendor)
            {
                List<IDeviceDescription> found = new List<IDeviceDescription>();
                foreach (IDeviceDescription description in devices)
                {
                    if (description.DeviceInfo != null && description.DeviceInfo.Vendor == stVendor)
                        found.Add(description);
                }
                return found.ToArray();
            }
        }
    }
}
