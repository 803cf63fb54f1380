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

        /// <summary>The station name as the configuration holds it: its labels in ASCII (punycode for other characters); a name that cannot be converted stays as it is.</summary>
        internal static string EncodeStationname(string name)
        {
            if (string.IsNullOrEmpty(name))
                return string.Empty;
            try
            {
                return new System.Globalization.IdnMapping().GetAscii(name);
            }
            catch (ArgumentException)
            {
                return name;
            }
        }

        /// <summary>The station name as shown (punycode labels converted back); a name that cannot be converted stays as it is.</summary>
        internal static string DecodeStationname(string name)
        {
            if (string.IsNullOrEmpty(name))
                return string.Empty;
            try
            {
                return new System.Globalization.IdnMapping().GetUnicode(name);
            }
            catch (ArgumentException)
            {
                return name;
            }
        }

        internal static string CreateIP(byte[] ip)
        {
            return ip == null ? string.Empty : string.Join(".", ip.Select(b => b.ToString()));
        }
    }
}
