// Written for this build: the namespace PelreLin.FenlaRex.ResourceMonitor.Models, which using lines of part 062 name; this internal marker is
// all it holds until a caller needs a type of it (compiled into 062).
namespace PelreLin.FenlaRex.ResourceMonitor.Models
{
    internal static class NamespaceMarker
    {
    }
}
