// Written for this build: the namespace that the relative using line "using Token;" of 034's validators names
// (PelreLin.FenlaRex.AXDeviceConfig.Validators.Token); this internal marker is all it holds (compiled into 034).
namespace PelreLin.FenlaRex.AXDeviceConfig.Validators.Token
{
    internal static class NamespaceMarker
    {
    }
}
