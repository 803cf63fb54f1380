// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (the parameters of a DP master; ids and type names are this build's own).
namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>The parameters of a DP master's bus connector.</summary>
    internal static class MasterParams
    {
        public static readonly ParameterDefinition NumberOfOutputs = new ParameterDefinition(7, "NumberOfOutputs", "std:UINT");
    }
}
