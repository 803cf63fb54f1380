/*
 * Formats a value as hex of its single-precision bit pattern, prepending each byte so that a
 * little-endian machine shows the most significant byte first; e.g. 1.0 gives bytes 00 00 80 3F,
 * written as 0x3F800000.
 */
using System;
using System.Text;

namespace PelreLin.FenlaRex.Commission
{
    internal static class RawDataFormater
    {
        public static string Format(double value)
        {
            byte[] dataBytes = BitConverter.GetBytes((float)value);
            var rawData = new StringBuilder();
            for (int i = 0; i < dataBytes.Length; i++)
            {
                string formatedStr = Convert.ToString(dataBytes[i], 16).PadLeft(2, '0');
                rawData.Insert(0, formatedStr.ToUpper());
            }
            rawData.Insert(0, "0x");
            return rawData.ToString();
        }
    }
}
