// Missing vendor code (PelreLin.FenlaRex.Utilities), written for this build: no type of it is used yet, but part 044's
// using lines name it, so it must exist; this internal marker (compiled into 044) is all it holds until a part needs more.
namespace PelreLin.FenlaRex.Utilities
{
    internal static class NamespaceMarker
    {
    }
}
