// Stand-in of the host (the namespace Services): no part of this build uses a type of it, but 251's using lines
// name it, so it must exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.Core.Engine.Services
{
    internal static class NamespaceMarker
    {
    }
}
