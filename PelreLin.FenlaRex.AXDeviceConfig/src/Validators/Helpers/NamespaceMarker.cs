// Written for this build: the namespace that the relative using line "using Helpers;" of 034's validators names
// (PelreLin.FenlaRex.AXDeviceConfig.Validators.Helpers); this internal marker is all it holds (compiled into 034).
namespace PelreLin.FenlaRex.AXDeviceConfig.Validators.Helpers
{
    internal static class NamespaceMarker
    {
    }
}
