// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (the values of bit 7 of the first diagnosis status byte).
namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>The two values of bit 7 of the first status byte of a DP slave's diagnosis (a bit: 0 or 1).</summary>
    internal static class SlaveDiatStatus1Bit7Enums
    {
        public static readonly EnumValueDefinition Status1Bit7_0 = new EnumValueDefinition("std:BIT", "0");
        public static readonly EnumValueDefinition Status1Bit7_1 = new EnumValueDefinition("std:BIT", "1");
    }
}
