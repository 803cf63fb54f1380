// Written for this build: the conversion helpers of PelreLin.FenlaRex.AXDeviceConfig.Implementation.Utility that 065's
// SetMultipleAxisSubIndexHandler calls (IEC integer literals to unsigned values), compiled into 065.
using System;
using System.Globalization;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PelreLin.FenlaRex.AXDeviceConfig.Implementation
{
    internal static class Utility
    {
        /// <summary>Parses an IEC integer literal; false with 0 on no converter, empty text, a parse error or a value out of range.</summary>
        public static bool TryConvertToUInt32(IConverterFromIEC conv, string stValue, out uint uiValue)
        {
            uiValue = 0;
            if (!TryGetInteger(conv, stValue, out object value))
                return false;
            try
            {
                uiValue = Convert.ToUInt32(value, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>As TryConvertToUInt32, for the unsigned 16-bit range.</summary>
        public static bool TryConvertToUInt16(IConverterFromIEC conv, string stValue, out ushort usValue)
        {
            usValue = 0;
            if (!TryGetInteger(conv, stValue, out object value))
                return false;
            try
            {
                usValue = Convert.ToUInt16(value, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static bool TryGetInteger(IConverterFromIEC conv, string stValue, out object value)
        {
            value = null;
            if (conv == null || string.IsNullOrEmpty(stValue))
                return false;
            try
            {
                conv.GetInteger(stValue, out value, out TypeClass _);
                return value != null;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
