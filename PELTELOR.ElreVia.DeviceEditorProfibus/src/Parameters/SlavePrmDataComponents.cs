// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (the parts of a DP slave's parameter telegram).
namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>The components of the SlavePrmData type: the parameter telegram the master sends the slave.</summary>
    internal static class SlavePrmDataComponents
    {
        public static readonly ComponentDefinition stationStatus = new ComponentDefinition("stationStatus", "std:BYTE");
        public static readonly ComponentDefinition wdFact1 = new ComponentDefinition("wdFact1", "std:BYTE");
        public static readonly ComponentDefinition wdFact2 = new ComponentDefinition("wdFact2", "std:BYTE");
        public static readonly ComponentDefinition minTsdr = new ComponentDefinition("minTsdr", "std:BYTE");
        public static readonly ComponentDefinition identNumber = new ComponentDefinition("identNumber", "std:ARRAY[0..1] OF BYTE");
        public static readonly ComponentDefinition group = new ComponentDefinition("group", "std:BYTE");
        /// <summary>The user parameters; its type is named after the lengths of the user and F data.</summary>
        public static readonly ComponentDefinition userPrmData = new ComponentDefinition("userPrmData", "TUserPrmData");
    }
}
