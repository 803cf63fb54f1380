// Stand-in of the host namespace PELTELOR.ElreVia.CoreCompileService, which using lines of part 065 name; this internal marker is all it holds
// until a caller needs a type of it.
namespace PELTELOR.ElreVia.CoreCompileService
{
    internal static class NamespaceMarker
    {
    }
}
