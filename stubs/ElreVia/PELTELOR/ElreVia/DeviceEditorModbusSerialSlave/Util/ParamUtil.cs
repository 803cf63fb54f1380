// Stand-in of the host (IDE core) type ParamUtil: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Globalization;

namespace PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util
{
    /// <summary>Conversions of parameter values for the Modbus serial slave editor.</summary>
    public static class ParamUtil
    {
        /// <summary>
        /// The four bytes of an IP address from a BYTE array value such as "[192, 168, 0, 1]" (elements
        /// in decimal or as 2#, 8#, 16# literals); null when the value is no array of four bytes.
        /// </summary>
        public static byte[] CreateIPfromArrayString(string stValue)
        {
            if (stValue == null)
                return null;
            string stItems = stValue.Trim();
            if (stItems.StartsWith("[") && stItems.EndsWith("]"))
                stItems = stItems.Substring(1, stItems.Length - 2);
            string[] items = stItems.Split(',');
            if (items.Length != 4)
                return null;
            var bytes = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                if (!TryParseByte(items[i].Trim(), out bytes[i]))
                    return null;
            }
            return bytes;
        }

        static bool TryParseByte(string stLiteral, out byte value)
        {
            value = 0;
            int nBase = 10;
            int nHash = stLiteral.IndexOf('#');
            if (nHash > 0)
            {
                if (!int.TryParse(stLiteral.Substring(0, nHash), NumberStyles.None, CultureInfo.InvariantCulture, out nBase) || (nBase != 2 && nBase != 8 && nBase != 10 && nBase != 16))
                    return false;
                stLiteral = stLiteral.Substring(nHash + 1);
            }
            stLiteral = stLiteral.Replace("_", "");
            if (stLiteral.Length == 0)
                return false;
            try
            {
                value = Convert.ToByte(stLiteral, nBase);
                return true;
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is ArgumentException)
            {
                return false;
            }
        }
    }
}
