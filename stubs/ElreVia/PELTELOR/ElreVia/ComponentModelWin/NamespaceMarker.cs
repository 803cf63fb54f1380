// Stand-in of the host (the namespace PELTELOR.ElreVia.ComponentModelWin): the using lines of 218 name it, so it must exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.ComponentModelWin
{
    internal static class NamespaceMarker
    {
    }
}
