// Stand-in of the host (the namespace PELTELOR.ElreVia.Core.IoConfig): no part of this build uses a type of it yet, but 046's using lines
// name it, so it must exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.Core.IoConfig
{
    internal static class NamespaceMarker
    {
    }
}
