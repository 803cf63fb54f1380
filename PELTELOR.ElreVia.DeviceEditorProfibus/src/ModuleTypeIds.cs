// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (module types of its connectors).
namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>
    /// Module types of the connectors of PROFIBUS devices. A DP slave plugs into a master's bus (module type 32, the host's
    /// ModuleType.PROFIBUS) with its connector of type 33, as the FDT integration numbers them; the connector of a modular
    /// slave that takes modules and the connector of a module are this build's own numbers.
    /// </summary>
    internal static class ModuleTypeIds
    {
        public const int DpSlave = 33;
        public const int DpModuleMaster = 34;
        public const int DpModuleSlave = 35;
    }
}
