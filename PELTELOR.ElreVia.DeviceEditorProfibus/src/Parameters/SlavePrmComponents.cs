// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (the parts of the settings a master keeps for a DP slave).
namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>The components of the SlavePrmSet type: what the master keeps for the slave beside its telegrams.</summary>
    internal static class SlavePrmComponents
    {
        public static readonly ComponentDefinition slFlag = new ComponentDefinition("slFlag", "std:BYTE");
        public static readonly ComponentDefinition slaveType = new ComponentDefinition("slaveType", "std:BYTE");
        public static readonly ComponentDefinition maxDiagDataLen = new ComponentDefinition("maxDiagDataLen", "std:BYTE");
        public static readonly ComponentDefinition maxAlarmLen = new ComponentDefinition("maxAlarmLen", "std:BYTE");
        public static readonly ComponentDefinition maxChannelDataLen = new ComponentDefinition("maxChannelDataLen", "std:BYTE");
        public static readonly ComponentDefinition diagUpdDelay = new ComponentDefinition("diagUpdDelay", "std:BYTE");
        public static readonly ComponentDefinition alarmMode = new ComponentDefinition("alarmMode", "std:BYTE");
        public static readonly ComponentDefinition addSlFlag = new ComponentDefinition("addSlFlag", "std:BYTE");
        public static readonly ComponentDefinition reserved = new ComponentDefinition("reserved", "std:BYTE");
    }
}
