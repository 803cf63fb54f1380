// Written for this build: the namespace PelreLin.FwPkg.Update.Utilities, which using lines of part 067 name; this internal marker is
// all it holds until a caller needs a type of it (compiled into 067).
namespace PelreLin.FwPkg.Update.Utilities
{
    internal static class NamespaceMarker
    {
    }
}
