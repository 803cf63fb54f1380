// Stand-in of the host (IDE core) namespace PELTELOR.ElreVia.Core.DataRepository, which using lines of part 171 name; this internal marker is all it holds
// until a caller needs a type of it.
namespace PELTELOR.ElreVia.Core.DataRepository
{
    internal static class NamespaceMarker
    {
    }
}
