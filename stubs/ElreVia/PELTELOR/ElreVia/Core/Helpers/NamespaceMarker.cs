// Stand-in of the host (the namespace Helpers): no part of this build uses a type of it, but 251's using lines
// name it, so it must exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.Core.Helpers
{
    internal static class NamespaceMarker
    {
    }
}
