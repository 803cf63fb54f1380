// Stand-in of the host (IDE core) type CodeMeterSubSystem: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CodeMeter
{
    /// <summary>Access to the licence containers of the computer. The stand-in host has none.</summary>
    public class CodeMeterSubSystem : IDisposable
    {
        public CodeMeterSubSystem(bool bAllowNetwork)
        {
        }

        /// <summary>The subsystem of a licence server at the address.</summary>
        public CodeMeterSubSystem(System.Net.IPAddress address, bool bAllowNetwork)
        {
        }

        /// <summary>The licence servers known to the subsystem: none in the stand-in host.</summary>
        public static string[] GetIpAddressesOfRemoteServers()
        {
            return new string[0];
        }

        /// <summary>The licences of the subsystem (of the firm codes, all when null): none in the stand-in host.</summary>
        public CodeMeterLicenseInfo[] GetLicenses(uint[] firmCodes)
        {
            return new CodeMeterLicenseInfo[0];
        }

        /// <summary>The connected containers: none in the stand-in host.</summary>
        public IEnumerable<CodeMeterDongleInfo> GetConnectedDongles()
        {
            return new CodeMeterDongleInfo[0];
        }

        public void Dispose()
        {
        }
    }
}
