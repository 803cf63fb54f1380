// Written for this build: the PROFINET IO plug-in's reading of dotted byte values typed into a table cell.
using System.Globalization;

namespace PELTELOR.ElreVia.ProfinetIO.Util
{
    internal static class ConverterHelper
    {
        /// <summary>The <paramref name="count"/> bytes of a dotted text ("192.168.0.1" for 4); null when it is not such a text.</summary>
        internal static byte[] ConvertStringToArray(string text, int count)
        {
            if (text == null)
                return null;
            string[] parts = text.Trim().Split('.');
            if (parts.Length != count)
                return null;
            var bytes = new byte[count];
            for (int i = 0; i < count; i++)
            {
                if (!byte.TryParse(parts[i].Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out bytes[i]))
                    return null;
            }
            return bytes;
        }
    }
}
