// Written for this build: part of the EtherNet/IP (CIP) device editor's code that was not shipped with 022 (the IEC types of CIP data).
using System.Globalization;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>The IEC type of the channel a CIP parameter is mapped to.</summary>
    public static class CIPHelper
    {
        /// <summary>
        /// A BOOL of one bit is a BOOL; a type of its own width is that IEC type (a BYTE for a SHORT_STRING of one byte);
        /// other widths are a BYTE when they fit into one, else an array of the bytes they take (the strings too). With the
        /// namespace the name starts with "std:".
        /// </summary>
        public static string GetIecType(CipDataType dataType, int nBitSize, bool bWithNamespace)
        {
            string stType;
            if (dataType == CipDataType.BOOL && nBitSize == 1)
                stType = "BOOL";
            else if (dataType != CipDataType.BOOL && dataType != CipDataType.STRING && dataType != CipDataType.SHORT_STRING && nBitSize == dataType.ByteSize() * 8)
                stType = dataType.ToDataTypeString();
            else if (nBitSize <= 8)
                stType = "BYTE";
            else
                stType = "ARRAY[0.." + ((nBitSize + 7) / 8 - 1).ToString(CultureInfo.InvariantCulture) + "] OF BYTE";
            return bWithNamespace ? "std:" + stType : stType;
        }
    }
}
