// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (names of the standard types of device descriptions).
using System.Globalization;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>Standard (IEC) types as a device description names them ("std:...").</summary>
    internal static class StdTypes
    {
        public const string PREFIX = "std:";

        /// <summary>An array of <paramref name="nLength"/> elements of the base type, from 0: std:ARRAY[0..n-1] OF BASE.</summary>
        public static string BuildArrayType(string stBaseType, int nLength)
        {
            return PREFIX + "ARRAY[0.." + (nLength - 1).ToString(CultureInfo.InvariantCulture) + "] OF " + stBaseType;
        }
    }
}
