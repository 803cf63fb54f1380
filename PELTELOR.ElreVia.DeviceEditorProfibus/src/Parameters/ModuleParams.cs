// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (the parameters of a DP module's connector; ids and type names are this build's own).
namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>The parameters of the connector by which a module plugs into a modular DP slave.</summary>
    internal static class ModuleParams
    {
        /// <summary>The module's configuration bytes (its type is an array of their number).</summary>
        public static readonly ParameterDefinition ConfigData = new ParameterDefinition(1, "ConfigData", "std:BYTE");
        /// <summary>The module's place in the GSD file's list of modules.</summary>
        public static readonly ParameterDefinition ModuleIndex = new ParameterDefinition(2, "ModuleIndex", "std:UINT");
        /// <summary>Whether the module's user parameters have symbolic values (an editor can show them by name).</summary>
        public static readonly ParameterDefinition SymbolicValues = new ParameterDefinition(3, "SymbolicValues", "std:BOOL");
    }
}
