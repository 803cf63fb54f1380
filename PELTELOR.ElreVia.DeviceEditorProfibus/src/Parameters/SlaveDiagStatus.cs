// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (the bit-field types of a DP slave's diagnosis status bytes).
namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>The bit-field types of the first two status bytes of the diagnosis: their names and base type.</summary>
    internal static class SlaveDiagStatus
    {
        public static readonly ComponentDefinition Status1 = new ComponentDefinition("TSlaveDiagStatus1", "std:BYTE");
        public static readonly ComponentDefinition Status2 = new ComponentDefinition("TSlaveDiagStatus2", "std:BYTE");
    }
}
