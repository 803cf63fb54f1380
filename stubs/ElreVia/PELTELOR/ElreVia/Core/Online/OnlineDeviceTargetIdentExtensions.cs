// Stand-in of the host (IDE core) member IOnlineDevice22.GetTargetIdent, as an extension (so that the devices already written need no
// new member): a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Core.Online
{
    public static class OnlineDeviceTargetIdentExtensions
    {
        /// <summary>
        /// The identification the connected target reports; a device that reports none (the stand-in's devices, which never
        /// connect) throws.
        /// </summary>
        public static IDeviceIdentification GetTargetIdent(this IOnlineDevice22 device, out string stTargetName, out string stTargetVendor, out string stTargetVersion)
        {
            var reporting = device as IOnlineDeviceTargetIdent;
            if (reporting == null)
                throw new InvalidOperationException("The device reports no target identification.");
            return reporting.GetTargetIdent(out stTargetName, out stTargetVendor, out stTargetVersion);
        }
    }
}
