// Written for this build: part of the CANopen device editor's object dictionary (family code not shipped with 113).
using System.Globalization;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    /// <summary>Writes values as an EDS (electronic data sheet) does.</summary>
    public static class EDSHelper
    {
        /// <summary>The value in hexadecimal with at least <paramref name="nDigits"/> digits, e.g. 0x03.</summary>
        public static string ConvertStringAsHex(uint uiValue, int nDigits)
        {
            return "0x" + uiValue.ToString("X" + nDigits, CultureInfo.InvariantCulture);
        }
    }
}
