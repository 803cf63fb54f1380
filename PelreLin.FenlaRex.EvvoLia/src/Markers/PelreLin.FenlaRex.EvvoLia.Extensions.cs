// Written for this build: the namespace PelreLin.FenlaRex.EvvoLia.Extensions, which using lines of part 051 name; this internal marker is
// all it holds until a caller needs a type of it (compiled into 051).
namespace PelreLin.FenlaRex.EvvoLia.Extensions
{
    internal static class NamespaceMarker
    {
    }
}
