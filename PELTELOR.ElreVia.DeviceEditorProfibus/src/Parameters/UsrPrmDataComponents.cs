// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (the parts of a DP slave's user parameters).
namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>The components of a user parameter type: the slave's own bytes, then the fail-safe (F) bytes.</summary>
    internal static class UsrPrmDataComponents
    {
        public static readonly ComponentDefinition userParameter = new ComponentDefinition("userParameter", "std:BYTE");
        public static readonly ComponentDefinition FParameter = new ComponentDefinition("FParameter", "std:BYTE");
    }
}
