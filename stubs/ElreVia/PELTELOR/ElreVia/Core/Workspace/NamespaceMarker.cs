// Stand-in of the host (the namespace PELTELOR.ElreVia.Core.Workspace): the using lines of part 058 name it, so it must exist; this internal
// marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.Core.Workspace
{
    internal static class NamespaceMarker
    {
    }
}
