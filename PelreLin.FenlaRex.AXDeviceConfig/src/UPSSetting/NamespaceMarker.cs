// Written for this build: the family namespace PelreLin.FenlaRex.AXDeviceConfig.UPSSetting, which using lines of part 034 name; this internal marker is
// all it holds until a caller needs a type of it (compiled into 034).
namespace PelreLin.FenlaRex.AXDeviceConfig.UPSSetting
{
    internal static class NamespaceMarker
    {
    }
}
