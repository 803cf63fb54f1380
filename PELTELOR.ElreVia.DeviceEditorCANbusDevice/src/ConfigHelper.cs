// Written for this build: part of the CANopen device editor's code that was not shipped with 113 (IEC data types of the I/O and SDO ranges).
using System;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice
{
    /// <summary>The IEC elementary types that ranges may have, as CANopen data types.</summary>
    internal static class ConfigHelper
    {
        /// <summary>The size in bytes of the IEC type (e.g. "WORD": 2); an unknown type is an error.</summary>
        internal static uint GetSizeOfDataType(string stDatatype)
        {
            DataTypes eType;
            ulong ulMin, ulMax;
            GetDataType(stDatatype, out eType, out ulMin, out ulMax);
            switch (eType)
            {
                case DataTypes.BOOLEAN:
                case DataTypes.INTEGER8:
                case DataTypes.UNSIGNED8:
                    return 1;
                case DataTypes.INTEGER16:
                case DataTypes.UNSIGNED16:
                    return 2;
                case DataTypes.INTEGER32:
                case DataTypes.UNSIGNED32:
                case DataTypes.REAL32:
                    return 4;
                default:
                    return 8;
            }
        }

        /// <summary>The CANopen type of the IEC type and its value range (signed limits as two's complement); an unknown type is an error.</summary>
        internal static void GetDataType(string stDatatype, out DataTypes eType, out ulong ulMin, out ulong ulMax)
        {
            switch ((stDatatype ?? string.Empty).Trim().ToUpperInvariant())
            {
                case "BOOL": eType = DataTypes.BOOLEAN; ulMin = 0; ulMax = 1; break;
                case "SINT": eType = DataTypes.INTEGER8; ulMin = unchecked((ulong)sbyte.MinValue); ulMax = (ulong)sbyte.MaxValue; break;
                case "USINT":
                case "BYTE": eType = DataTypes.UNSIGNED8; ulMin = 0; ulMax = byte.MaxValue; break;
                case "INT": eType = DataTypes.INTEGER16; ulMin = unchecked((ulong)short.MinValue); ulMax = (ulong)short.MaxValue; break;
                case "UINT":
                case "WORD": eType = DataTypes.UNSIGNED16; ulMin = 0; ulMax = ushort.MaxValue; break;
                case "DINT": eType = DataTypes.INTEGER32; ulMin = unchecked((ulong)int.MinValue); ulMax = int.MaxValue; break;
                case "UDINT":
                case "DWORD": eType = DataTypes.UNSIGNED32; ulMin = 0; ulMax = uint.MaxValue; break;
                case "REAL": eType = DataTypes.REAL32; ulMin = 0; ulMax = 0; break;
                case "LINT": eType = DataTypes.INTEGER64; ulMin = unchecked((ulong)long.MinValue); ulMax = long.MaxValue; break;
                case "ULINT":
                case "LWORD": eType = DataTypes.UNSIGNED64; ulMin = 0; ulMax = ulong.MaxValue; break;
                case "LREAL": eType = DataTypes.REAL64; ulMin = 0; ulMax = 0; break;
                default:
                    throw new ArgumentException(string.Format("'{0}' is no data type of a range.", stDatatype), "stDatatype");
            }
        }
    }
}
