// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (the parts of a DP slave's diagnosis).
namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>The components of the SlaveDiag type: the six bytes of the standard diagnosis, then the extended diagnosis.</summary>
    internal static class SlaveDiagComponents
    {
        public static readonly ComponentDefinition Status1 = new ComponentDefinition("Status1", "TSlaveDiagStatus1");
        public static readonly ComponentDefinition Status2 = new ComponentDefinition("Status2", "TSlaveDiagStatus2");
        public static readonly ComponentDefinition Status3 = new ComponentDefinition("Status3", "std:BYTE");
        public static readonly ComponentDefinition MasterAddress = new ComponentDefinition("MasterAddress", "std:BYTE");
        public static readonly ComponentDefinition IdentNumberHigh = new ComponentDefinition("IdentNumberHigh", "std:BYTE");
        public static readonly ComponentDefinition IdentNumberLow = new ComponentDefinition("IdentNumberLow", "std:BYTE");
        public static readonly ComponentDefinition ExtDiagLen = new ComponentDefinition("ExtDiagLen", "std:BYTE");
        /// <summary>The extended diagnosis (its type is an array of its length).</summary>
        public static readonly ComponentDefinition ExtDiag = new ComponentDefinition("ExtDiag", "std:BYTE");
    }
}
