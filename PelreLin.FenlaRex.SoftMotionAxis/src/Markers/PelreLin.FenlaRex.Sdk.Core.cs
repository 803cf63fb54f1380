// Written for this build: the namespace PelreLin.FenlaRex.Sdk.Core, which using lines of part 065 name; this internal marker is all it
// holds until a caller needs a type of it (compiled into 065).
namespace PelreLin.FenlaRex.Sdk.Core
{
    internal static class NamespaceMarker
    {
    }
}
