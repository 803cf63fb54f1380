// Written for this build: part of the EtherNet/IP (CIP) device editor's code that was not shipped with 022 (texts and sizes of CIP data types).
namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>The name and size of a CIP data type.</summary>
    public static class CipDataTypeExtensions
    {
        /// <summary>The type's name as the configuration stores it (e.g. "UINT").</summary>
        public static string ToDataTypeString(this CipDataType dataType)
        {
            return dataType.ToString();
        }

        /// <summary>The bytes a value of the type takes (1 for a BOOL, and for the strings their first byte).</summary>
        public static int ByteSize(this CipDataType dataType)
        {
            switch (dataType)
            {
                case CipDataType.INT:
                case CipDataType.UINT:
                case CipDataType.WORD:
                    return 2;
                case CipDataType.DINT:
                case CipDataType.UDINT:
                case CipDataType.DWORD:
                case CipDataType.REAL:
                    return 4;
                case CipDataType.LINT:
                case CipDataType.ULINT:
                case CipDataType.LWORD:
                case CipDataType.LREAL:
                    return 8;
                default:
                    return 1;
            }
        }
    }
}
