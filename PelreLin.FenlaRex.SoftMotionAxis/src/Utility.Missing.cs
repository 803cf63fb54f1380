// Written for this build: a member 065's code calls on its SDOUtility class that its shipped half lacks:
// ConvertSDOValueFromConfig reads a stored SDO integer as the object dictionary entry's type (as 038 does).
using System;
using System.Globalization;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;

namespace PelreLin.FenlaRex.SoftMotionAxis
{
    public static partial class SDOUtility
    {
        /// <summary>
        /// The entry's value from the stored integer (an IEC integer literal or a decimal number): its little-endian bytes of
        /// the entry's size read as the entry's type; the stored text itself when it is no integer or there is no entry.
        /// </summary>
        public static string ConvertSDOValueFromConfig(IODItem item, string strValue)
        {
            if (item == null || string.IsNullOrEmpty(strValue))
            {
                return strValue;
            }
            ulong stored;
            if (AXDeviceConfig.Implementation.Utility.TryConvertToUInt32(APEnvironment.LanguageModelMgr.GetConverterFromIEC(), strValue, out uint wide))
            {
                stored = wide;
            }
            else if (!ulong.TryParse(strValue, NumberStyles.None, CultureInfo.InvariantCulture, out stored))
            {
                return strValue;
            }
            int byteCount = item.Size >= 8 ? (int)Math.Min(item.Size / 8, 8) : 1;
            var data = new byte[byteCount];
            Array.Copy(BitConverter.GetBytes(stored), data, byteCount);
            object value = CoEParameterEditor.Utility.ConvertRawData(item.DataType, data, true);
            return value as string ?? Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
