// Stand-in of the host (the namespace Controls): no part of this build uses a type of it, but 259's using lines
// name it, so it must exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.Utilities.Controls
{
    internal static class NamespaceMarker
    {
    }
}
