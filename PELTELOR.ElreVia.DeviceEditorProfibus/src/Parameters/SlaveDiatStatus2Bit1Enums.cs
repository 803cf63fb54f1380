// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (the values of bit 1 of the second diagnosis status byte).
namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>The two values of bit 1 of the second status byte of a DP slave's diagnosis (a bit: 0 or 1).</summary>
    internal static class SlaveDiatStatus2Bit1Enums
    {
        public static readonly EnumValueDefinition Status2Bit1_0 = new EnumValueDefinition("std:BIT", "0");
        public static readonly EnumValueDefinition Status2Bit1_1 = new EnumValueDefinition("std:BIT", "1");
    }
}
