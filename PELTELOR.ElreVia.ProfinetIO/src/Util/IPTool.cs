// Written for this build: part of the PROFINET IO plug-in's code that was not shipped with 026 (IPv4 addresses as numbers).
using System.Net;

namespace PELTELOR.ElreVia.ProfinetIO.Util
{
    internal static class IPTool
    {
        /// <summary>The address of four bytes (network order) as a number; 0 for no address.</summary>
        internal static uint ConvertIPBytes(byte[] ip)
        {
            if (ip == null || ip.Length != 4)
                return 0;
            return ((uint)ip[0] << 24) | ((uint)ip[1] << 16) | ((uint)ip[2] << 8) | ip[3];
        }

        /// <summary>The four bytes of a dotted address (null when it is none).</summary>
        internal static byte[] ParseIP(string text)
        {
            IPAddress ip;
            if (string.IsNullOrEmpty(text) || !IPAddress.TryParse(text.Trim('\''), out ip) || ip.GetAddressBytes().Length != 4)
                return null;
            return ip.GetAddressBytes();
        }
    }
}
