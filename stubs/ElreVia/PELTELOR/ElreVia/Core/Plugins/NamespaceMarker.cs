// Stand-in of the host (the namespace PELTELOR.ElreVia.Core.Plugins): no part of this build uses a type of it yet, but 252's using lines
// name it, so it must exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.Core.Plugins
{
    internal static class NamespaceMarker
    {
    }
}
