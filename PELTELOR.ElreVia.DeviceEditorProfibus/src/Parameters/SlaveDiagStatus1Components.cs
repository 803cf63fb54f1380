// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (the bits of the first diagnosis status byte).
namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>The bits of the first status byte of a DP slave's diagnosis (bit 0 first), each of its own two-valued enumeration type.</summary>
    internal static class SlaveDiagStatus1Components
    {
        public static readonly ComponentDefinition Status1_Bit0 = new ComponentDefinition("StationNotExistent", "TStatus1Bit0");
        public static readonly ComponentDefinition Status1_Bit1 = new ComponentDefinition("StationNotReady", "TStatus1Bit1");
        public static readonly ComponentDefinition Status1_Bit2 = new ComponentDefinition("CfgFault", "TStatus1Bit2");
        public static readonly ComponentDefinition Status1_Bit3 = new ComponentDefinition("ExtDiag", "TStatus1Bit3");
        public static readonly ComponentDefinition Status1_Bit4 = new ComponentDefinition("NotSupported", "TStatus1Bit4");
        public static readonly ComponentDefinition Status1_Bit5 = new ComponentDefinition("InvalidSlaveResponse", "TStatus1Bit5");
        public static readonly ComponentDefinition Status1_Bit6 = new ComponentDefinition("PrmFault", "TStatus1Bit6");
        public static readonly ComponentDefinition Status1_Bit7 = new ComponentDefinition("MasterLock", "TStatus1Bit7");
    }
}
