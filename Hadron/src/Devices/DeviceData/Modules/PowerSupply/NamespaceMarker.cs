// Namespace marker (Hadron.Devices.DeviceData.Modules.PowerSupply), written for this build: 166's project-constraints verifier names it in a using line and uses none
// of its types. Compiled into 166_Hadron.
namespace Hadron.Devices.DeviceData.Modules.PowerSupply
{
    internal static class NamespaceMarker
    {
    }
}
