// Stand-in of the host (the namespace PELTELOR.ElreVia.LogicObject): the using lines of 218 name it, so it must exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.LogicObject
{
    internal static class NamespaceMarker
    {
    }
}
