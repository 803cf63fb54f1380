// Stand-in of the host (IDE core) namespace PELTELOR.ElreVia.Settings, which using lines of part 171 name; this internal marker is all it holds
// until a caller needs a type of it.
namespace PELTELOR.ElreVia.Settings
{
    internal static class NamespaceMarker
    {
    }
}
