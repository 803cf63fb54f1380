// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (the byte arrays of FDT communication frames).
using System;
using System.Globalization;
using System.Text;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>
    /// Byte arrays as the FDT frames write them (attribute byteArray, errorCode): two hex digits per byte, no separator
    /// (e.g. "0A00FF"); null gives an empty text.
    /// </summary>
    internal static class ConvertHelper
    {
        public static string ToBinHexString(byte[] data)
        {
            if (data == null)
                return string.Empty;
            StringBuilder sb = new StringBuilder(data.Length * 2);
            foreach (byte b in data)
                sb.Append(b.ToString("X2", CultureInfo.InvariantCulture));
            return sb.ToString();
        }

        /// <summary>The bytes of a text of hex digit pairs (white space between bytes is allowed); throws on anything else.</summary>
        public static byte[] FromBinHexString(string stText)
        {
            string stDigits = (stText ?? string.Empty).Replace(" ", string.Empty).Replace("\t", string.Empty);
            if (stDigits.Length % 2 != 0)
                throw new FormatException("A byte array needs two hex digits per byte: '" + stText + "'.");
            byte[] data = new byte[stDigits.Length / 2];
            for (int i = 0; i < data.Length; i++)
                data[i] = byte.Parse(stDigits.Substring(2 * i, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
            return data;
        }
    }
}
