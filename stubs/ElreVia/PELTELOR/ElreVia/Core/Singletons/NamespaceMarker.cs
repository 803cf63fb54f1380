// Stand-in of the host (the namespace PELTELOR.ElreVia.Core.Singletons): the using lines of the CNC editor (119) name it, so it must exist;
// this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.Core.Singletons
{
    internal static class NamespaceMarker
    {
    }
}
