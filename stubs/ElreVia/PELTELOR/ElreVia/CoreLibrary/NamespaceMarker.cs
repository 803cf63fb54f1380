// Stand-in of the host (the namespace PELTELOR.ElreVia.CoreLibrary): no part of this build uses a type of it yet, but the using lines of the
// composer's script driver (232) name it, so it must exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.CoreLibrary
{
    internal static class NamespaceMarker
    {
    }
}
