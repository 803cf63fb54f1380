// Written for this build: the AS-Interface plug-in's own reader of IEC number literals (not shipped).
using System;
using System.Globalization;

namespace PELTELOR.ElreVia.DeviceEditorASInterface.Util
{
    internal static class ConvertIEC
    {
        /// <summary>Reads "12", "16#0C", "2#1100", "8#14", with "_" separators and an optional type prefix ("BYTE#16#0C").</summary>
        static bool TryParse(string stValue, out ulong ulValue)
        {
            ulValue = 0;
            if (string.IsNullOrEmpty(stValue))
                return false;
            string st = stValue.Trim().Replace("_", "");
            int nBase = 10;
            string[] parts = st.Split('#');
            if (parts.Length == 3)
                parts = new[] { parts[1], parts[2] };
            if (parts.Length == 2)
            {
                if (!int.TryParse(parts[0], NumberStyles.None, CultureInfo.InvariantCulture, out nBase))
                {
                    st = parts[1];
                    nBase = 10;
                }
                else
                    st = parts[1];
            }
            if (nBase != 2 && nBase != 8 && nBase != 10 && nBase != 16)
                return false;
            try
            {
                ulValue = nBase == 10 ? ulong.Parse(st, NumberStyles.None, CultureInfo.InvariantCulture) : Convert.ToUInt64(st, nBase);
                return true;
            }
            catch (FormatException) { return false; }
            catch (OverflowException) { return false; }
            catch (ArgumentException) { return false; }
        }

        internal static bool TryParseNumeric(string stValue, out byte byValue)
        {
            ulong ul;
            bool bOk = TryParse(stValue, out ul) && ul <= byte.MaxValue;
            byValue = bOk ? (byte)ul : (byte)0;
            return bOk;
        }

        internal static bool TryParseNumeric(string stValue, out ushort usValue)
        {
            ulong ul;
            bool bOk = TryParse(stValue, out ul) && ul <= ushort.MaxValue;
            usValue = bOk ? (ushort)ul : (ushort)0;
            return bOk;
        }
    }
}
