// Written for this build: part of the PROFINET IO plug-in's code that was not shipped with 026 (texts of scanned values).
using System;
using System.Linq;

namespace PELTELOR.ElreVia.ProfinetIO.Util
{
    internal static class FormatUtil
    {
        internal static string CreateIdentNr(uint identNr)
        {
            return "0x" + identNr.ToString("X8");
        }

        internal static string CreateMac(byte[] mac)
        {
            return mac == null ? string.Empty : string.Join(":", mac.Select(b => b.ToString("X2")));
        }

        internal static string CreateIP(byte[] ip)
        {
            return ip == null ? string.Empty : string.Join(".", ip.Select(b => b.ToString()));
        }
    }
}
