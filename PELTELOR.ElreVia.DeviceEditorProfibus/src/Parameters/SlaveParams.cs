// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (the parameters of a DP slave's connector; ids and type names are this build's own).
namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>The parameters of the connector by which a DP slave plugs into a master.</summary>
    internal static class SlaveParams
    {
        public static readonly ParameterDefinition StationAddress = new ParameterDefinition(1, "StationAddress", "std:USINT");
        public static readonly ParameterDefinition SlavePrmData = new ParameterDefinition(2, "SlavePrmData", "TSlavePrmData");
        public static readonly ParameterDefinition SlavePrmSet = new ParameterDefinition(3, "SlavePrmSet", "TSlavePrmSet");
        public static readonly ParameterDefinition SlaveDiag = new ParameterDefinition(4, "SlaveDiag", "TSlaveDiag");
        public static readonly ParameterDefinition SlaveDiagAcknowledge = new ParameterDefinition(5, "SlaveDiagAcknowledge", "std:BYTE");
        public static readonly ParameterDefinition NumberOfInputs = new ParameterDefinition(6, "NumberOfInputs", "std:UINT");
        public static readonly ParameterDefinition NumberOfOutputs = new ParameterDefinition(7, "NumberOfOutputs", "std:UINT");
    }
}
