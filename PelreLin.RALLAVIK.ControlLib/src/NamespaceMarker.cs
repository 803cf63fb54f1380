// Written for this build: the family namespace PelreLin.RALLAVIK.ControlLib, which a using line of part 067 names; this internal
// marker is all it holds until a caller needs a type of it (compiled into 067).
namespace PelreLin.RALLAVIK.ControlLib
{
    internal static class NamespaceMarker
    {
    }
}
