/*
 * Holds an IP mode, address and subnet mask built from raw bytes and compares them with an online
 * device address. Equals against a device address reduces both sides to 32-bit numbers and checks
 * whether their host parts match, meaning the bits outside this instance's subnet mask. Any other
 * argument falls back to reference equality.
 */
using System;
using System.Linq;
using System.Net;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal class IpSettings
    {
        public IpMode Mode { get; private set; }
        public IPAddress IpAddress { get; private set; }
        public IPAddress SubnetMask { get; private set; }

        public IpSettings(IpMode mode, byte[] ipAddr, byte[] subnetMask)
        {
            Mode = mode;
            // IPAddress accepts 4 bytes for IPv4 or 16 for IPv6. Any other length makes the
            // constructor throw.
            IpAddress = new IPAddress(ipAddr);
            SubnetMask = new IPAddress(subnetMask);
        }

        public byte[] IpAddressBytes => IpAddress.GetAddressBytes();

        public byte[] SubnetMaskBytes => SubnetMask.GetAddressBytes();

        // remove address prefix [] and sperator .
        private static UInt32 Convert2Uint32(PELTELOR.ElreVia.Core.Online.IDeviceAddress deviceAddr)
        {
            // The address text is split at dots and reversed. After brackets are stripped, the
            // last two segments are joined with the final one on the right and read as
            // hexadecimal. For example, "[0A].[01]" becomes "0A01", which is 2561.
            var fullAddr = deviceAddr.ToString().Split('.');
            Array.Reverse(fullAddr);
            for (int i = 0; i < fullAddr.Length; i++)
                fullAddr[i] = fullAddr[i].TrimStart('[').TrimEnd(']');
            string strIP = fullAddr[0];
            if (fullAddr.Count() > 1) strIP = fullAddr[1] + strIP;
            return Convert2Uint32(strIP);
        }
        private static UInt32 Convert2Uint32(string addr)
        {
            return Convert.ToUInt32(addr,16);
        }
        static private uint Convert2Uint32(IPAddress ip)
        {
            byte[] bData = ip.GetAddressBytes();
            Array.Reverse(bData);
            return BitConverter.ToUInt32(bData, 0);
        }
        static private byte[] GetHostAddress(IPAddress ipAddr, IPAddress subnetMask)
        {
            uint mask = Convert2Uint32(subnetMask);
            return BitConverter.GetBytes(Convert2Uint32(ipAddr) & (~mask));
        }

        public override bool Equals(object obj)
        {
            if (obj is PELTELOR.ElreVia.Core.Online.IDeviceAddress address)
            {
                // Only a static setting with both addresses present can match a device address.
                if (this.Mode != IpMode.Static || IpAddress == null || SubnetMask == null) return false;
                var target = Convert2Uint32(address);
                var customHost = GetHostAddress(IpAddress, SubnetMask);
                Array.Reverse(customHost);
                var customHostAddr = Convert2Uint32(new IPAddress(customHost));
                var customTargetSubnetMask = Convert2Uint32(SubnetMask);
                bool isEqual = ((target & ~customTargetSubnetMask) == (customHostAddr & ~customTargetSubnetMask));
                return isEqual;
            }
            else
            {
                return base.Equals(obj);
            }
        }

        public override int GetHashCode()
        {
            // Combines the mask with the value of the host part of the address.
            return SubnetMask.GetHashCode() & BitConverter.ToInt32(GetHostAddress(IpAddress, SubnetMask), 0);
        }
    }
}
