// Written for this build: part of the EtherNet/IP (CIP) device editor's code that was not shipped with 022 (the elementary data types of CIP and their codes).
namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>The elementary data types of CIP parameters, by their type codes (as an EDS file gives them).</summary>
    public enum CipDataType
    {
        BOOL = 0xC1,
        SINT = 0xC2,
        INT = 0xC3,
        DINT = 0xC4,
        LINT = 0xC5,
        USINT = 0xC6,
        UINT = 0xC7,
        UDINT = 0xC8,
        ULINT = 0xC9,
        REAL = 0xCA,
        LREAL = 0xCB,
        STRING = 0xD0,
        BYTE = 0xD1,
        WORD = 0xD2,
        DWORD = 0xD3,
        LWORD = 0xD4,
        SHORT_STRING = 0xDA
    }
}
