// Stand-in half of the host's device object plug-in (type LogicalIOHelper): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Logical devices and their applications. The stand-in has no logical devices.</summary>
    internal static class LogicalIOHelper
    {
        /// <summary>The logical application of the device (Guid.Empty: none).</summary>
        public static Guid GetLogicalAppForDevice(int nProjectHandle, Guid deviceGuid, out string stLogicalAppName)
        {
            stLogicalAppName = null;
            return Guid.Empty;
        }

        /// <summary>The index in moduleList of the proxy module of the object: the stand-in keeps no proxies, so the device's own (0).</summary>
        public static int GetProxyModuleIndex(DeviceObject device, Guid objectGuid)
        {
            return 0;
        }
    }
}
