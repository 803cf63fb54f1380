// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (the bits of the second diagnosis status byte).
namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>The bits of the second status byte of a DP slave's diagnosis (bit 0 first), each of its own two-valued enumeration type.</summary>
    internal static class SlaveDiagStatus2Components
    {
        public static readonly ComponentDefinition Status2_Bit0 = new ComponentDefinition("PrmReq", "TStatus2Bit0");
        public static readonly ComponentDefinition Status2_Bit1 = new ComponentDefinition("StatDiag", "TStatus2Bit1");
        public static readonly ComponentDefinition Status2_Bit2 = new ComponentDefinition("AlwaysOne", "TStatus2Bit2");
        public static readonly ComponentDefinition Status2_Bit3 = new ComponentDefinition("WdOn", "TStatus2Bit3");
        public static readonly ComponentDefinition Status2_Bit4 = new ComponentDefinition("FreezeMode", "TStatus2Bit4");
        public static readonly ComponentDefinition Status2_Bit5 = new ComponentDefinition("SyncMode", "TStatus2Bit5");
        public static readonly ComponentDefinition Status2_Bit6 = new ComponentDefinition("Reserved", "TStatus2Bit6");
        public static readonly ComponentDefinition Status2_Bit7 = new ComponentDefinition("Deactivated", "TStatus2Bit7");
    }
}
