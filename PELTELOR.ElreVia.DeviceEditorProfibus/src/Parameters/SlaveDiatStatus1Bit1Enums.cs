// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (the values of bit 1 of the first diagnosis status byte).
namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>The two values of bit 1 of the first status byte of a DP slave's diagnosis (a bit: 0 or 1).</summary>
    internal static class SlaveDiatStatus1Bit1Enums
    {
        public static readonly EnumValueDefinition Status1Bit1_0 = new EnumValueDefinition("std:BIT", "0");
        public static readonly EnumValueDefinition Status1Bit1_1 = new EnumValueDefinition("std:BIT", "1");
    }
}
