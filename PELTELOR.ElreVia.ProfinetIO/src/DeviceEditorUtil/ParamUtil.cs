// Written for this build: the PROFINET IO plug-in's reading of lists of numbers from parameter texts.
using System;
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;

namespace PELTELOR.ElreVia.DeviceEditor.Util
{
    internal static class ParamUtil
    {
        /// <summary>
        /// The numbers of a list ("1 2 5", "1..4"; decimal or 0x-hexadecimal); a binary text ("2#0101" or "0b0101") is one
        /// number and sets <paramref name="isBinary"/>. An empty text gives no numbers.
        /// </summary>
        internal static T[] CreateNumericArray<T>(string text, out bool isBinary) where T : IComparable<T>
        {
            isBinary = false;
            text = (text ?? string.Empty).Trim();
            TypeCode typeCode = Type.GetTypeCode(typeof(T));
            if (text.StartsWith("2#", StringComparison.Ordinal) || text.StartsWith("0b", StringComparison.OrdinalIgnoreCase))
            {
                isBinary = true;
                ulong bits = Convert.ToUInt64(text.Substring(2).Replace("_", string.Empty), 2);
                return new[] { (T)Convert.ChangeType(bits, typeCode, CultureInfo.InvariantCulture) };
            }
            var values = new List<T>();
            foreach (T value in ValueList<T>.Create(text, typeCode).GetValues(v => (T)Convert.ChangeType(Convert.ToDecimal(v, CultureInfo.InvariantCulture) + 1, typeCode, CultureInfo.InvariantCulture)))
                values.Add(value);
            return values.ToArray();
        }
    }
}
