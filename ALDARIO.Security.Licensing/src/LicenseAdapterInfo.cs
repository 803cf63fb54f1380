// Missing vendor code (ALDARIO.Security.Licensing), written for part 107: the network adapters a licence can be bound to.
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace ALDARIO.Security.Licensing
{
    /// <summary>A network adapter of this computer that a licence can be bound to (by its MAC address).</summary>
    public class LicenseAdapterInfo
    {
        public LicenseAdapterInfo(string name, string macAddress)
        {
            Name = name;
            MacAddress = macAddress;
        }

        public string Name { get; private set; }

        /// <summary>The MAC address as six hex bytes joined with '-', e.g. "00-1A-2B-3C-4D-5E".</summary>
        public string MacAddress { get; private set; }

        /// <summary>
        /// The adapters with a physical address of six bytes (Ethernet, Wi-Fi), except loopback and
        /// tunnel adapters.
        /// </summary>
        public static IEnumerable<LicenseAdapterInfo> GetLicenseBindableAdapters()
        {
            List<LicenseAdapterInfo> adapters = new List<LicenseAdapterInfo>();
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (adapter.NetworkInterfaceType == NetworkInterfaceType.Loopback || adapter.NetworkInterfaceType == NetworkInterfaceType.Tunnel)
                    continue;
                byte[] address = adapter.GetPhysicalAddress().GetAddressBytes();
                if (address.Length != 6)
                    continue;
                adapters.Add(new LicenseAdapterInfo(adapter.Name, string.Join("-", address.Select(b => b.ToString("X2")))));
            }
            return adapters;
        }

        /// <summary>"MAC address (adapter name)", as the licence request shows it.</summary>
        public override string ToString()
        {
            return string.Format("{0} ({1})", MacAddress, Name);
        }
    }
}
