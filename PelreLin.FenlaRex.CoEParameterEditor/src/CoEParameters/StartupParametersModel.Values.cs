// Written for this build: the missing half of the part's StartupParametersModel (partial): the value of a startup entry
// as the device's SDO parameter stores it ("Value": the unsigned integer of the entry's raw bytes) and back.
namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
    using System;
    using System.Globalization;
    using PelreLin.FenlaRex.CoEParameterEditor.ESIParser;

    internal partial class StartupParametersModel
    {
        /// <summary>
        /// The entry's value from the stored integer (an IEC integer literal): its little-endian bytes of the entry's
        /// size read as the entry's type; the stored text itself when it is no integer.
        /// </summary>
        private string ConvertSDOValueFromConfig(SDOItem item, string strValue)
        {
            ulong stored;
            var converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            uint wide;
            if (ConvertHelper.TryConvertToUInt32(converter, strValue, out wide))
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
            object value = Utility.ConvertRawData(item.DataType, data, true);
            return value is string ? (string)value : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>The stored integer of the entry's value: its raw bytes (of the entry's size) as an unsigned number.</summary>
        private string ConvertSDOValueToConfig(SDOItem item)
        {
            if (string.IsNullOrEmpty(item.Value))
            {
                return string.Empty;
            }

            byte[] data = Utility.GetRawData(item, item.Value, false);
            if (data.Length == 0)
            {
                return item.Value;
            }

            return ((ulong)ConvertHelper.ConvertArrayToLong(data, false, (int)item.Size)).ToString(CultureInfo.InvariantCulture);
        }
    }
}
